/*
 * Opens OGR-backed map files for the map provider layer. Open parses a connection string and finds
 * either one file (DSN, resolved through shortcuts, search paths and a find dialog) or every
 * matching file in a directory (Dir). It gathers the open layers of those files into m_shpFiles,
 * reusing datasets and layers from DatasetPool and LayerPool, which are keyed by file name and
 * requested spatial reference. PhysicalLayers, Bounds, ProjectionSettings, IsOpen and
 * IsCompatibleTo are all derived from that list, and subclasses supply the format, support files
 * and embeddability. Open must run before the members that read the connection string or the layer
 * list, and Dispose releases layers only when the map owns them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.Interfaces;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Common.Registry;
using BriveVik.Common.UIElements;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.GDI.Interop;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.Exceptions;
using BriveVik.Maps.Providers.Internal;
using BriveVik.Maps.Providers.SHP.Internal;
using BriveVik.Maps.Providers.SHP.Layer;
using BriveVik.Maps.Providers.SHP.Physical.Internal;
using BriveVik.Maps.Providers.SHP.Properties;
using BriveVik.OGRWrapper;
using BriveVik.Projection;
using BriveVik.Common.CommandSupport;
using Helper = BriveVik.Maps.Providers.SHP.Physical.Internal.Helper;
using BriveVik.Maps.Providers.SHP.Physical.Browsing;

namespace BriveVik.Maps.Providers.SHP.Physical
{
    using Layer = BriveVik.OGRWrapper.Layer;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

    [DebuggerDisplay("ConnectionString = {ConnectionString}, Type = {GetType()}")]
    public abstract class OgrBasePhysicalMap : IPhysicalMap, IDisposable, IComparable, ICommandSupport, IHasBrowseResult,
        IExternalResourceDependent, IEmbeddablePhysicalMap, IServiceProviderSite, IOgrBasePhysicalMapProvider,
        IReleaseThreadLocalResources, IPhysicalMapLayerDefaults
    {
        /// <summary>
        /// Runs Initializer.Initialize once, before the first instance of this type or any subclass
        /// is created or a static member is used, so that setup precedes every Open.
        /// </summary>
        static OgrBasePhysicalMap()
        {
            Initializer.Initialize();
        }

        /// <summary>
        /// Layers gathered by Open across all opened files, or the single layer given to the
        /// constructor; entries may also be held by LayerPool and used by other maps.
        /// </summary>
        internal List<Layer> m_shpFiles = new();

        /// <summary>
        /// Main file taken from DSN, or the directory taken from Dir; used in error messages,
        /// ToString and CompareTo.
        /// </summary>
        private string m_filename;
        /// <summary>
        /// Taken from the info mode at the end of Open; only when it is true does Dispose dispose
        /// the layers and their datasets.
        /// </summary>
        private bool m_bOwnsShapefiles;
        private string m_connectionString;
        /// <summary>
        /// Static, so the lock in GetMetaInfos serialises metadata requests across all instances of
        /// all subclasses that opt in.
        /// </summary>
        private static object s_syncObj = new object();

        /// <summary>
        /// Single-entry cache that holds the metadata of the last file name requested; a request
        /// for another name replaces it.
        /// </summary>
        private List<LayerMetaInfos> _cachedMetaInfos;
        private string _cachedMetaInfosFilename;

        public OgrBasePhysicalMap()
        {
        }

        /// <summary>
        /// Wraps a layer that is already open; m_connectionString is not set and m_bOwnsShapefiles
        /// stays false, so Dispose leaves the layer alone.
        /// </summary>
        public OgrBasePhysicalMap(Layer shpFile)
            : this()
        {
            m_shpFiles.Add(shpFile);
            m_filename = shpFile.Dataset.Filename;
        }

        /// <summary>
        /// Shared by all instances: directories that FindFile searches before SearchPath.Current,
        /// and ResolveFilename puts a directory picked in the find dialog at the front.
        /// </summary>
        protected static List<string> m_SearchPaths = new();
        /// <summary>
        /// Built lazily by InitProj and read through ProjectionObject.
        /// </summary>
        protected Projection.Projection m_proj;

        public IServiceProvider ServiceProvider { get; set; }

        public IGeoDataFormat GeoDataFormat => GetGeoDataFormat();

        protected abstract OgrGeoDataFormat GetGeoDataFormat();

        private static List<string> GetLicenseKeys()
        {
            return Common.LicenseManager.Licenses.Current.GetKeys("shp");
        }

        /// <summary>
        /// True only when the key list returned for the "shp" scope contains one fixed key; the
        /// list is fetched anew on every read.
        /// </summary>
        public static bool IsLicensed
        {
            get
            {
                List<string> lst = GetLicenseKeys();
                return lst.Contains("ÓôËÀÞ±¨º±»ª±¸");
            }
        }

        public virtual string Description
        {
            get
            {
                if (this.IsFileBased())
                {
                    // For file-based formats, returns the original name of a file copy known to
                    // FileCopyManager, or Filename itself when there is none.
                    string originalFilename = FileCopyManager.GetOriginalFilename(Filename) ?? Filename;
                    return originalFilename;
                }

                // 26103201: Eigentlich sollten nicht-dateibasierte Provider die
                // Description überschreiben.
                TraceHelper.Assert(false, "Nicht-dateibasierte Provider sollten die Description überschreiben!", false);
                // Fallback used by formats that do not override Description: the format name.
                return GeoDataFormat.Name;
            }
        }

        /// <summary>
        /// ContentID reads through this method, so subclasses can replace the format's default ID.
        /// </summary>
        protected virtual uint InternalGetContentId()
        {
            return GetGeoDataFormat().DefaultContentID;
        }

        /// <summary>
        /// Default browsing hooks, all meant to be overridden: no icon, a feature count of -1 for
        /// unknown, every logical layer included and every file allowed.
        /// </summary>
        public virtual BrowseResultImageTypes GetIconKey(string path, string layerName)
        {
            return BrowseResultImageTypes.None;
        }

        public virtual int GetFeatureCount(string path, string layerName)
        {
            return -1;
        }

        public virtual bool ShouldIncludeLayer(ILogicalLayer ll)
        {
            return true;
        }

        protected virtual bool AllowFile(string filename)
        {
            return true;
        }

        /// <summary>
        /// Public entry to the protected AllowFile filter, for use by browsers.
        /// </summary>
        public bool AllowBrowseFile(string filename)
        {
            return AllowFile(filename);
        }

        /// <summary>
        /// Adds the targets of .lnk shortcuts in path whose extension appears in the format's
        /// browse filters, compared case-insensitively; if the filters held "*.shp", a shortcut to
        /// roads.SHP would be added. Shortcuts whose target resolves to null or empty are skipped.
        /// </summary>
        private void AddShortcuts(string path, List<string> filenames)
        {
            var dataFormat = this.GetGeoDataFormat();

            foreach (var lnk in Directory.GetFiles(path, "*.lnk"))
            {
                var filename = FileShortcut.Resolve(lnk);
                if (!string.IsNullOrEmpty(filename))
                {
                    // Builds "*" plus the extension so it can be compared with filter entries of
                    // the form "*.ext".
                    string ext = "*" + Path.GetExtension(filename);
                    if (dataFormat.GetBrowseFilesFilter().Contains(ext, StringComparer.OrdinalIgnoreCase))
                    {
                        filenames.Add(filename);
                    }
                }
            }
        }

        /// <summary>
        /// The string passed to the last successful Open; it is stored only after at least one
        /// layer was found.
        /// </summary>
        public string ConnectionString
        {
            get { return m_connectionString; }
        }

        public IEnumerable<Layer> Shapefiles
        {
            get { return m_shpFiles; }
        }

        /// <summary>
        /// When a subclass returns true, GetMetaInfos takes the shared static lock around the
        /// metadata request.
        /// </summary>
        protected virtual bool ShouldSynchronizeMetaInfoRequest()
        {
            return false;
        }

        /// <summary>
        /// Passed as GDALEncryptionKey when opening and to Dataset.GetMetaInfos; null by default.
        /// </summary>
        protected virtual string GetEncryptionKey(string filename)
        {
            return null;
        }

        internal string GetEncryptionKeyByFilename(string filename)
        {
            return GetEncryptionKey(filename);
        }

        /// <summary>
        /// Both paths call InternalGetMetaInfos; only the locked path also guards the instance's
        /// cache fields against concurrent callers.
        /// </summary>
        protected List<LayerMetaInfos> GetMetaInfos(string filename)
        {
            List<LayerMetaInfos> metaInfos;

            if (ShouldSynchronizeMetaInfoRequest() == true)
            {
                lock (s_syncObj)
                {
                    metaInfos = InternalGetMetaInfos(filename);
                }
            }
            else
            {
                return InternalGetMetaInfos(filename);
            }

            return metaInfos;
        }

        /// <summary>
        /// Returns the cached list when filename equals the last name asked for, so a null filename
        /// on a fresh instance returns null without a query. Otherwise it queries with the format's
        /// driver and stores both list and name. Every caller receives the same list instance.
        /// </summary>
        protected List<LayerMetaInfos> InternalGetMetaInfos(string filename)
        {
            if (_cachedMetaInfosFilename == filename)
            {
                return _cachedMetaInfos;
            }

            string ogrDriverName = GetGeoDataFormat().OgrDriverName;
            _cachedMetaInfos = Dataset.GetMetaInfos(filename, ogrDriverName, GetEncryptionKey(filename));
            _cachedMetaInfosFilename = filename;

            return _cachedMetaInfos;
        }

        /// <summary>
        /// Yields layer names lazily and skips layers without geometry; the metadata is fetched
        /// only when enumeration starts.
        /// </summary>
        protected virtual IEnumerable<string> GetLayerNames(string filename)
        {
            foreach (LayerMetaInfos meta in GetMetaInfos(filename))
            {
                if (IsSupportedFeatureType(meta.Layertype) == false)
                {
                    continue;
                }

                yield return meta.Layername;
            }
        }

        public IEnumerable<string> GetLayerNamesForBrowsing(string filename)
        {
            return GetLayerNames(filename);
        }

        /// <summary>
        /// The DSN is resolved and written back into ht only when both CheckFilename and DSN are
        /// present; the value of CheckFilename is not read. Resolution throws FileNotFoundException
        /// when the file cannot be found and the find dialog does not supply one.
        /// </summary>
        private void CheckFilename(ArgumentDictionary ht)
        {
            string checkFilename;

            if (!ArgumentParser.TryGetFirstValue(ht, "CheckFilename", out checkFilename, false)
                || !ArgumentParser.TryGetFirstValue(ht, "DSN", out string dsn, false))
            {
                return;
            }

            dsn = ResolveFilename(dsn, ServiceProvider?.GetService<IWindow>());
            ArgumentParser.Set(ht, "DSN", dsn);
        }

        protected virtual FeatureHandling GetFeatureHandling()
        {
            return FeatureHandling.Default;
        }

        /// <summary>
        /// Converts to the WKT string the OGR wrapper takes; null stays null.
        /// </summary>
        private static string ToOgrWrapperSR(BriveVik.Projection.SpatialReference spatialReference)
        {
            return spatialReference != null
                ? spatialReference.WktString
                : null;
        }

        /// <param name="infoMode">Wenn infoMode==true wird die Datei nicht geöffnet/erzeugt, sondern es werden infos 
        /// über die Datei geholt (Anzahl der Objekte).(str303629).</param>
        protected virtual OpenArgs CreateShapeFileOpenArgs(ArgumentDictionary ht, string filename, BriveVik.Projection.SpatialReference spatialReference, bool infoMode)
        {
            // Every open forces the format's driver and carries the requested reference as WKT,
            // the encryption key and an empty list of path options for overrides to fill; info
            // mode only asks the driver for metadata.
            string drivername = GetGeoDataFormat().OgrDriverName;
            var openArgs = new OpenArgs(filename);
            openArgs.ForceDrivername = drivername;
            openArgs.SpatialReference = ToOgrWrapperSR(spatialReference);
            openArgs.GDALEncryptionKey = GetEncryptionKey(filename);
            openArgs.PathSpecificOptions = new List<PathSpecificOption>();
            openArgs.FeatureHandling = GetFeatureHandling();

            if (infoMode)
            {
                openArgs.OpenOptions = "METADATA_ONLY=true";
            }

            return openArgs;
        }

        /// <summary>
        /// Returning null makes Open fall back to Dir; otherwise CheckFilename may replace the DSN
        /// with a resolved path before it is read again.
        /// </summary>
        protected virtual string GetFilenameFromConnectionString(ArgumentDictionary ht)
        {
            if (!ArgumentParser.TryGetFirstValue(ht, "DSN", out string dsn, false))
            {
                return null;
            }
            CheckFilename(ht);
            return ArgumentParser.GetFirstValue(ht, "DSN", false);
        }

        /// <summary>
        /// Gathers layers into m_shpFiles and stores the connection string only once at least one
        /// layer was found. A failure throws and leaves m_connectionString unchanged, but layers
        /// added before the exception remain in m_shpFiles.
        /// </summary>
        public void Open(string connection, CancellationToken cancellationToken = default)
        {
            ArgumentDictionary ht = ConnectionStringParser.Parse(connection);

            OgrGeoDataFormat dataFormat = GetGeoDataFormat();

            SpatialReference spatialReference = null;
            // The requested target reference is also part of both pool keys, so the same file
            // opened with two references yields two pooled datasets.
            if (ArgumentParser.TryGetFirstValue(ht, "ProjectionSettings", out string priVModel, false))
            {
                spatialReference = SpatialReference.FromSemicolonSeparatedString(priVModel);
            }

            // Es kann einen Layeranteil im DSN geben (in der Datei). Der bezeichnet dann
            // die ausgewählte Ebene.
            string selectedLayerName = null;
            if (ArgumentParser.TryGetFirstValue(ht, "Layer", out string selectedLayerNameFromConnectionString, false))
            {
                selectedLayerName = selectedLayerNameFromConnectionString;
            }

            // Adds the format name as Provider so that code later reading ht, including overrides
            // of CreateShapeFileOpenArgs, sees one.
            if (!ArgumentParser.TryGetFirstValue(ht, "Provider", out string unused, false))
            {
                TraceHelper.Assert(false, "Ein ConnectionString sollte einen Provider beinhalten. Provider wird auf die aktuell verwendete PhysicalMap gesetzt.", false);
                ArgumentParser.Set(ht, "Provider", dataFormat.Name);
            }

            ArgumentParser.TryGetFirstValue(ht, "Mode", out string openMode, false);
            // str303629: Performanceverbesserung beim Holen von Filterwerten (Dateien
            // werden nicht geöffnet, sondern es wird nur Anzahl der Objekte geholt).
            bool infoMode = (openMode == "Info");

            // Writes global settings into the wrapper's static configuration on each Open, so they
            // apply to every dataset opened afterwards.
            OGRWrapper.Configuration.ThrowExceptionForInvalidQix = Settings.Default.ThrowExceptionForInvalidQix;

            OGRWrapper.Configuration.CheckProjectionSettings = Registry.Default.ReadValue("Settings", "ShpCheckProjectionSettings", true);

            List<string> filenames = new List<string>();

            m_filename = GetFilenameFromConnectionString(ht);

            if (m_filename != null)
            {
                // Only file-based formats with a service provider try to resolve a missing file,
                // possibly through the find dialog; otherwise the name goes to the driver as
                // given.
                if (this.IsFileBased() && ServiceProvider != null && File.Exists(m_filename) == false)
                {
                    m_filename = ResolveFilename(m_filename, ServiceProvider.GetService<IWindow>());
                }

                filenames.Add(m_filename);
            }
            else
            {
                // Lists every file in the top directory that matches any browse filter; m_filename
                // then holds the directory, which is what error messages show.
                if (ArgumentParser.TryGetFirstValue(ht, "Dir", out string dir, false))
                {
                    m_filename = dir;
                    filenames.AddRange(dataFormat.GetBrowseFilesFilter().SelectMany(_ext => Directory.GetFiles(m_filename, _ext)).ToList());

                    if (filenames.Count == 0)
                    {
                        throw new GenericMapException(Resources.ErrNoShpFiles);
                    }
                }
                else
                {
                    throw new System.ArgumentException(Resources.ErrInvalidConnectionString, "connection");
                }
            }

            foreach (var filename in filenames)
            {
                if (string.IsNullOrEmpty(filename))
                {
                    continue;
                }

                // Info mode bypasses the pool both ways: it never takes a pooled dataset and never
                // adds its own.
                Dataset ogrDataset = infoMode ? null : DatasetPool.Instance.GetMap(filename, spatialReference);

                bool addToDatasetPool = false;
                SpatialReference physicalSpatialReference = null;

                if (ogrDataset == null)
                {
                    ogrDataset = new Dataset();
                    OpenArgs openArgs = CreateShapeFileOpenArgs(ht, filename, spatialReference, infoMode);
                    ogrDataset.Open(openArgs);
                    addToDatasetPool = !infoMode; // Dataset wird nicht geöffnet wenn infoMode == true
                }
                else
                {
                    // A pooled dataset is probably still used by another map. Info mode never
                    // gets here, because it bypasses the dataset pool. Its layers then come from
                    // the layer pool as well, and
                    // m_bOwnsShapefiles ends up false so that Dispose leaves the shared objects
                    // alone.
                    infoMode = false;
                    // Wenn die Datei aus dem Pool geholt wird, wird sie vermutlich von einem
                    // anderen OgrBasePhysicalMap noch benutzt. Wir dürfen die Datei also nicht entsorgen.
                }

                // A dataset that failed to open, or a pooled one that is no longer open, stops
                // Open with m_filename in the message.
                if (ogrDataset?.IsOpen != true)
                {
                    throw new GenericMapException(string.Format(Resources.ErrOpenShp, m_filename));
                }

                IEnumerable<string> layerNames = ogrDataset.LayerNames;

                // Formats without MultipleLayers are expected to expose at most one layer; the
                // assert only reports a violation, and all layers are still processed.
                bool supportsMultipleLayers = GeoDataFormat.GetCapabilities().HasFlag(GeoFormatCapabilities.MultipleLayers);

                if (supportsMultipleLayers == false)
                {
                    TraceHelper.Assert(layerNames.Count() <= 1, "Es sollte nur eine Ebene vorhanden sein.", false);
                }

                foreach (string layerName in layerNames)
                {
                    if (layerName == null)
                    {
                        continue;
                    }

                    // With a Layer parameter only the matching layer is kept; a layer with an
                    // empty name matches when the file name without extension equals it, so
                    // Layer=roads selects the unnamed layer of roads.shp.
                    if (selectedLayerName != null && layerName != selectedLayerName)
                    {
                        bool match
                            // Der Sonderfall: Bei der Datei gibt's keinen aussagekräftigen Layernamen, dann ist der Dateiname der Layername.
                            = layerName == selectedLayerName
                                || string.IsNullOrEmpty(layerName) && GetFallbackPhysicalLayerName(ogrDataset) == selectedLayerName;

                        if (match == false)
                        {
                            continue;
                        }
                    }

                    // Pool key combining file and layer name; together with the requested
                    // reference it identifies a shared layer.
                    string combinedPseudoFilename = LayerPool.GetCombinedPseudoFileName(filename, layerName);

                    Layer ogrLayer = infoMode ? null : LayerPool.Instance.GetMap(combinedPseudoFilename, spatialReference);

                    if (ogrLayer == null)
                    {
                        ogrLayer = ogrDataset.CreateLayer(layerName, ToOgrWrapperSR(spatialReference));

                        // Only open layers outside info mode are checked against the requested
                        // reference and pooled; layers opened in info mode belong to this map
                        // alone.
                        if (ogrLayer != null && ogrLayer.IsOpen && infoMode == false)
                        {
                            ThrowIfInsertedWithWrongSpatialReference(ogrLayer, spatialReference);

                            LayerPool.Instance.AddMap(ogrLayer, combinedPseudoFilename, spatialReference);
                        }
                    }

                    if (ogrLayer != null && ogrLayer.IsOpen)
                    {
                        TraceHelper.Assert(selectedLayerName == null || ogrLayer.Layername == selectedLayerName || GetPhysicalLayerName(ogrLayer) == selectedLayerName, "Es sollte nur eine Ebene vorhanden sein.", false);
                        m_shpFiles.Add(ogrLayer);

                        // The first open layer's physical reference is kept for the dataset; later
                        // layers are only asserted to match it.
                        if (physicalSpatialReference == null)
                        {
                            physicalSpatialReference = (SpatialReference)ogrLayer.PhysicalProjectionSettings;
                        }
                        else
                        {
                            TraceHelper.Assert(ProjectionComparer.Instance.Equals(physicalSpatialReference, (BriveVik.Projection.SpatialReference)ogrLayer.PhysicalProjectionSettings), "Die Ebenen haben unterschiedliche Projektionen. Schlecht, weil dem Dataset dann kein Koordinatensystem zugeordnet werden kann.", false);
                        }
                    }
                }

                // Newly opened datasets are pooled together with the first layer's physical
                // reference as WKT, or null when no layer was added from that file.
                if (addToDatasetPool)
                {
                    ogrDataset.SetAssociatedProperty(
                        "PhysicalSpatialReference",
                        physicalSpatialReference?.WktString);

                    TraceHelper.Assert(infoMode == false, false);
                    DatasetPool.Instance.AddMap(ogrDataset, filename, spatialReference);
                }
            }

            // m_shpFiles collects layers across all files, and is checked once all files were
            // processed.
            if (selectedLayerName != null && !m_shpFiles.Any())
            {
                // Separate message for a requested layer that was not found in any of the files.
                throw new GenericMapException(string.Format(Resources.ErrLayerNotFound, m_filename, selectedLayerName));
            }

            // Also reached when a file yields only null names or layers that are not open.
            if (!m_shpFiles.Any())
            {
                throw new GenericMapException(string.Format(Resources.ErrOpenShp, m_filename));
            }

            m_connectionString = connection;
            // The else branch above is entered only when info mode is already off, so this is true
            // exactly for Mode=Info, the one case where datasets and layers bypassed both pools.
            m_bOwnsShapefiles = infoMode;
        }

        /// <summary>
        /// Checks only when a reference was requested. The layer must then carry a reference, and
        /// its expanded projection parameters must equal the requested ones; otherwise
        /// InvalidOperationException is thrown. Comparing expanded forms lets two references that
        /// are written differently pass when they expand to the same parameters.
        /// </summary>
        private void ThrowIfInsertedWithWrongSpatialReference(
            Layer ogrLayer,
            SpatialReference spatialReference)
        {
            if (spatialReference == null)
            {
                return;
            }

            Hashtable projectionSettingsHashtable = ogrLayer.ProjectionSettings;

            if (SpatialReference.IsNullOrEmpty((SpatialReference)projectionSettingsHashtable))
            {
                throw new InvalidOperationException(
                    "26050601: Trotz angefordertem Koordinatensystem hat der OgrLayer kein Koordinatensystem gesetzt.");
            }

            SpatialReference layerSpatialRef = (SpatialReference)projectionSettingsHashtable;

            ProjectionComparer.Instance.Equals(layerSpatialRef, spatialReference);

            if (layerSpatialRef.GetExpanded().ProjectionParameter != spatialReference.GetExpanded().ProjectionParameter)
            {
                throw new InvalidOperationException("26050602: Trotz angefordertem Koordinatensystem " +
                    "verwendet der OgrLayer ein anderes Koordinatensystem.");
            }
        }

        public static List<string> SearchPaths
        {
            get { return m_SearchPaths; }
        }

        /// <summary>
        /// Lookup order is the name as given, then its bare file name in each directory of
        /// m_SearchPaths, then in SearchPath.Current, and the first hit wins. For example,
        /// C:\old\a.shp becomes D:\maps\a.shp when D:\maps is listed and holds that file. When
        /// nothing exists the original name is returned, so callers must check existence
        /// themselves.
        /// </summary>
        protected string FindFile(string filename)
        {
            if (FileHelper.Exists(filename))
            {
                return filename;
            }

            string shortFilename = Path.GetFileName(filename);

            foreach (string path in m_SearchPaths)
            {
                if (FileHelper.Exists(Path.Combine(path, shortFilename)))
                {
                    return Path.Combine(path, shortFilename);
                }
            }

            foreach (string path in SearchPath.Current)
            {
                if (FileHelper.Exists(Path.Combine(path, shortFilename)))
                {
                    return Path.Combine(path, shortFilename);
                }
            }

            return filename;
        }

        /// <summary>
        /// Returns false without any UI when no window is given. The dialog is seeded with the old
        /// name, the format's extension and filter and a help keyword, and on success filename is
        /// replaced through the ref parameter.
        /// </summary>
        protected bool ShowFileOpenDialog(IWindow wnd, ref string filename)
        {
            if (wnd == null)
            {
                return false;
            }

            var gx = GetGeoDataFormat();

            FindFileInfo info = new FindFileInfo();

            info.OldFilename = filename;
            info.DefaultExtension = gx.DefaultFileExtension;
            info.FileTypeDescription = Resources.Kartengrundlage;
            info.Filter = gx.WindowsFileFilter;
            info.Owner = wnd;
            info.Sender = wnd;
            info.SameFileOnly = true;
            info.Title = Path.GetFileName(filename);
            info.HelpKeyword = "KartengrundlageNichtGefunden";

            bool bFileFound = FileSearch.ShowFindFile(info);

            if (bFileFound)
            {
                filename = info.NewFilename;
            }

            return bFileFound;
        }

        public string ResolveFilename(string filename)
        {
            // A .lnk name is replaced by its target before the search, so a shortcut to a moved
            // file is still searched by the target's name.
            filename = FileShortcut.Resolve(filename);
            return FindFile(filename);
        }

        /// <summary>
        /// Adds the interactive step to ResolveFilename: a name that still does not exist leads to
        /// the find dialog, and FileNotFoundException is thrown when there is no window or no file
        /// is picked.
        /// </summary>
        public string ResolveFilename(string filename, IWindow wnd)
        {
            filename = ResolveFilename(filename);

            if (FileHelper.Exists(filename) == false)
            {
                string errorMessage =
                    $"Die Kartengrundlage '{Path.GetFileName(filename)}' konnte nicht gefunden werden";

                if (ShowFileOpenDialog(wnd, ref filename) == false)
                {
                    throw new FileNotFoundException(errorMessage, filename);
                }
                else
                {
                    // 3WCEFM: Der hier verwendete Dateiname hat Vorrang bei der nächsten Kartenaktualisierung.
                    if (!m_SearchPaths.Contains(Path.GetDirectoryName(filename)))
                    {
                        // Inserted first so FindFile checks this directory before older search
                        // paths; the list is static, so later opens by any map use it too.
                        m_SearchPaths.Insert(0, Path.GetDirectoryName(filename));
                    }
                }
            }
            return filename;
        }

        /// <summary>
        /// Release all children SHP-files by disposing each one of it.
        /// </summary>
        public void Dispose()
        {
            // Only maps opened in info mode dispose layers and datasets, because all others may
            // share them through the pools. The dataset list is taken first, so no Dataset is read
            // from a layer that was already disposed.
            if (m_bOwnsShapefiles)
            {
                var datasets = m_shpFiles.Select(_sf => _sf.Dataset).ToList();

                foreach (var shpFile in m_shpFiles)
                {
                    shpFile?.Dispose();
                }

                foreach (var ds in datasets)
                {
                    ds.Dispose();
                }
            }

            // Cleared in every case, so IsOpen, BoundsAvailable and PhysicalLayers see an empty
            // map after Dispose.
            m_shpFiles.Clear();

            ServiceProvider = null;
        }

        /// <summary>
        /// Layers without geometry are excluded both from GetLayerNames and from PhysicalLayers.
        /// </summary>
        private static bool IsSupportedFeatureType(FeatureType featureType)
        {
            if (featureType == FeatureType.NoGeometry)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An unnamed layer of C:\maps\roads.shp is named roads through the fallback.
        /// </summary>
        internal static string GetPhysicalLayerName(Layer shpFile)
        {
            if (string.IsNullOrEmpty(shpFile.Layername) == false)
            {
                return shpFile.Layername;
            }

            // 3WW6MU: Bei layerlosen Formaten (3WTJ27) setze Layername auf den Dateinamen.			
            return GetFallbackPhysicalLayerName(shpFile.Dataset);
        }

        internal static string GetFallbackPhysicalLayerName(Dataset ogrDataset)
        {
            return Path.GetFileNameWithoutExtension(ogrDataset.Filename);
        }

        /// <summary>
        /// Factory hook for subclasses; the base builds an OgrPhysicalLayer bound to this instance.
        /// </summary>
        protected virtual OgrPhysicalLayer OnCreatePhysicalLayer(
            OgrBasePhysicalMap physicalMap,
            string connectionString,
            Layer shpFile)
        {
            return new OgrPhysicalLayer(this, connectionString, shpFile);
        }

        internal OgrPhysicalLayer CreatePhysicalLayer(OgrBasePhysicalMap physicalMap, string connectionString,
            Layer shpFile)
        {
            return OnCreatePhysicalLayer(this, connectionString, shpFile);
        }

        /// <summary>
        /// Builds new OgrPhysicalLayer objects on each read by parsing the stored connection string
        /// once. For each open supported layer it drops Dir, sets the layer's own file as DSN and,
        /// for multi-layer formats, adds the layer name. The same dictionary is reused, so each
        /// iteration overwrites the values of the previous one. Needs a successful Open, since
        /// m_connectionString is set only there.
        /// </summary>
        public IEnumerable<IPhysicalLayer> PhysicalLayers
        {
            get
            {
                List<IPhysicalLayer> pll = new List<IPhysicalLayer>();

                ArgumentDictionary ht = ConnectionStringParser.Parse(m_connectionString);

                bool isAutonomousFileFormat = GeoDataFormat.GetCapabilities().HasFlag(GeoFormatCapabilities.MultipleLayers);

                foreach (Layer shpFile in m_shpFiles)
                {
                    if (shpFile != null && shpFile.IsOpen && IsSupportedFeatureType(shpFile.FeatureType))
                    {
                        ht.Remove("Dir");
                        ArgumentParser.Set(ht, "DSN", shpFile.Dataset.Filename);

                        if (isAutonomousFileFormat)
                        {
                            // Bei Formaten mit mehreren Ebenen pro Datei muss der
                            // PhysicalLayer über den Layer-Parameter weiter unterteilt werden.
                            ArgumentParser.Set(ht, "Layer", GetPhysicalLayerName(shpFile));
                        }

                        OgrPhysicalLayer physicalLayer = CreatePhysicalLayer(this,
                            (string)ConnectionStringParser.ToString(ht),
                            shpFile);
                        // The layer name is set after construction so it matches the fallback
                        // naming also used in the Layer parameter.
                        physicalLayer.Layername = GetPhysicalLayerName(shpFile);
                        pll.Add(physicalLayer);
                    }
                }

                return pll;
            }
        }

        /// <summary>
        /// First open layer, or null; it serves as the test for IsOpen, BoundsAvailable and Bounds.
        /// </summary>
        Layer SomeFile
        {
            get
            {
                if (m_shpFiles == null)
                {
                    return null;
                }

                foreach (Layer shpFile in m_shpFiles)
                {
                    if (shpFile.IsOpen)
                    {
                        return shpFile;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Reference of the first open layer whose projection settings are not null; null when
        /// there is none.
        /// </summary>
        public SpatialReference ProjectionSettings
        {
            get
            {
                if (m_shpFiles == null)
                {
                    return null;
                }

                Hashtable dataCoordSys = (from _sf in (from _sf in m_shpFiles where _sf.IsOpen select _sf)
                                          select _sf.ProjectionSettings).Where(_ps => _ps != null).FirstOrDefault();

                return (SpatialReference)dataCoordSys;
            }
        }

        public bool BoundsAvailable
        {
            get
            {
                return SomeFile != null;
            }
        }

        /// <summary>
        /// Union of the extents of all open layers except text layers, grown from
        /// RectangleF.EmptyGstv through Insert; when every open layer is a text layer the start
        /// value is returned.
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                if (SomeFile == null)
                {
                    return RectangleF.Empty;
                }

                RectangleF rect = RectangleF.EmptyGstv;

                foreach (Layer shpFile in m_shpFiles)
                {
                    if (shpFile.IsOpen && shpFile.FeatureType != FeatureType.Text)
                    {
                        rect.Insert(shpFile.GetExtents());
                    }
                }

                return rect;
            }
        }

        public override string ToString()
        {
            return m_filename;
        }

        /// <summary>
        /// Only maps of exactly the same type qualify. With one layer on each side that pair is
        /// compared; otherwise every layer must match every layer of the other map, so 2 and 3
        /// layers need all 6 pairs to have equal, non-null references. Two maps without layers skip
        /// the loops and count as compatible.
        /// </summary>
        public bool IsCompatibleTo(IPhysicalMap other)
        {
            OgrBasePhysicalMap b = other as OgrBasePhysicalMap;

            if (b == null || other == null || GetType() != other.GetType())
            {
                return false;
            }

            if (m_shpFiles == null || b.m_shpFiles == null)
            {
                throw new Exception("Karten müssen geöffnet sein, um auf Gleichheit getestet werden zu können.");
            }

            bool bProjOk = false;

            if (m_shpFiles.Count != 1 || b.m_shpFiles.Count != 1)
            {
                foreach (Layer m_shpFile in m_shpFiles)
                {
                    foreach (Layer bm_shpFile in b.m_shpFiles)
                    {
                        if (!IsProjectionCompatible(m_shpFile, bm_shpFile))
                        {
                            return false;
                        }
                    }
                }

                bProjOk = true;
            }
            else
            {
                bProjOk = IsProjectionCompatible(m_shpFiles.FirstOrDefault(), b.m_shpFiles.FirstOrDefault());
            }

            return bProjOk;
        }

        /// <summary>
        /// False when either layer or its reference is missing, so two layers without a reference
        /// are never compatible with each other.
        /// </summary>
        private static bool IsProjectionCompatible(Layer sf1, Layer sf2)
        {
            if (sf1 == null || sf2 == null)
            {
                return false;
            }

            if (sf1.ProjectionSettings == null || sf2.ProjectionSettings == null)
            {
                return false;
            }

            return ProjectionComparer.Instance.Equals(
                (BriveVik.Projection.SpatialReference)
                sf1.ProjectionSettings,
                (BriveVik.Projection.SpatialReference)
                sf2.ProjectionSettings);
        }

        /// <summary>
        /// Hook chain run when a logical layer is created: CallLogicalLayerCreated calls
        /// OnLogicalLayerCreated, which calls this to set up the default style generator; an
        /// override of either that does not call base skips that setup.
        /// </summary>
        protected virtual void OnInitSldStyle(ShpLogicalLayer logicalLayer)
        {
            logicalLayer.InitializeDefaultStyleGenerator();
        }

        protected virtual void OnLogicalLayerCreated(ShpLogicalLayer logicalLayer)
        {
            OnInitSldStyle(logicalLayer);
        }

        internal void CallLogicalLayerCreated(ShpLogicalLayer logicalLayer)
        {
            OnLogicalLayerCreated(logicalLayer);
        }

        /// <summary>
        /// Null or objects of another type make this instance sort after them. Instances of the
        /// same type are ordered by m_filename with culture-sensitive comparison, which needs a
        /// non-null m_filename, as set by Open or the layer constructor.
        /// </summary>
        public int CompareTo(object obj)
        {
            OgrBasePhysicalMap other = obj as OgrBasePhysicalMap;

            // 3VM2DH: Same class check.
            if (other == null || other.GetType() != GetType())
            {
                return 1;
            }


            return m_filename.CompareTo(other.m_filename);
        }

        public string Filename
        {
            get { return m_filename; }
        }

        public uint ContentID
        {
            get { return InternalGetContentId(); }
        }

        public bool IsOpen
        {
            get
            {
                return SomeFile != null;
            }
        }

        /// <summary>
        /// The base returns a new empty collection on each read.
        /// </summary>
        public virtual CommandCollection Commands
        {
            get
            {
                CommandCollection coll = new CommandCollection();
                return coll;
            }
        }

        /// <summary>
        /// The format's browser is disposed when the method returns and must be an OgrBaseBrowser
        /// for the cast to succeed. The result is returned even when it is not Success; the assert
        /// only reports that.
        /// </summary>
        public BrowseResult GetBrowseResult()
        {
            using IPhysicalMapBrowser mapBrowser = GetGeoDataFormat().CreateMapBrowser(new MapBrowserCreationArgs(ServiceProvider));

            OgrBaseBrowser browser = (OgrBaseBrowser)(object)mapBrowser;
            BrowseResult browserResult = browser.GetBrowseResult(this, Filename, ConnectionString);

            TraceHelper.Assert(browserResult.type == BrowseResultType.Success, false);
            return browserResult;
        }

        /// <summary>
        /// Looks up a projection from the layers' reference to that same reference in the shared
        /// cache; m_proj stays null while no layer is open.
        /// </summary>
        private void InitProj()
        {
            if (m_shpFiles.Count == 0 || SomeFile == null)
            {
                m_proj = null;
                return;
            }

            m_proj = ProjectionCache.Instance.Get(ProjectionSettings, ProjectionSettings);
        }

        /// <summary>
        /// InitProj is retried on every read while m_proj is null, so a read before Open does not
        /// keep a null result once layers exist.
        /// </summary>
        internal Projection.Projection ProjectionObject
        {
            get
            {
                if (m_proj == null)
                {
                    InitProj();
                }

                if (m_proj == null)
                {
                    return null;
                }

                return m_proj;
            }
        }

        /// <summary>
        /// Returns shp itself when its reference is already equivalent to the target. Otherwise it
        /// returns the pooled layer for the same file, layer and target reference, or creates one
        /// from the same dataset and adds it to the pool, so later calls reuse it.
        /// </summary>
        internal static Layer ProjectTo(Layer shp, FileLayerModes fileLayerMode,
            BriveVik.Projection.SpatialReference spatialReference,
            string encryptionKey)
        {
            SpatialReference sourceSpatialReference = (SpatialReference)shp?.ProjectionSettings;

            if (sourceSpatialReference != null && sourceSpatialReference.IsEquivalentTo(spatialReference))
            {
                // Der Layer ist im gewünschten Koordinatensystem gelegen.
                return shp;
            }

            string combinedPseudoFilename = LayerPool.GetCombinedPseudoFileName(shp.Dataset.Filename, shp.Layername);
            Layer layer = LayerPool.Instance.GetMap(combinedPseudoFilename, spatialReference);

            if (layer != null)
            {
                return layer;
            }

            layer = shp.Dataset.CreateLayer(shp.Layername, ToOgrWrapperSR(spatialReference));
            LayerPool.Instance.AddMap(layer, combinedPseudoFilename, spatialReference);

            return layer;
        }

        /// <summary>
        /// Yields the main file first and then the subclass's support files; a base name without
        /// extension yields only itself, and an empty argument falls back to Filename.
        /// </summary>
        public IEnumerable<string> GetEmbeddableFileNames(string baseFileName)
        {
            if (string.IsNullOrEmpty(baseFileName))
            {
                baseFileName = Filename;
            }

            if (baseFileName == null)
            {
                yield break;
            }

            yield return baseFileName;

            string ext = Path.GetExtension(baseFileName);
            if (string.IsNullOrEmpty(ext))
            {
                yield break;
            }

            foreach (string supportFile in InternalGetSupportFiles(baseFileName))
            {
                yield return supportFile;
            }
        }

        public bool IsEmbeddable(IServiceProvider serviceProvider, string connectionString)
        {
            return InternalIsEmbeddable(serviceProvider, connectionString);
        }

        protected abstract bool InternalIsEmbeddable(IServiceProvider serviceProvider, string connectionString);

        /// <summary>
        /// Loading side of embedding. It extracts the main file under a keyword made from its
        /// extension without the dot, points DSN at the extracted copy and marks IsEmbedded=true,
        /// then extracts each support file under its own keyword. Support files are looked up from
        /// the DSN name before extraction, and their extracted paths are not added to the
        /// connection string.
        /// </summary>
        public virtual string ReadEmbedded(LTXmlReaderHelper LTReader, IServiceProvider serviceProvider,
            string connectionString)
        {
            if (this.IsFileBased() == false)
            {
                return connectionString;
            }

            // Hier wird die connectionstring geparst
            ArgumentDictionary cs = ConnectionStringParser.Parse(connectionString);

            // um die URI zu bekommen
            string projectFilename = ArgumentParser.GetFirstValue(cs, "DSN", false);

            if (string.IsNullOrEmpty(projectFilename))
            {
                return connectionString;
            }

            // Um das Schlüsselwort zu wählen
            string keyword = Path.GetExtension(projectFilename).TrimStart('.').ToInitialCaps();

            // Die eigentliche Datei wird jetzt an Ort und Stelle extrahiert.
            string absoluteEmbeddedFile = LTReader.ReadFile(keyword, null, false);

            // Returning the original string keeps the map pointing at the external file when
            // nothing was extracted.
            if (string.IsNullOrEmpty(absoluteEmbeddedFile))
            {
                return connectionString;
            }

            // An passender Stelle im connectionstring einsetzen.
            ArgumentParser.Set(cs, "DSN", absoluteEmbeddedFile);

            ArgumentParser.Set(cs, "IsEmbedded", "true");

            foreach (string supportFile in InternalGetSupportFiles(projectFilename))
            {
                // Um die Dateiendung zu bestimmen
                string extension = Path.GetExtension(supportFile);
                // Um das Schlüsselwort zu wählen
                keyword = extension.TrimStart('.').ToInitialCaps();
                LTReader.ReadFile(keyword, null, false);
            }

            return (string)ConnectionStringParser.ToString(cs);
        }

        /// <summary>
        /// Saving side of embedding; returns false for formats that are not file-based or when DSN
        /// is empty. A file already marked as embedded keeps its path, while any other gets a
        /// unique target name from the writer helper. Each existing support file is written under
        /// that target name with its own extension, so it stays paired with the main file after
        /// renaming, and missing support files are skipped.
        /// </summary>
        public virtual bool WriteEmbedded(LTXmlWriterHelper LTWriter, IServiceProvider serviceProvider,
            string embeddedConnectionString)
        {
            if (this.IsFileBased() == false)
            {
                return false;
            }

            // Hier wird die connectionstring geparst
            ArgumentDictionary xx = ConnectionStringParser.Parse(embeddedConnectionString);

            string absoluteSourceFile = ArgumentParser.GetFirstValue(xx, "DSN", false);

            if (string.IsNullOrEmpty(absoluteSourceFile))
            {
                return false;
            }

            bool isEmbedded = false;
            if (ArgumentParser.TryGetFirstValue(xx, "IsEmbedded", out string isEmbeddedParam, false))
            {
                // A value that does not parse as a boolean leaves isEmbedded false.
                bool.TryParse(isEmbeddedParam, out isEmbedded);
            }

            string absoluteEmbeddedFile = isEmbedded
                ? absoluteSourceFile
                : LTXmlWriterHelper.GetUniqueFilename(absoluteSourceFile);

            // Um das Schlüsselwort zu wählen
            string keyword = Path.GetExtension(absoluteSourceFile).TrimStart('.').ToInitialCaps();
            LTWriter.WriteFile(keyword, absoluteSourceFile, FolderType.Maps(), false, absoluteEmbeddedFile);

            foreach (string supportFile in InternalGetSupportFiles(absoluteSourceFile))
            {
                string extension = Path.GetExtension(supportFile);

                if (File.Exists(supportFile))
                {
                    var newExtension = Path.ChangeExtension(absoluteEmbeddedFile, extension);
                    LTWriter.WriteFile(extension.TrimStart('.').ToInitialCaps(), supportFile, FolderType.Maps(),
                        false, newExtension);
                }
            }

            return true;
        }

        protected abstract IEnumerable<string> InternalGetSupportFiles(string mainFilename);

        protected virtual string InternalGetLayerCaption(OgrPhysicalLayer layer)
        {
            string caption = Helper.GetDefaultLayerCaption(layer);
            return caption;
        }

        public string GetDefaultLayerCaption(OgrPhysicalLayer layer)
        {
            return InternalGetLayerCaption(layer);
        }

        OgrBasePhysicalMap IOgrBasePhysicalMapProvider.GetOgrBasePhysicalMap()
        {
            return this;
        }

        /// <summary>
        /// Reports the main file and its support files as file resources; the assert reports
        /// formats that are not file-based and still use this base behaviour.
        /// </summary>
        protected virtual IEnumerable<IExternalResource> InternalEnumerateExternalResources()
        {
            TraceHelper.Assert(this.IsFileBased(), "Bei dienstbasierten Geodatenquellen sollte diese Funktion überschrieben werden.", false);

            // The main file comes as the first entry from GetEmbeddableFileNames.
            foreach (string resourceName in GetEmbeddableFileNames(Filename))
            {
                yield return new Common.Interfaces.ExternalResources.ExternalFileResource(resourceName);
            }
        }

        IEnumerable<IExternalResource> IExternalResourceDependent.GetExternalResources()
        {
            return InternalEnumerateExternalResources();
        }

        void IReleaseThreadLocalResources.ReleaseThreadLocalResources()
        {
            // Only delegates to MemoryManagement; no state of this instance is touched.
            MemoryManagement.ClearThreadLocalMemory();
        }

        bool IPhysicalMapLayerDefaults.GetLayerDefaultVisibility(ILogicalLayer layer, bool singleLayer)
        {
            // Text layers with more elements than the HideTextLayerAtFeatureCount setting start
            // hidden; with a setting of 1000, a layer of 1001 labels is hidden and one of 1000 is
            // shown. singleLayer does not affect the result.
            if (layer is TextLayer &&
                layer.Elements.Count > Settings.Default.HideTextLayerAtFeatureCount)
            {
                return false;
            }

            return true;
        }
    }
}
