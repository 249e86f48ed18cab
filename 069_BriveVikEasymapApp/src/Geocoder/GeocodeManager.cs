namespace BriveVik.Easymap.App.Geocoder
{
    using Common;
    using Common.Controls.Dialogs;
    using Common.Interfaces;
    using Common.IO;
    using Common.Logging;
    using Common.Registry;
    using Common.Xml;
    using GeocoderService.Clients.Geocoder;
    using BriveVik.Data.Common;
    using Doc;
    using GeocoderService.Models.Common;
    using GeocoderService.Models.Geocoder;
    using Services;
    using Properties;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;
    using Resources = BriveVik.Easymap.App.Properties.Resources;
    using QuotaResponse = BriveVik.GeocoderService.Models.Common.QuotaResponse;
    using Column = BriveVik.Data.Common.Column;
    using AmbientColorTheming = BriveVik.Theming.Winforms.AmbientColorTheming;
    using ApplyColorSchemeArgs = BriveVik.Theming.Winforms.ApplyColorSchemeArgs;

    internal class ForcedGeocodingProgressDialog : ProgressDlg
    {
        public ForcedGeocodingProgressDialog()
        {
            this.Load += ForcedGeocodingProgressDialog_Load;
            this.StartPosition = FormStartPosition.CenterParent;
            ShowCancel = false;
            AmbientColorTheming.ApplyColorScheme(this, ApplyColorSchemeArgs.UnthemedDialogDefault(this));
        }

        public EMDocument Document { get; set; }
        public object Context { get; set; }
        public Action<object> ContinueWith { get; set; }
        public string ProgressDialogTitle { get; set; }

        private async void ForcedGeocodingProgressDialog_Load(object sender, EventArgs e)
        {
            // The task is null when no lookup has run yet. In that case the dialog only runs the
            // continuation and closes.
            var task = this.Document.GeocodeManager.CurrentTask;

            if (task != null)
            {
                this.Document.GeocodeManager.ProgressChanged += GeocodeManager_ProgressChanged;
                try
                {
                    await task;
                }
                catch (Exception ex)
                {
                    ex.TraceAndReportError(true, true);
                }
                finally
                {
                    // The handler is removed in finally, so the manager holds no reference to a
                    // closed dialog even when the task fails.
                    this.Document.GeocodeManager.ProgressChanged -= GeocodeManager_ProgressChanged;
                }
            }

            if (ContinueWith != null)
                ContinueWith(Context);

            Close();
        }

        private void GeocodeManager_ProgressChanged(object sender, ProgressEventArgs args)
        {
            // Percent is a fraction from 0 to 1; 0.25 shows as 25. With no percent the bar is
            // hidden and set to 100.
            PercentReady = args.Percent.HasValue ? args.Percent.Value * 100 : 100;
            ShowProgress = args.Percent.HasValue;
            if (ProgressDialogTitle == null)
            {
                ActionText = args.Text;
                ActionText2 = null;
            }
            else
            {
                ActionText = ProgressDialogTitle;
                ActionText2 = args.Text;
            }
        }
    }

    /// <summary>
    /// Manager object for the internet geocoding.
    /// 
    /// The manager reads and writes data from a global location db and a local one contained in the document. 
    /// It also updates the columns of a direct geo column if a location is geocoded and a geocoding tasks is running.
    /// </summary>
    public sealed class GeocodeManager : IXmlSerializable, IDisposable
    {
        const string _DbFilename = "locations.sqlite";
        public EMDocument Document { get; private set; }

        static LocationDbContext _GlobalDbContext;
        static string _GlobalDbFilename;
        LocationDbContext _DocumentDbContext;
        ConcurrentDictionary<string, GeocodeResult> _Cache = new ConcurrentDictionary<string, GeocodeResult>();
        Geocoder _Geocoder;
        MD5 _MD5;
        volatile ConcurrentBag<Column> _AffectedColumns = new ConcurrentBag<Column>();
        string _DocumentFilename;
        bool _IsDisposed;

        public GeocodeManager(EMDocument doc)
        {
            this.Document = doc;
            InitializePath();
        }

        /// <summary>
        /// Each path is tried in turn. If every attempt throws, the global filename stays as it
        /// was, and that is null on first use.
        /// </summary>
        void InitializePath()
        {
            try
            {
                _GlobalDbFilename = Path.Combine(Registry.VersionIndepententAppDataPath, _DbFilename);
                return;
            }
            catch (Exception ex)
            {
                ex.TraceAndReportError(true, true);
            }

            //two fallback paths
            try
            {
                _GlobalDbFilename = Path.Combine(Registry.VersionIndepententLocalAppDataPath, _DbFilename);
                return;
            }
            catch (Exception ex)
            {
                ex.TraceAndReportError(true, true);
            }

            try
            {
                var dir = Path.Combine(Path.GetTempPath(), "Database");
                Directory.CreateDirectory(dir);
                _GlobalDbFilename = Path.Combine(dir, _DbFilename);
            }
            catch (Exception ex)
            {
                ex.TraceAndReportError(true, true);
            }
        }

        /// <summary>
        /// The global context is static and shared by all documents, so it is created once. The
        /// per-document geocoder, MD5 and document context are created together, on the first
        /// lookup.
        /// </summary>
        void Initialize()
        {
            if (_GlobalDbContext == null)
                _GlobalDbContext = CreateGlobalDbContext();
            if (_DocumentDbContext == null)
            {
                _Geocoder = new Geocoder(this);
                _Geocoder.ResultsAvailable += _Geocoder_ResultsAvailable;
                _Geocoder.RunFinished += _Geocoder_RunFinished;
                _MD5 = MD5.Create();
                _DocumentDbContext = CreateDocumentDbContext();
            }
        }

        internal LocationDbContext CreateGlobalDbContext()
        {
            return new LocationDbContext(_GlobalDbFilename);
        }

        internal LocationDbContext CreateDocumentDbContext()
        {
            if (string.IsNullOrEmpty(_DocumentFilename))
                _DocumentFilename = FileCopyManager.GenerateAndRegisterTempFile(_DbFilename, false);

            return new LocationDbContext(_DocumentFilename);
        }

        string ComputeHash(string text)
        {
            // Lower-casing before hashing makes lookups case-insensitive, so "Main St" and "main
            // st" share one cache entry and one database row.
            byte[] data = Encoding.UTF8.GetBytes(text.ToLowerInvariant());
            var hashBytes = _MD5.ComputeHash(data);

            StringBuilder sBuilder = new StringBuilder(hashBytes.Length * 2);
            foreach (var b in hashBytes)
                sBuilder.Append(string.Format("{0:x2}", b));

            return sBuilder.ToString();
        }

        string ComputeHash(string street, string houseNumber, string postalCode, string city, string district, string country, string defaultCountry, string provider)
        {
            // The default country counts only when no country is given. An address with country
            // "DE" and one that falls back to default "DE" therefore hash to the same key.
            var c = string.IsNullOrEmpty(country) ? defaultCountry : country;
            // Every part gets a trailing ";" so that fields cannot run into each other. For
            // example, street "A" with city "B" gives "A;;;B;;DE;", which differs from street "AB"
            // with no city.
            var key = (street ?? "") + ";" + (houseNumber ?? "") + ";" + (postalCode ?? "") + ";" + (city ?? "") + ";" + (district ?? "") + ";" + (c ?? "") + ";";
            // The provider is appended only when it is set, so results from different providers
            // are kept apart, while requests without a provider keep the shorter key.
            if (!string.IsNullOrEmpty(provider))
                key += provider + ";";
            var hash = ComputeHash(key);
            return hash;
        }

        //Used in GeocodeQueueJob
        internal void SetCacheValue(string hash, GeocodeResult value)
        {
            _Cache[hash] = value;
        }

        /// <summary>
        /// Triggers a geocode lookup.
        /// </summary>
        /// <param name="column">The column with which is associated to the change before something's found.</param>
        /// <param name="street">The street.</param>
        /// <param name="houseNumber">The house number.</param>
        /// <param name="postalCode">The postal code.</param>
        /// <param name="city">The city.</param>
        /// <param name="district">The district.</param>
        /// <param name="country">The country. If empty or null, <see cref="GeocodeFactory.DefaultCountry"/> is used.</param>
        /// <param name="defaultCountry">The default country, if no country is specified. Pass an empty string or null if <see cref="GeocodeFactory.DefaultCountry"/> is unknown.</param>
        /// <param name="provider">The provider. mapbox.places (free geocoder) or mapbox.places-permanent (paid geocoder) are supported.</param>
        /// <returns></returns>
        public GeocodeResult Geocode(Column column, string street, string houseNumber, string postalCode, string city, string district, string country, string defaultCountry, string provider)
        {
            if (_IsDisposed)
                return null;
            Initialize();
            var hash = ComputeHash(street, houseNumber, postalCode, city, district, country, defaultCountry, provider);

            GeocodeResult loc;
            if (_Cache.TryGetValue(hash, out loc))
            {
                if (loc.IsEmpty)
                    return null;
                        
                return loc; //don't check status. Null is returned in case of empty or busy status.
            }

            // The lookup order is memory, then document database, then global database. A global
            // hit is copied into the document database so that the saved document carries it.
            loc = _DocumentDbContext.GetLocation(hash);
            if (loc == null)
            {   //try global, add if found
                loc = _GlobalDbContext.GetLocation(hash);
                if (loc != null)
                    _DocumentDbContext.AddLocation(loc);
            }
            if (loc == null)
            {
                if (string.IsNullOrWhiteSpace(street) && string.IsNullOrWhiteSpace(houseNumber) && string.IsNullOrWhiteSpace(postalCode) && string.IsNullOrWhiteSpace(city) && string.IsNullOrWhiteSpace(district))
                {
                    // An address with no street, house number, postal code, city or district is
                    // never sent online. It stays cached as Pending, so later calls with the same
                    // empty address end at the memory cache.
                    _Cache[hash] = new GeocodeResult() { Id = hash, Status = GeocoderStatus.Pending };
                }
                else
                {
                    // A column is recorded only when a request is really queued. These columns are
                    // the ones refreshed when results arrive or the run finishes.
                    if (column != null && !_AffectedColumns.Contains(column))
                        _AffectedColumns.Add(column);
                    // Busy is put into the cache before the request is queued. A second call for
                    // the same address during the run then hits the cache instead of queuing a
                    // duplicate request.
                    _Cache[hash] = new GeocodeResult() { Id = hash, Status = GeocoderStatus.Busy };                    
                    _Geocoder.AddRequest(new GeocodeRequest { Id = hash, RequestStreet = street, RequestHousenumber = houseNumber, RequestPostal = postalCode, RequestCity = city, RequestDistrict = district, RequestCountry = country, RequestDefaultCountry = defaultCountry, RequestProvider = provider });
                }                
            }
            else
            {
                // Empty results are cached too. Without this, an address known to have no match
                // would reach both databases again on every call.
                _Cache[hash] = loc;  //always add, because is used to call columns
                if (loc.IsEmpty)
                    loc = null;
            }
            return loc;
        }

        private void _Geocoder_ResultsAvailable(object sender, GeocodeResultsAvailableArgs e)
        {
            if (_IsDisposed)
                return;
            //this.Document may be null if document is closed during async geocoding.
            if (e.Results.Count == 0)
                return;

            this.Document?.SetModified();

            // Reading the field once keeps this loop on one bag, even if the run-finished handler
            // swaps in a new one at the same time.
            var cols = _AffectedColumns; //the bag may be replaced, so make a copy
            foreach (var col in cols)
            {
                // Column refreshes are deferred rather than fired here, because this handler runs
                // once per batch of results.
                Deferrer.EnqueueDeferredAction(col.FireColumnChanged, Deferrer.Priority.System);
            }
        }

        private void _Geocoder_RunFinished(object sender, EventArgs e)
        {
            try
            {
                //_AffectedColumns may not have all columns, because some columns geocode before the GeocodeRunFinished event occurs
                var cols = _AffectedColumns.Select(c => c).Distinct();
                foreach (var col in cols)
                    col.FireColumnChanged();
            }
            catch (Exception ex)
            {
                ex.TraceAndReportError(true, true);
            }

            // The bag is reset only when no requests are left, so columns waiting on queued work
            // still get their refresh when a later run finishes.
            if (!_Geocoder.HasRequests())
                _AffectedColumns = new ConcurrentBag<Column>();
        }

        #region Helpers

        //These static async methods are in this class so counters are sent only if something geocodes for the provider.
        public static async Task<IEnumerable<string>> GetSupportedCountriesAsync(string providerName)
        {
            using (var op = Telemetry.StartOperation("GetSupportedCountriesAsync"))
            {
                GeocoderClient.UserAgentProductName = @"YOUR-GEOCODER-PRODUCT-ID"; //needed for web site
                var client = GeocoderClient.Create();
                var licenseId = EMApplication.Current.License?.LicenseInfo?.ID ?? "YOUR-DEFAULT-LICENSE-ID";
                var supportedCountriesResponse = await client.GetSupportedCountriesAsync(licenseId, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, providerName, CancellationToken.None).ConfigureAwait(false);
                if (supportedCountriesResponse == null)
                    return new List<string>();
                return supportedCountriesResponse.SupportedCountries;
            }
        }

        public static async Task<QuotaResponse> GetQuotaAsync()
        {
            using (var op = Telemetry.StartOperation("GetQuotaAsync"))
            {
                GeocoderClient.UserAgentProductName = @"YOUR-GEOCODER-PRODUCT-ID"; //needed for web site
                var client = GeocoderClient.Create();
                var licenseId = EMApplication.Current.License?.LicenseInfo?.ID ?? "YOUR-DEFAULT-LICENSE-ID";
                return await client.GetQuotaAsync(licenseId, Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, CancellationToken.None).ConfigureAwait(false);
            }
        }

        #endregion

        public void ClearMemoryCache()
        {
            _Cache = new ConcurrentDictionary<string, GeocodeResult>();
        }

        public void ClearDocumentCache()
        {
            if (string.IsNullOrEmpty(_DocumentFilename))
                return;
            // The document database is closed before its file is deleted and opened again
            // afterwards on a new temporary file, but only if it was open before.
            var reopenLater = _DocumentDbContext != null;
            if (reopenLater)
                _DocumentDbContext.Dispose();
            // Database work is suspended while the file is swapped, and it is resumed in the
            // finally block so that geocoding continues even if the delete throws.
            _Geocoder?.SuspendDb(); //do not clear the memory cache!
            try
            {
                _Geocoder?.CloseDocumentDbConnection(); //There still may be a task using it that is not suspendable. This task will fail, that's OK.
                File.Delete(_DocumentFilename);
                // Clearing the name makes CreateDocumentDbContext register a new temporary file
                // instead of reusing the deleted path.
                _DocumentFilename = null; //force new filename
            }
            finally
            {
                if (reopenLater)
                    _DocumentDbContext = CreateDocumentDbContext();
                _Geocoder?.ResumeDb(); //will restart the suspended geocoding task from local db only
            }
        }

        public void ClearGlobalCache()
        {
            if (string.IsNullOrEmpty(_GlobalDbFilename))
                return;
            var reopenLater = _GlobalDbContext != null;
            if (reopenLater)
                _GlobalDbContext.Dispose();
            _Geocoder?.SuspendDb(); //do not clear the memory cache!
            try
            {
                _Geocoder?.CloseGlobalDbConnection(); //There still may be a task using it that is not suspendable. This task will fail, that's OK.
                File.Delete(_GlobalDbFilename);
            }
            finally
            {
                if (reopenLater)
                    _GlobalDbContext = CreateGlobalDbContext();
                _Geocoder?.ResumeDb(); //will restart the suspended geocoding task from local db only
            }
        }

        /// <summary>
        /// Deletes all locations from both dbs that have an empty result.
        /// </summary>
        public void ClearEmptyResults()
        {
            Initialize();
            _GlobalDbContext.DeleteEmptyLocations();
            _DocumentDbContext.DeleteEmptyLocations();
            // The memory cache is dropped afterwards, or empty results cached there would still
            // hide the rows just deleted.
            ClearMemoryCache();
        }

        #region IDisposable Support

        public void Dispose()
        {
            // The flag is set first so that Geocode and late result events return early instead of
            // touching the fields cleared below.
            _IsDisposed = true;
            _Cache = null;
            _DocumentDbContext?.Dispose();
            _Geocoder?.Dispose();
            _MD5?.Dispose();
            _AffectedColumns = null;
            Document = null;
        }

        internal static void DisposeStatics()
        {
            // The global context is static, so it outlives every manager and is disposed only
            // here.
            _GlobalDbContext?.Dispose();
        }

        #endregion

        #region IXmlSerializable Members

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

            XmlStatus.SetStatus(reader, Resources.ReadGeocodeDB);

            helper.ReadElements(null); // no version required

            //The global db is not serialized/deserialized due to re-use and performance reasons.
            _DocumentFilename = helper.ReadFile("LocationDb", _DbFilename, true);
        }

        public void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            //The global db is not serialized/deserialized due to re-use and performance reasons.
            var reopenLater = _DocumentDbContext != null;
            if (reopenLater)
                _DocumentDbContext.Dispose(); //has no connection pooling, can be closed any time. This also prevents further writes if this is used in an async geocoding run.
            _Geocoder?.SuspendDb();
            try
            {
                _Geocoder?.CloseDocumentDbConnection(); //There still may be a task using it that is not suspendable. This task will fail, that's OK.
                if (!string.IsNullOrEmpty(_DocumentFilename))
                    helper.WriteFile("LocationDb", _DocumentFilename, FolderType.Databases(), false, $"{Guid.NewGuid()}_{_DbFilename}");
                if (reopenLater)
                    _DocumentDbContext = CreateDocumentDbContext();
            }
            finally
            {
                _Geocoder?.ResumeDb(); //will restart the suspended geocoding task from local db only
            }
        }

        #endregion

        public Task CurrentTask => _Geocoder?.CurrentTask;
        public event ProgressEventHandler ProgressChanged
        {
            // Subscribing before the first lookup throws, because the geocoder exists only after
            // Initialize.
            add { _Geocoder.ProgressChanged += value; }
            remove { _Geocoder.ProgressChanged -= value; }
        }
    }
}
