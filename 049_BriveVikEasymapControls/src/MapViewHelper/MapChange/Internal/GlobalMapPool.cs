using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;

namespace BriveVik.Easymap.Controls.MapViewHelper.MapChange.Internal {
    /// <summary>
    /// Stellt eine globale Sicht auf alle gefundenen Karten und Ebenen zur Verfügung.
    /// </summary>
    internal class GlobalMapPool {

        /// <summary>
        /// Pool of browse results for one search path; every lookup asserts that InitializeAsync
        /// has completed.
        /// </summary>
        public GlobalMapPool(System.IServiceProvider serviceProvider) {
            this.ServiceProvider = serviceProvider;
        }

        public System.IServiceProvider ServiceProvider { get; private set; }

        /// <summary>
        /// Factories are invoked once per InitializeAsync run, so replacing them affects only later
        /// scans.
        /// </summary>
        public System.Func<IBrowseContext> BrowseContextFactoryProvider { get; set; } =
            () => new SqLiteBrowseContext();
        public System.Func<IBrowseSource> BrowseSourceProvider { get; set; } =
            () => new BriveVik.Maps.Providers.DefaultBrowseSource();

        public bool IsInitialized { get; private set; } = false;
        public bool Initializing { get; private set; } = false;

        private System.Threading.CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private string _searchPath;
        /// <summary>
        /// Der Suchpfad. Bei ändern wird das GlobalMapPool ungültig.
        /// </summary>
        public string SearchPath {
            get { return _searchPath; }
            // Assigning the same path is a no-op; any other value cancels a running scan and
            // clears both state flags, so the next InitializeAsync scans again.
            set {
                if (_searchPath == value) {
                    return;
                }
                _searchPath = value;
                IsInitialized = false;
                Initializing = false;
                _cancellationTokenSource?.Cancel();
                // A fresh source is needed because the cancelled one would abort every later scan
                // at once.
                _cancellationTokenSource = new CancellationTokenSource();
            }
        }

        private List<BrowseResult> allBrowseResults = new List<BrowseResult>();
        private List<BrowseResult> _manualAddedBrowseResults = new List<BrowseResult>();
        /// <summary>
        /// Returns at once while a scan runs or after success, so concurrent callers do not wait
        /// for the running scan. After a cancel or failure the pool stays uninitialized and may be
        /// started again.
        /// </summary>
        public async Task InitializeAsync() {
            if (Initializing || IsInitialized) {
                return;
            }
            Initializing = true;

            var bs = BrowseSourceProvider.Invoke();
            var __args = new BrowseArgs(BrowseContextFactoryProvider);
            var cts = _cancellationTokenSource;
            __args.CancellationToken = cts.Token;
            __args.ServiceProvider = ServiceProvider;

            // A null path scans the default folders; any other value scans only that single
            // folder.
            if (SearchPath == null) {
                __args.IsDefaultFolder = true;
                __args.Folders = BriveVik.Maps.Providers.SearchPath.Current.ToArray();
            } else {
                __args.IsDefaultFolder = false;
                __args.Folders = new string[] { SearchPath };
            }
            // Cleared before the scan, so readers see an empty list until it finishes.
            allBrowseResults.Clear();

            try {
                await bs.BrowseAsync(__args).ConfigureAwait(false);
                cts.Token.ThrowIfCancellationRequested();
                allBrowseResults.AddRange(__args.ResultQueue.Select(entry => entry.Map));
                allBrowseResults.AddRange(__args.ResultQueue.SelectMany(entry => entry.Layers));
                // Manually added results are merged again, so entries added before or during a
                // scan survive a rescan.
                foreach (var manual in _manualAddedBrowseResults) {
                    if (!allBrowseResults.Any(br => Matches(br, manual, true, true))) {
                        allBrowseResults.Add(manual);
                    }
                }
                // Only entries whose type is known are kept; the same filter is asserted for
                // manual additions.
                allBrowseResults = allBrowseResults.Where(_br => ShouldUseBrowseResult(_br)).ToList();
                IsInitialized = true;
            } catch (System.OperationCanceledException) {
                // A scan cancelled by a new search path leaves the state of the scan after it.
                if (cts == _cancellationTokenSource) {
                    IsInitialized = false;
                }
            } catch (System.Exception ex) {
                IsInitialized = false;
                BriveVik.Common.Logging.TraceHelper.TraceAndReportError(ex);
            } finally {
                // Reset on every outcome of the current scan so a failed or cancelled scan never
                // blocks a retry.
                if (cts == _cancellationTokenSource) {
                    Initializing = false;
                }
            }
        }

        private static bool IsMultiMapBrowserResult(BrowseResult br) {
            var extracted = BrowseResultConnectionStringHelper.ExtractConnectionStrings(br.connectionString);
            return extracted.Count() > 1;
        }

        private static bool ShouldUseBrowseResult(BrowseResult br) {
            return br.type != BrowseResultType.unknown;
        }

        /// <summary>
        /// A null connection string yields nothing; parts without a DSN value are skipped.
        /// </summary>
        private static IEnumerable<string> GetDSNs(BrowseResult br) {
            if (br.connectionString == null) {
                yield break;
            }
            var pairs = BrowseResultConnectionStringHelper.ExtractConnectionStrings(br.connectionString);
            foreach (var item in pairs) {
                string dsn;
                if (BriveVik.Common.Strings.ArgumentParser.TryGetFirstValue(item.Item2, "DSN", out dsn, false)) {
                    yield return dsn;
                }
            }
        }
        /// <summary>
        /// Gibt true zurück, falls die BrowseResult-Instanzen hinreichend ähnlich sind, um als passend betrachtet zu werden.
        /// </summary>
        /// <param name="brBrowsed">Wert aus einem Browse-Vorgang</param>
        public static bool Matches(BrowseResult brBrowsed, BrowseResult brRetrieved, bool respectDate, bool respectFilename) {
            if (brBrowsed == null || brRetrieved == null) {
                return false;
            }
            if (brBrowsed.provider != brRetrieved.provider) {
                return false;
            }
            if (brBrowsed.ebene != brRetrieved.ebene) {
                return false;
            }
            if (brBrowsed.description != brRetrieved.description) {
                return false;
            }

            // Without respectDate the date-invariant paths are compared; with it, the full
            // combined path must match.
            if (!respectDate) {
                if (brBrowsed.GetDateInvariantPath() != brRetrieved.GetDateInvariantPath()) {
                    return false;
                }
            } else {
                if (brBrowsed.GetCombinedPath(BrowseResugaltaTix.BrowseResultPathParts.All) != brRetrieved.GetCombinedPath(BrowseResugaltaTix.BrowseResultPathParts.All)) {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Prefers the pooled entry equal to the layer's own result; if none matches, the layer's
        /// own result is returned.
        /// </summary>
        private BrowseResult GetBrowseResult(IHasBrowseResult hasBrowseResult) {
            TraceHelper.Assert(IsInitialized);
            // A null argument or a cast that failed in the public overloads yields null after an
            // assert.
            var brLayer = hasBrowseResult?.GetBrowseResult();
            if (brLayer == null) {
                TraceHelper.Assert(false);
                return null;
            }
            // Ergebnis ist entweder 1 oder 0.
            var result = allBrowseResults.Where(br => Matches(br, brLayer, true, true)).ToList();
            // More than one match counts as an inconsistency, but the first match is still
            // returned.
            TraceHelper.Assert(result.Count <= 1, $"Es wurden mehrere BrowseResults gefunden, die zum LogicalLayer passen: {result.Count}");
            if (result.Any()) {
                return result.FirstOrDefault();
            }
            return brLayer;
        }

        /// <summary>
        /// Sucht zu einer IPhysicalLayer das passende BrowseResult.
        /// </summary>
        /// <param name="physicalLayer">Zu suchender Layer</param>
        public BrowseResult GetBrowseResult(IPhysicalLayer physicalLayer) {
            return GetBrowseResult(physicalLayer as IHasBrowseResult);
        }

        /// <summary>
        /// Sucht zu einer IPhysicalMap das passende BrowseResult.
        /// </summary>
        /// <param name="physicalMap">Zu suchende Karte</param>
        public BrowseResult GetBrowseResult(IPhysicalMap physicalMap) {
            return GetBrowseResult(physicalMap as IHasBrowseResult);
        }

        public IEnumerable<BrowseResult> GetAllBrowseResults() {
            // Returns the live list, not a copy; it is replaced or cleared by later scans.
            return allBrowseResults;
        }

        /// <summary>
        /// Gibt alle BrowseResults zurück, die prinzipiell das Zielcoding des anzulegenden Layers passen (sofern denn eines vorhanden ist).
        /// Die Ebene muss nicht in der Karte sein.
        /// </summary>
        /// <param name="browseResult">Beschreibt den anzulegenden Layer bzw. die anzulegende Karte</param>
        public IEnumerable<BrowseResult> GetThematicCompatibleBrowseResults(BrowseResult browseResult) {
            // Lazily evaluated against whatever list is current when enumerated.
            return allBrowseResults.Where(_br => Matches(_br, browseResult, respectDate: false, respectFilename: false));
        }

        /* allBrowseResults wird nur bei einem Browse-Vorgang aktualisiert. Daher kann es
         * recht einfach out of sync gehen.
         * 
         * Daher müssen bei „Anlegen von Ebenen“ Schnappschüsse auch hier aufgenommen werden.
         */
        public void AddSingleBrowseResult(BrowseResult browseResult) {
            if (browseResult == null) {
                return;
            }
            TraceHelper.Assert(ShouldUseBrowseResult(browseResult));
            // Always recorded, even during a scan, so that scan's final merge includes it.
            _manualAddedBrowseResults.Add(browseResult);
            // During a scan the live list is about to be rebuilt, so adding to it here would be
            // pointless.
            if (Initializing) {
                return;
            }
            // Duplicates by full-path match are not added to the live list, though they stay in
            // the manual list.
            if (allBrowseResults.Any(br => Matches(br, browseResult, true, true))) {
                return;
            }
            allBrowseResults.Add(browseResult);
        }

        public void DumpStatistics() {
        }
    }


}
