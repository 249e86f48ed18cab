/*
 * Holds an abstract map backed by an MGeographie and opens it from a connection string.
 * InternalOpen reads the Base-Layer, Layer and DSN entries, tries each license key in turn,
 * retries briefly while the file is already open, and shares opened geos through MelraniaPool,
 * keyed by resolved file name and projection. The geo is held only through a WeakReference, so the
 * Geographie getter reopens it through the derived OpenWithCurrentConnectionString once it has
 * been collected. Missing files are looked up through shortcuts and search paths, and then through
 * a file dialog. Browse results for the map and for single layers are built from the open geo.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.IO;
using BriveVik.Common.LicenseManager;
using BriveVik.Common.Strings;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.MELRANIA.Physical.Internal;
using BriveVik.Maps.Providers.MELRANIA.Properties;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Maps.Providers.SpecialSupports;
using BriveVik.Projection;
using Resources = BriveVik.Maps.Providers.MELRANIA.Properties.Resources;

namespace BriveVik.Maps.Providers.MELRANIA.Physical
{
    /// <summary>
    /// Evaluating Geographie for this display goes through its getter, so the debugger can trigger
    /// a reopen.
    /// </summary>
    [DebuggerDisplay("Geographie = {Geographie}, Type = {GetType()}")]
    public abstract class MelraniaBasedPhysicalMap : IHasBrowseResult, IUniformCoordinatesPerMeterFactor, ICommandSupport
    {
        #region protected props

        /// <summary>
        /// Decides whether Dispose also disposes the geo. SetOwnsGeo sets it, and Dispose clears
        /// it.
        /// </summary>
        protected bool m_bOwnsGeoObject;
        /// <summary>
        /// Write it through the ConnectionString setter so that m_connectionStringFileName is
        /// refreshed too. Assigning the field directly leaves the DSN copy stale.
        /// </summary>
        protected string m_ConnectionString;
        /// <summary>
        /// Holds the DSN value parsed from the current connection string, or null if there is none.
        /// </summary>
        private string m_connectionStringFileName;
        /// <summary>
        /// Holds an explicit value for OriginalFileName. While it is null, that property falls back
        /// to Filename of the open geo.
        /// </summary>
        private string m_originalFileName;
        /// <summary>
        /// Only a weak reference is kept. Once nothing else holds the geo, it can be collected, and
        /// the Geographie getter then reopens it.
        /// </summary>
        private WeakReference<BriveVik.BrinoVik.MGeographie> m_geo;

        /// <summary>
        /// ushort.MaxValue means "not set yet". InternalOpen and the Geographie setter replace it,
        /// and Dispose restores it.
        /// </summary>
        protected ushort m_finestTier = ushort.MaxValue;

        /// <summary>
        /// When set, ProjectionSettings returns this instead of the geo's own proj4 string.
        /// InternalOpen sets it only for info-mode connections that carry ProjectionSettings.
        /// </summary>
        private SpatialReference _simulatedProjSettings;

        internal void SetFinestTier(ushort finestTier)
        {
            m_finestTier = finestTier;
        }

        internal void SetOwnsGeo(bool bOwnsGeo)
        {
            m_bOwnsGeoObject = bOwnsGeo;
        }

        /// <summary>
        /// This list is static, so every instance and every map shares it. AddSearchPath skips
        /// duplicates, but the SearchPaths property exposes the list itself.
        /// </summary>
        protected static List<string> m_SearchPaths = new List<string>();

        #endregion

        #region services to be provided by derivatives

        /// <summary>
        /// Supplies the format whose Name, WindowsFileFilter and DefaultFileExtension are used for
        /// connection strings and for the search dialog.
        /// </summary>
        protected abstract MelraniaBasedGeoDataFormat GetGeoDataFormat();
        public abstract string GetConnectionString(string filename);
        /// <summary>
        /// Reopen calls this and expects it to leave a live geo in m_geo. If it does not, Reopen
        /// throws.
        /// </summary>
        protected abstract void OpenWithCurrentConnectionString();

        #endregion

        #region ctor/dtor/IDisposable

        /// <summary>
        /// Runs once, before the first use of the type.
        /// </summary>
        static MelraniaBasedPhysicalMap()
        {
            Initializer.Initialize();
        }

        public MelraniaBasedPhysicalMap()
        {
            // Starts with no geo, so the first read of Geographie goes through Reopen.
            SetGeographieCore(null);
        }

        /// <summary>
        /// The Geographie setter also derives the finest tier and the connection string from geo.
        /// </summary>
        public MelraniaBasedPhysicalMap(BriveVik.BrinoVik.MGeographie geo) : this()
        {
            Geographie = geo;
        }

        /// <summary>
        /// Only the geo is released here. ConnectionString stays as it is, so a later read of
        /// Geographie reopens the map through Reopen.
        /// </summary>
        public virtual void Dispose()
        {
            {
                // The geo object is disposed only if this instance owns it. Geos shared through
                // MelraniaPool or handed in from outside stay alive for other users.
                if (m_geo != null && m_geo.TryGetTarget(out var geo) && geo != null && m_bOwnsGeoObject)
                    geo.Dispose();
            }

            SetGeographieCore(null);
            m_finestTier = ushort.MaxValue;
            m_bOwnsGeoObject = false;
        }

        #endregion

        /// <summary>
        /// Calls the derived GetGeoDataFormat on every read.
        /// </summary>
        public IGeoDataFormat GeoDataFormat => GetGeoDataFormat();

        public string Description
        {
            // If Filename refers to a copy known to FileCopyManager, the original name is shown.
            // Otherwise Filename itself is shown.
            get
            {
                // der ursprüngliche Dateiname muss angezeigt werden, ...
                // ...obwohl er ggf. gar nicht verwendet wird
                string description = FileCopyManager.GetOriginalFilename(Filename) ?? Filename;
                return description;
            }
        }

        /// <summary>
        /// Die geöffnete MELRANIA-Kartengrundlage.
        /// </summary>
        public BriveVik.BrinoVik.MGeographie Geographie
        {
            // A live target is returned at once. Otherwise Reopen rebuilds the geo from the stored
            // connection string. So reading this property can open files, and it can throw if
            // reopening fails.
            get
            {
                BriveVik.BrinoVik.MGeographie geo = null;
                if (m_geo != null && m_geo.TryGetTarget(out geo))
                {
                    return geo;
                }
                Reopen();

                if (m_geo != null)
                {
                    m_geo.TryGetTarget(out geo);
                }
                return geo;
            }
            set
            {
                // The value is stored only weakly. Passing null clears the geo but leaves the
                // finest tier and the connection string unchanged.
                SetGeographieCore(value);
                if (value != null)
                {
                    // This must run before GenerateConnectionString, because that method writes
                    // m_finestTier as Base-Layer. The value is read back through the getter right
                    // after it was stored.
                    m_finestTier = Geographie.GetAreaEbenenCount();
                    // The setter also refreshes ConnectionStringFileName from the DSN in the new
                    // string.
                    ConnectionString = GenerateConnectionString(value);
                }
            }
        }

        /// <summary>
        /// Builds a string from the format name, the geo's file name and the current finest tier as
        /// Base-Layer.
        /// </summary>
        protected virtual string GenerateConnectionString(BriveVik.BrinoVik.MGeographie geo)
        {
            if (geo == null)
            {
                return null;
            }
            ConnectionStringBuilder builder = new ConnectionStringBuilder(GeoDataFormat.Name, geo.GetFileName());
            builder.AdditionalSettings.Set("Base-Layer", m_finestTier);

            // A projection is written only for a reprojected geo, that is, when its proj4 string
            // is non-empty and differs from the source proj4. If the two are equal, the string
            // carries no projection setting.
            if (!string.IsNullOrEmpty(geo.GetProj4Settings()) && !Equals(geo.GetProj4Settings(), geo.GetSourceProj4Settings()))
            {
                builder.ProjectionSettingsRaw = geo.GetProj4Settings();
            }

            return builder.ToString();
        }

        /// <summary>
        /// Regelt das Setzen der Geographie mit Wechsel von Klartext auf WeakReference
        /// </summary>
        /// <param name="geo"></param>
        protected void SetGeographieCore(BriveVik.BrinoVik.MGeographie geo)
        {
            // Unless something else holds geo strongly, it can be collected after this. The
            // Geographie getter then reopens it.
            m_geo = geo == null ? null : new WeakReference<BriveVik.BrinoVik.MGeographie>(geo);
        }

        /// <summary>
        /// Reading Geographie here can itself trigger Reopen. Each of the two checks throws
        /// ObjectDisposedException with its own numbered message.
        /// </summary>
        protected void ThrowIfNotConnected()
        {
            if (Geographie == null)
            {
                throw new ObjectDisposedException(
                    "MelraniaBasedPhysicalMap",
                    "129748934 Die Kartengrundlage wurde nicht geöffnet oder bereits wieder geschlossen.");
            }

            if (!IsOpen)
            {
                throw new ObjectDisposedException(
                    "MelraniaBasedPhysicalMap",
                    "129748935 Die Kartengrundlage wurde nicht geöffnet oder bereits wieder geschlossen.");
            }
        }

        #region IFileBasedPhysicalMap Mitglieder

        public string ConnectionString
        {
            get => m_ConnectionString;
            // Setting the value also re-parses the DSN into ConnectionStringFileName.
            protected set
            {
                m_ConnectionString = value;
                UpdateConnectionStringFileName();
            }
        }

        /// <summary>
        /// This reads Geographie, so checking IsOpen can itself reopen the map.
        /// </summary>
        public bool IsOpen => Geographie != null;
        public bool IsFileBased => true;

        /// <summary>
        /// Comes from the open geo and goes through the reopening getter. It can differ from
        /// ConnectionStringFileName, for example when the DSN named a shortcut.
        /// </summary>
        public string Filename
        {
            get
            {
                if (Geographie == null)
                {
                    return null;
                }
                return Geographie.GetFileName();
            }
        }

        public string ConnectionStringFileName => m_connectionStringFileName;

        /// <summary>
        /// The value is reset first, so a string without a DSN leaves null rather than the previous
        /// file name.
        /// </summary>
        private void UpdateConnectionStringFileName()
        {
            m_connectionStringFileName = null;
            if (string.IsNullOrEmpty(ConnectionString))
            {
                return;
            }

            ArgumentDictionary arguments = ConnectionStringParser.Parse(ConnectionString);
            if (arguments.TryGetFirstValue("DSN", out var s))
            {
                m_connectionStringFileName = s;
            }
        }

        public string OriginalFileName
        {
            get
            {
                // An explicitly set name wins. Otherwise the file name of the open geo is used.
                return m_originalFileName != null ? m_originalFileName : Filename;
            }
            internal set
            {
                m_originalFileName = value;
            }
        }

        #endregion

        /// <summary>
        /// Stays ushort.MaxValue until a geo has been opened or assigned.
        /// </summary>
        public ushort FinestTier => m_finestTier;

        protected void CheckThrowGeoNotOpenExc()
        {
            if (Geographie == null)
            {
                throw new Exception("Die Kartengrundlage muss geöffnet sein, um dieses Feature zu verwenden.");
            }
        }

        protected void SetSimulatedProj4Settings(SpatialReference simulatedProj4Settings)
        {
            _simulatedProjSettings = simulatedProj4Settings;
        }

        #region ILayeredPhysicalRegion-Mitglieder

        /// <summary>
        /// Checks run in this order: the geo must be open, a simulated reference wins, an empty
        /// proj4 string gives null, and any other string is converted through
        /// SpatialReferenceCache.
        /// </summary>
        public SpatialReference ProjectionSettings
        {
            get
            {
                CheckThrowGeoNotOpenExc();
                if (_simulatedProjSettings != null)
                    return _simulatedProjSettings;
                var proj4String = Geographie.GetProj4Settings();
                if (string.IsNullOrEmpty(proj4String))
                    return null;
                return SpatialReferenceCache.Instance.ToSpatialReference(proj4String);
            }
        }

        #endregion

        #region IHasBoundingBox-Members

        public bool BoundsAvailable => true;

        /// <summary>
        /// Reads the bounds directly from the geo through the reopening getter.
        /// </summary>
        public RectangleF Bounds => Geographie.GetGstv();

        #endregion

        /// <summary>
        /// Returns the Hierarchie of the geo's level. BrowseResult.contentId uses the same value.
        /// </summary>
        public uint ContentID
        {
            get
            {
                CheckThrowGeoNotOpenExc();
                return Geographie.GetGeoLevel().Hierarchie;
            }
        }

        /// <summary>
        /// Reading Geographie here can reopen the map just to produce a display string.
        /// </summary>
        public override string ToString()
        {
            if (Geographie != null)
            {
                return Geographie.GetDescription();
            }
            return base.ToString();
        }

        /// <summary>
        /// A map of any other type is rejected before the open check. Two Melrania maps must both
        /// have a geo, or an exception is thrown.
        /// </summary>
        public bool IsCompatibleTo(IPhysicalMap other)
        {
            MelraniaBasedPhysicalMap melrania = other as MelraniaBasedPhysicalMap;
            if (melrania == null)
            {
                return false;
            }

            if (Geographie == null || melrania.Geographie == null)
            {
                throw new Exception("Karten müssen geöffnet sein, um auf Gleichheit getestet werden zu können.");
            }
            // While layers may be reprojected, only Hierarchie and FeinsteEbene have to match, and
            // the other level fields are ignored.
            if (AssemblyGlobalProperties.AllowReprojectLayers)
            {
                var thisLevel = Geographie.GetGeoLevel();
                var compareLevel = melrania.Geographie.GetGeoLevel();
                return thisLevel.Hierarchie == compareLevel.Hierarchie && thisLevel.FeinsteEbene == compareLevel.FeinsteEbene;
            }
            // Otherwise the full MGeoLevel equality decides.
            return BrinoVik.MGeoLevel.Equals(Geographie.GetGeoLevel(), melrania.Geographie.GetGeoLevel());
        }

        /// <summary>
        /// für Kartengrundlagen-Suche
        /// </summary>
        public static List<string> SearchPaths => m_SearchPaths;

        /// <summary>
        /// This instance method adds to the static shared list. Contains compares strings
        /// case-sensitively, so "C:\Maps" and "c:\maps" are both added.
        /// </summary>
        public void AddSearchPath(string s)
        {
            if (!SearchPaths.Contains(s))
            {
                SearchPaths.Add(s);
            }
        }

        /// <summary>
        /// This iterator runs lazily and yields directories in order of priority: first the file's
        /// own folder, then the folder of the DSN file, then the static search paths, then
        /// SearchPath.Current. The same folder can appear in more than one group.
        /// </summary>
        public IEnumerable<string> GetSearchPathsAndLocal(string filename)
        {
            // 1) Die Karte selbst möglicherweise
            string localpath = null;
            if (!string.IsNullOrEmpty(filename))
            {
                localpath = Path.GetDirectoryName(filename);
                if (!string.IsNullOrEmpty(localpath))
                {
                    yield return localpath;
                }
            }
            // 2) In der Connection-String-Datei
            if (!string.IsNullOrEmpty(ConnectionStringFileName))
            {
                // 2a Im Pfad der Verknüpfung
                string newpath = Path.GetDirectoryName(ConnectionStringFileName);
                // A plain string comparison is used. For "D:\maps\a.mel" with the DSN
                // "D:\links\a.mel", both D:\maps and D:\links are yielded.
                if (newpath != localpath)
                {
                    // 2b Im Pfad der Zieldatei
                    yield return newpath;
                }
            }
            // 3) Pfadarten des Kartenanzeigers
            foreach (var path in SearchPaths)
            {
                yield return path;
            }
            // 3) Pfadarten von MelutiLiz
            foreach (var path in SearchPath.Current)
            {
                yield return path;
            }
        }

        /// <summary>
        /// If nothing is found, the input is returned unchanged, so callers must check that the
        /// result exists.
        /// </summary>
        protected string FindFile(string filename)
        {
            // Überprüfen, ob Datei unter dem gegeben Namen gefunden wird.
            // Wenn die Datei unter dem gegebenen Dateinamen nicht gefunden wird, ...
            // muss im aktuellen Verzeichnis eine VViso-Verknüpfung (.lnk-Datei) existieren, ...
            // welche die Datei, von der auf die Verknüpfung verwiesen wird, liefert.
            // Die Datei von welcher die VViso-Verknüpfung verweist, wird dann genutzt. (VViso-Verknüpfungen werden von VViso angelegt.

            if (FileHelper.Exists(filename))
            {
                return filename;
            }

            // Only the bare file name is tried in each directory. The original directory is
            // dropped.
            string shortFilename = Path.GetFileName(filename);
            foreach (string s in GetSearchPathsAndLocal(filename))
            {
                if (File.Exists(Path.Combine(s, shortFilename)))
                {
                    return Path.Combine(s, shortFilename);
                }
                // A shortcut named after the file, such as x.mel.lnk next to a missing x.mel, is
                // resolved. Its target is used only if that target exists.
                string file2Try = Path.Combine(s, shortFilename + ".lnk");
                if (File.Exists(file2Try))
                {
                    string s0 = ResolveFilename(file2Try);
                    // When FindFile is reached from ResolveFilename, the reentrancy counter is
                    // already above zero. ResolveFilename then returns its input unchanged, so the
                    // shortcut is resolved directly instead.
                    if (s0 == file2Try)
                    {
                        s0 = BriveVik.BrinoVik.MFileShortcut.Resolve(file2Try);
                    }
                    if (File.Exists(s0))
                    {
                        return s0;
                    }
                }
            }
            return filename;
        }

        /// <summary>
        /// This treats a name as a temp copy if it lies under a \temp\ folder and has an 8.3-style
        /// stem followed by the real extension. For example, C:\Temp\ab12cd34.tmp.melrania gives the
        /// pattern \b\w{8}\.\w{3}\.melrania.
        /// </summary>
        private static bool CheckIsTempFileNameHeuristic(string filename)
        {
            // The name is lower-cased so that "\TEMP\" and the extension match regardless of case.
            filename = filename.ToLowerInvariant();
            // Only backslash paths with a folder named exactly "temp" count.
            if (!filename.Contains("\\temp\\"))
            {
                return false;
            }

            // The extension is escaped before it is inserted into the regex, including its
            // leading dot.
            string pattern = @"\b\w{8}\." + @"\w{3}" + Regex.Escape(Path.GetExtension(filename));
            Regex regx = new Regex(pattern);
            return regx.IsMatch(filename);
        }

        /// <summary>
        /// WindowsFileFilter is a format string with one placeholder. For a temp copy such as
        /// "c:\temp\ab12cd34.tmp.melrania", the filter becomes "*.melrania", so any file of that
        /// type can be picked. Otherwise the filter allows only the exact file name.
        /// </summary>
        private string GetSearchDlgFilter(string filename)
        {
            string filter = GetGeoDataFormat().WindowsFileFilter;
            if (CheckIsTempFileNameHeuristic(filename))
            {
                return string.Format(filter, "*" + Path.GetExtension(filename));
            }
            return string.Format(filter, Path.GetFileName(filename));
        }

        /// <summary>
        /// OpenFileDialog anzeigen, um die Datei zu suchen
        /// </summary>
        /// <param name="wnd"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        protected bool ShowFileOpenDialog(IWindow wnd, ref string filename)
        {
            // SameFileOnly is set, and the title names only the missing file name, not its path.
            var fi = new FindFileInfo
            {
                OldFilename = filename,
                DefaultExtension = GetGeoDataFormat().DefaultFileExtension,
                FileTypeDescription = Resources.Kartengrundlage,
                Filter = GetSearchDlgFilter(filename),
                Owner = wnd,
                Sender = wnd,
                SameFileOnly = true,
                Title = string.Format(Resources.Fmt_DieBenoetigteKartengrundlage_0_WurdeNichtGefunden, Path.GetFileName(filename)),
                HelpKeyword = "KartengrundlageNichtGefunden",
            };
            var bOk = FileSearch.ShowFindFile(fi);
            if (bOk)
            {
                filename = fi.NewFilename;
                // After a successful pick, the chosen folder and any shortcut folder join the
                // static search paths. Later FindFile calls then find sibling files without asking
                // again.
                AddSearchPath(Path.GetDirectoryName(filename));
                if (!string.IsNullOrEmpty(fi.LinkFilename))
                    AddSearchPath(Path.GetDirectoryName(fi.LinkFilename));
            }
            return bOk;
        }

        /// <summary>
        /// Counts nested ResolveFilename calls on this instance. It lets FindFile call back into
        /// ResolveFilename without looping.
        /// </summary>
        private int m_nResolveFilenameDetectReentrancy;

        /// <summary>
        /// A nested call returns its input as it is. The outer call resolves a shortcut first and
        /// then searches with FindFile. The finally block restores the counter even when an
        /// exception is thrown.
        /// </summary>
        public string ResolveFilename(string filename)
        {
            if (m_nResolveFilenameDetectReentrancy > 0)
                return filename;
            m_nResolveFilenameDetectReentrancy++;
            // 1) Dateiname auflösen, d. h. VViso-Verknüpfung evtl. prüfen
            try
            {
                filename = BriveVik.BrinoVik.MFileShortcut.Resolve(filename);

                // 2) Datei suchen ggf. durch Aufruholen der Unterverzeichnisse
                return FindFile(filename);
            }
            finally
            {
                m_nResolveFilenameDetectReentrancy--;
            }
        }

        /// <summary>
        /// Static cache shared by all instances. It maps a missing name to the file chosen in the
        /// dialog, so the dialog appears at most once per name that was answered. A cancelled
        /// dialog is not cached and is shown again next time.
        /// </summary>
        private static Dictionary<string, string> s_resolvedFilenames = new Dictionary<string, string>();

        /// <summary>
        /// wnd may be null; CheckFilename passes null as the owner.
        /// </summary>
        public string ResolveFilename(string filename, IWindow wnd)
        {
            filename = ResolveFilename(filename);
            if (!FileHelper.Exists(filename))
            {
                string origFilename = filename;
                // A cached answer is returned without checking whether that file exists.
                if (s_resolvedFilenames.ContainsKey(origFilename))
                {
                    return s_resolvedFilenames[origFilename];
                }

                string text = string.Format(Resources.Formatstring_DieKartengrundlage_0_KonnteNichtGefundenWerden, Path.GetFileName(filename));
                bool bResolved = ShowFileOpenDialog(wnd, ref filename);
                if (!bResolved)
                {
                    // Cancelling the dialog ends the open with FileNotFoundException for the name
                    // that could not be found.
                    throw new FileNotFoundException(text, filename);
                }
                s_resolvedFilenames[origFilename] = filename;
            }
            return filename;
        }

        public static BrowseResultImageTypes GetBrowseIcon(MelraniaPhysicalLayer lpl)
        {
            var size = new Size(12, 12);
            // Area maps to Polygon and Text maps to Text. Topo maps to MatteSurface for area-like
            // layers and to Polyline otherwise. Any other type gives Unknown.
            switch ((BriveVik.BrinoVik.Ebenentyp) lpl.GeoEbene.GetEbenentyp())
            {
                case BriveVik.BrinoVik.Ebenentyp.Area:
                    return BrowseResultImageTypes.Polygon;

                case BriveVik.BrinoVik.Ebenentyp.Text:
                    return BrowseResultImageTypes.Text;

                case BriveVik.BrinoVik.Ebenentyp.Topo:
                    if (lpl.GeoEbene.IsEbeneFlaechig())
                        return BrowseResultImageTypes.MatteSurface;
                    else
                        return BrowseResultImageTypes.Polyline;
            }

            return BrowseResultImageTypes.Unknown;
        }

        public static uint GetEntityCount(MelraniaPhysicalLayer lpl)
        {
            // Only area layers report a count; text and topo layers report 0. Any exception thrown
            // while reading the layer is swallowed, and 0 is returned as well.
            try
            {
                switch ((BriveVik.BrinoVik.Ebenentyp) lpl.GeoEbene.GetEbenentyp())
                {
                    case BriveVik.BrinoVik.Ebenentyp.Area:
                        return lpl.GeoEbene.GetAnzahlGebiete();

                    case BriveVik.BrinoVik.Ebenentyp.Text:
                        return 0;

                    case BriveVik.BrinoVik.Ebenentyp.Topo:
                        return 0;
                }
            }
            catch
            {
            }

            return 0;
        }

        public string GetInfoModeConnectionString(string filename)
        {
            // With Mode=Info, InternalOpenLicensed opens with Info flags and bypasses
            // MelraniaPool.
            return GetConnectionString(filename) + ";Mode=Info";
        }

        /// <summary>
        /// The extension is stripped twice after upper-casing. For example, "Ab.tmp.melrania"
        /// becomes "AB.TMP.MELRANIA", then "AB.TMP", then "AB".
        /// </summary>
        protected string GetShortFileName()
        {
            var shortFileName = Path.GetFileNameWithoutExtension(OriginalFileName).ToUpperInvariant();
            return Path.GetFileNameWithoutExtension(shortFileName);
        }

        /// <summary>
        /// Derived classes override this to have duplicates checked in the browse result.
        /// </summary>
        protected virtual bool CheckDuplicatesInBrowseResult => false;

        /// <summary>
        /// Needs an open geo. The finest tier decides which layer's area count and plural name make
        /// up the description.
        /// </summary>
        public virtual BrowseResult GetBrowseResult()
        {
            ThrowIfNotConnected();
            var br = new BrowseResult();
            br.provider = "MELRANIA";
            br.checkDuplicates = CheckDuplicatesInBrowseResult;
            // The connection string starts from the original file name, with Base-Layer replaced
            // by the current finest tier.
            br.connectionString = ConnectionStringBuilder.ReplaceSetting(GetConnectionString(OriginalFileName), "Base-Layer", m_finestTier.ToString());
            // Only a geo with license type Limitiert marks the entry as needing a license.
            br.licenseRequired = Geographie.GetLizenz() == BrinoVik.LicenseType.Limitiert;
            br.description = $"{Geographie.GetEbene(m_finestTier, true).GetAnzahlGebiete()} {Geographie.GetEbene(m_finestTier, true).GetPlurName()}";
            br.descriptionExt = $"{Path.GetFileName(OriginalFileName).ToUpperInvariant()} {Geographie.GetDescription()}";
            br.contentId = Geographie.GetGeoLevel().Hierarchie;
            var contentIdDescription = Geographie.GetHierarchieDescription();
            contentIdDescription = ContentPathTransformation.PatchHierarchieDescrtiption(contentIdDescription);
            br.contentIdDescription = BrowseResugaltaTix.GetContentIdDescription(br.contentId, contentIdDescription);
            br.stand = LocalizedMapEntry.Instance.TranslateMapEntry(Geographie.GetStand(), null, null);
            br.filename = OriginalFileName.ToUpperInvariant();
            br.type = BrowseResultType.PhysicalMap;
            br.ebenenCount = Geographie.GetAreaEbenenCount();
            br.ebene = m_finestTier;
            br.ebeneEntityCount = Geographie.GetEbene(m_finestTier, true).GetAnzahlGebiete();
            br.pathBase = BrowseResugaltaTix.GetPath(br, ContentPathTransformation.Apply);
            BrowseResugaltaTix.ApplyLocalization(br); // Muss nach FilePath und PathBase aufgerufen werden, ansonsten wird die Übersetzung nicht korrekt in den Connection String übernommen.
            // This runs after pathBase is set, because it appends the old stand folder to that
            // path.
            CheckMoveOldStyleStandToPath(br);

            // The display path is taken after the stand folder was moved, so it includes that
            // folder.
            string bez = BrowseResugaltaTix.GetDisplayPath(br, false);
            // The connection string is re-parsed so that Path can be set, then written back in
            // full.
            ArgumentDictionary arguments = ArgumentParser.ParseToDictionary(br.connectionString, true, true, ';', true);
            arguments.Set("Path", bez);
            br.connectionString = arguments.ToString(true); // Path + _path hinzufügen

            return br;
        }

        /// <summary>
        /// Unlike GetBrowseResult, this makes no connection check first. Reading Geographie can
        /// still reopen the map. Layer, rather than Base-Layer, is set to the layer's ID.
        /// </summary>
        protected internal virtual BrowseResult GetBrowseResultForLayer(MelraniaPhysicalLayer lpl)
        {
            var br = new BrowseResult();
            br.provider = "MELRANIA";
            br.connectionString = ConnectionStringBuilder.ReplaceSetting(GetConnectionString(OriginalFileName), "Layer", lpl.ID);
            br.contentId = Geographie.GetGeoLevel().Hierarchie;
            var contentIdDescription = Geographie.GetHierarchieDescription();
            contentIdDescription = ContentPathTransformation.PatchHierarchieDescrtiption(contentIdDescription);
            br.contentIdDescription = BrowseResugaltaTix.GetContentIdDescription(br.contentId, contentIdDescription);
            br.stand = LocalizedMapEntry.Instance.TranslateMapEntry(Geographie.GetStand(), null, null);
            br.description = lpl.Name;
            br.type = BrowseResultType.PhysicalMapLayer;
            br.filename = OriginalFileName.ToUpperInvariant();
            br.image = GetBrowseIcon(lpl);
            br.pathBase = BrowseResugaltaTix.GetPath(br, ContentPathTransformation.Apply);
            br.ebeneName = lpl.Name;
            BrowseResugaltaTix.ApplyLocalization(br); // Muss nach FilePath und PathBase aufgerufen werden, ansonsten wird die Übersetzung nicht korrekt in den Connection String übernommen.
            CheckMoveOldStyleStandToPath(br);

            var bez = BrowseResugaltaTix.GetDisplayPath(br, false);
            ArgumentDictionary arguments = ArgumentParser.ParseToDictionary(br.connectionString, true, true, ';', true);
            arguments.Set("Path", bez);
            br.connectionString = arguments.ToString(true); // Path + _path hinzufügen

            return br;
        }

        /// <summary>
        /// Fewer than two parts leave the result unchanged, and more than two parts throw. With
        /// exactly two parts, such as ["A", "B"], the stand becomes "B" and "A" is appended as the
        /// last path folder.
        /// </summary>
        private static void CheckMoveOldStyleStandToPath(BrowseResult br)
        {
            // Entferne Stand aus Path und verschiebe diesen Teil des Pfades ggf. in Layer-Name bzw. Kartenname
            var standFolderArray = ContentPathTransformation.SplitOldStyleStand(br.stand);
            if (standFolderArray.Length < 2)
                return;
            if (standFolderArray.Length != 2)
                throw new InvalidOperationException("9472857906: Unerwartetes Ergebnis");
            br.stand = standFolderArray[1];
            br.pathBase = new BrowseResultPath(br.pathBase.GetPathParts().Append(standFolderArray[0]));
        }

        /// <summary>
        /// Every Melrania map reports a uniform factor.
        /// </summary>
        bool IUniformCoordinatesPerMeterFactor.HasUniformCoordinatesPerMeterFactor()
        {
            return true;
        }

        double IUniformCoordinatesPerMeterFactor.GetUniformCoordinatesPerMeterFactor()
        {
            CheckThrowGeoNotOpenExc();
            // Returns the reciprocal of GetKoein: a Koein of 100 gives about 0.01. The division
            // starts from a float.
            return 1f / Geographie.GetKoein();
        }

        /// <summary>
        /// Hook for derived classes. Commands builds a new collection and calls this on every read.
        /// </summary>
        protected virtual void OnAddCommands(CommandCollection cc)
        {
        }

        public CommandCollection Commands
        {
            get
            {
                CommandCollection cc = new CommandCollection();
                OnAddCommands(cc);
                return cc;
            }
        }

        public class MelraniaOpenedEventArgs : EventArgs
        {
            public BriveVik.BrinoVik.MGeographie Geographie;
        }

        /// <summary>
        /// The event is static, and its sender is always null. It is raised only when a geo is
        /// newly created and added to MelraniaPool, not on pool hits and not for info-mode opens.
        /// </summary>
        public static event EventHandler<MelraniaOpenedEventArgs> OpenedMELRANIAGeo;

        private static void RaiseGeographieGeoeffnet(BriveVik.BrinoVik.MGeographie geo)
        {
            if (OpenedMELRANIAGeo == null)
            {
                return;
            }

            MelraniaOpenedEventArgs e = new MelraniaOpenedEventArgs();
            e.Geographie = geo;
            OpenedMELRANIAGeo(null, e);
        }

        protected internal static List<string> GetLicenseKeys()
        {
            // InternalOpen passes this list to GetFirstLicense, which may clear and refill it.
            return Licenses.Current.GetKeys("melrania");
        }

        /// <summary>
        /// DSN is required. Mode=Info opens with Info flags, Mode=ReadWrite adds Write, and any
        /// other mode opens read-only. All three modes add AddSearchPath.
        /// </summary>
        public static BriveVik.BrinoVik.MGeographie InternalOpenLicensed(ArgumentDictionary htConn, CreateGeoDelegate createGeo)
        {
            if (createGeo == null)
            {
                throw new ArgumentNullException(nameof(createGeo));
            }
            BriveVik.BrinoVik.OpenFlags openFlags;
            bool bInfoMode = false;
            if (!htConn.TryGetFirstValue("DSN", out string fileSetName))
            {
                throw new ArgumentException("202410113: Keine DSN im Connection-String angegeben", nameof(htConn));
            }

            htConn.TryGetFirstValue("Mode", out string mode);
            if (mode == "Info")
            {
                openFlags = BriveVik.BrinoVik.OpenFlags.Info | BriveVik.BrinoVik.OpenFlags.Read | BriveVik.BrinoVik.OpenFlags.AddSearchPath;
                bInfoMode = true;
            }
            else if (mode == "ReadWrite")
            {
                openFlags = BriveVik.BrinoVik.OpenFlags.Read | BriveVik.BrinoVik.OpenFlags.Write | BriveVik.BrinoVik.OpenFlags.AddSearchPath;
            }
            else
            {
                openFlags = BriveVik.BrinoVik.OpenFlags.Read | BriveVik.BrinoVik.OpenFlags.AddSearchPath;
            }

            string resolvedFileSetName = fileSetName;

            htConn.TryGetFirstValue("Key", out string openKey);

            SpatialReference projectionSettings = null;
            if (htConn.TryGetFirstValue("ProjectionSettings", out var schichtenProjSettingsMitProj4Praefix))
            {
                projectionSettings = SpatialReference.FromSemicolonSeparatedString(schichtenProjSettingsMitProj4Praefix);
            }

            { // Umgehung der MELRANIA-Pfadsuche
                // The pool is keyed by the resolved name, so a shortcut and its target share a
                // single pool entry.
                resolvedFileSetName = BriveVik.BrinoVik.MFileShortcut.Resolve(resolvedFileSetName);
            }

            // The first lookup is keyed without a projection and finds the geo in its default
            // projection.
            var geoGeo = MelraniaPool.Instance.GetMap(resolvedFileSetName, null);
            SpatialReference melraniaDefaultProjSettings;
            // Info mode always creates a new geo, even when the pool already holds one.
            if (geoGeo == null || bInfoMode)
            {
                // The copy keeps htConn unchanged, because the full string, ProjectionSettings
                // included, is still needed for the reprojected open further down.
                ArgumentDictionary htConn2 = new ArgumentDictionary(htConn, true, true, ';');
                htConn2.Remove("ProjectionSettings");
                // ReSharper disable once RedundantAssignment
                geoGeo = createGeo(htConn2, openFlags);

                if (!bInfoMode)
                {
                    // Cache global
                    MelraniaPool.Instance.AddMap(geoGeo, resolvedFileSetName, null);
                    RaiseGeographieGeoeffnet(geoGeo);
                }
                else
                {
                    // An info-mode geo is returned without being pooled and without raising
                    // OpenedMELRANIAGeo.
                    return geoGeo;
                }
            }

            // A requested projection equal to this default is dropped, so the default geo is
            // returned.
            melraniaDefaultProjSettings = SpatialReferenceEncoding.GetSpatialReference(geoGeo.GetProj4Settings(), SpatialReferenceEncodings.Proj4);
            // SpatialReference nochmal neu abfragen, da es bei geoGeo vom Cache verschieden sein kann

            if (projectionSettings != null && ProjectionComparer.Instance.Equals(projectionSettings, melraniaDefaultProjSettings))
                projectionSettings = null;

            if (projectionSettings != null)
            {
                // A different projection gets its own pool entry, keyed by the file name together
                // with that projection. A miss creates the geo from the full connection string.
                geoGeo = MelraniaPool.Instance.GetMap(resolvedFileSetName, projectionSettings);
                if (geoGeo == null)
                {
                    geoGeo = createGeo(htConn, openFlags);
                    MelraniaPool.Instance.AddMap(geoGeo, resolvedFileSetName, projectionSettings);
                    RaiseGeographieGeoeffnet(geoGeo);
                }
            }
            return geoGeo;
        }

        /// <summary>
        /// Tries the license keys in order and retries while the file is in use. The retry counter
        /// also counts license attempts: after six failed attempts of any kind, a FileAlreadyOpen
        /// error is thrown on.
        /// </summary>
        internal static BriveVik.BrinoVik.MGeographie InternalOpen(ArgumentDictionary htConn, CreateGeoDelegate createGeo)
        {
            if (htConn == null)
            {
                throw new ArgumentException("Connectionstring nicht gesetzt", nameof(htConn));
            }

            List<string> licenseKeys = GetLicenseKeys();
            int count = 0;
            // Sets Key to the first key, which may come from the connection string itself.
            GetFirstLicense(licenseKeys, htConn);

            while (true)
            {
                try
                {
                    count++;
                    return InternalOpenLicensed(htConn, createGeo);
                }
                catch (BriveVik.BrinoVik.MMelraniaException e)
                {
                    if (e.Cause == BriveVik.BrinoVik.MMelraniaException.NotLicensed)
                    {
                        // When no further key is left, the original license error is rethrown.
                        if (!GetNextLicense(licenseKeys, htConn))
                        {
                            throw;
                        }
                    }
                    else if (e.Cause == BriveVik.BrinoVik.MMelraniaException.FileAlreadyOpen)
                    {
                        // The wait comes before the limit check, so even the last failure waits
                        // 100 ms. With count 6, that failure is rethrown.
                        System.Threading.Thread.Sleep(100);
                        if (count > 5)
                        {
                            throw;
                        }
                    }
                    else
                    {
                        throw;
                    }
                }
                catch (LicenseException)
                {
                    if (!GetNextLicense(licenseKeys, htConn))
                    {
                        throw;
                    }
                }
            }
        }

        private static bool GetNextLicense(List<string> licenseKeys, ArgumentDictionary htConn)
        {
            // A missing Key means there is no position in the list to move on from.
            if (!htConn.TryGetFirstValue("Key", out string key))
            {
                return false;
            }

            // The search continues from the current key. A key not in the list gives n = 0, and
            // the last key gives n = Count, and both stop. For the list [k1, k2], k1 moves on to
            // k2 and k2 stops.
            int n = licenseKeys.IndexOf(key) + 1;
            if (n >= licenseKeys.Count || n < 1)
            {
                return false;
            }

            htConn.Set("Key", licenseKeys[n]);
            return true;
        }

        /// <summary>
        /// Key values in the connection string replace the whole license list and are removed from
        /// it. Then only the first key is put back as Key. With an empty list, no Key is set.
        /// </summary>
        private static void GetFirstLicense(List<string> licenseKeys, ArgumentDictionary htConn)
        {
            // Key aus der Zeichenkette holen und entfernen
            if (htConn.TryGetValue("Key", out var lKeys) && lKeys.Count > 0)
            {
                licenseKeys.Clear();
                licenseKeys.AddRange(lKeys);
                htConn.Remove("Key");
            }

            if (licenseKeys.Count > 0)
                htConn.Set("Key", licenseKeys[0]);
        }

        /// <summary>
        /// Acts only when both CheckFilename and DSN are present. It may show the search dialog
        /// without an owner, and it may throw FileNotFoundException.
        /// </summary>
        private void CheckFilename(ArgumentDictionary ht)
        {
            if (ht.ContainsKey("CheckFilename") && ht.ContainsKey("DSN"))
            {
                string filename = ht.GetFirstValue("DSN");

                filename = ResolveFilename(filename, null);

                ht.Set("DSN", filename);
            }
        }

        /// <summary>
        /// The finest tier is worked out before the open and corrected afterwards. The geo is
        /// stored last, only after every check has passed.
        /// </summary>
        protected void InternalOpen(string connection, CreateGeoDelegate createGeo)
        {
            if (string.IsNullOrEmpty(connection))
            {
                throw new ArgumentException("202410112: ungültiger Connectionstring");
            }

            var arguments = ConnectionStringParser.Parse(connection);

            m_finestTier = 0;
            if (arguments.TryGetFirstValue("Base-Layer", out var layerStr))
            {
                // XmlConvert throws on text that is not a number or that is out of range for a
                // ushort, such as "70000".
                m_finestTier = XmlConvert.ToUInt16(layerStr);
            }

            CheckFilename(arguments);

            var geo = InternalOpen(arguments, createGeo);
            // A Base-Layer that is missing or "0" selects the geo's finest area layer.
            if (geo != null && m_finestTier == 0)
            {
                m_finestTier = geo.GetAreaEbenenCount();
            }

            if (geo != null)
            {
                // Too high a value is clamped: Base-Layer 9 on a geo with 5 area layers gives 5.
                m_finestTier = Math.Min(m_finestTier, geo.GetAreaEbenenCount());
            }

            // A partial layer ID with a layer above 0 overrides Base-Layer. It must not be higher
            // than the area layer count.
            if (arguments.TryGetFirstValue("Layer", out var layer))
            {
                var partialLayer = AspectFilteredHelper.GetLayerFromPartialLayerID(layer);
                if (partialLayer > 0)
                {
                    if (geo != null && partialLayer > geo.GetAreaEbenenCount())
                    {
                        throw new ArgumentException("202410114: Ungültiger partieller Ebenenname: " + layer);
                    }

                    m_finestTier = partialLayer;
                }
            }

            // The string is stored before the null check, so it remains set even when no geo was
            // opened.
            ConnectionString = connection;
            if (geo == null)
            {
                throw new BriveVik.Maps.Providers.Exceptions.GenericMapException();
            }
            // In info mode, ProjectionSettings only simulates a projection through
            // ProjectionSettings and does not reproject the geo.
            if (ConnectionStringHelper.IsInfoMode(arguments))
            {
                if (arguments.TryGetFirstValue("ProjectionSettings", out var projectionSettingsString))
                {
                    var sr = SpatialReference.FromSemicolonSeparatedString(projectionSettingsString);
                    SetSimulatedProj4Settings(sr);
                }
            }
            // Info-mode geos are not added to MelraniaPool, so this weak reference may be the only
            // reference kept here.
            SetGeographieCore(geo);
        }

        /// <summary>
        /// Used by the Geographie getter. It throws InvalidOperationException if the derived open
        /// left no live geo in m_geo.
        /// </summary>
        private void Reopen()
        {
            OpenWithCurrentConnectionString();
            if (m_geo == null || !m_geo.TryGetTarget(out var geo) || geo == null)
            {
                throw new InvalidOperationException("128758972: WakeUp fehlgeschlagen.");
            }
        }
    }
}
