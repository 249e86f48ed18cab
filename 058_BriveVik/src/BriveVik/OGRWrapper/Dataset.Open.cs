/*
 * Opens vector data through GDALOpenEx and reads facts from the open dataset: layer names, driver
 * name, driver capabilities, SQL scalars and the list of vector drivers. A Dataset is built
 * closed, with its native state allocated in the constructor. It can be opened once, and only on
 * the thread that created it. The instance members then call CheckUnmanaged and work on the native
 * dataset from GetOGRDataset. GetMetaInfos chains these steps: it constructs and opens a dataset,
 * walks LayerNames, then creates each layer and reads its type and feature count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;

namespace BriveVik.OGRWrapper
{
    partial class Dataset
    {
        /// <summary>
        /// Legt einen noch geschlossenen Datensatz an; geöffnet wird er mit <see cref="Open"/>.
        /// </summary>
        public unsafe Dataset()
        {
            // The native state block is allocated with the size of CDatasetNativeState and owned
            // by a handle. Its pDataset stays null until Open succeeds, which is how Open
            // recognizes an already opened dataset.
            m_nativeState = new DatasetNativeStateHandle((IntPtr)NativeMethods.New((ulong)sizeof(CDatasetNativeState)));
            // A separate reentrancy counter for each thread, starting at 0.
            m_featureEnumerationReentrancyCnt = new ThreadLocal<int>();
            // Remembered so that Open can refuse to run on any other thread.
            m_nCreatedOnThread = Thread.CurrentThread.ManagedThreadId;
            m_featureHandling = FeatureHandling.Default;
        }

        /// <summary>
        /// Öffnet die Datei (oder Verbindung) aus <paramref name="args"/>. Mit der Open-Option
        /// METADATA_ONLY werden nur die Metadaten (Ebenen, Anzahl) gelesen.
        /// </summary>
        public unsafe void Open(OpenArgs args)
        {
            if (args == null)
                throw new ArgumentNullException("args");
            if (m_nCreatedOnThread != Thread.CurrentThread.ManagedThreadId)
                throw new InvalidOperationException("Dataset was created on another thread. This is not allowed.");

            CDatasetNativeState* pState = GetState();
            if (pState->pDataset != null)
                throw new InvalidOperationException("Dataset already open");

            // OriginalFilename wins for the stored name, but GDALOpenEx and the error message
            // always use args.Filename.
            m_filename = args.OriginalFilename ?? args.Filename;
            m_featureHandling = args.FeatureHandling;
            m_defaultSpatialReference = args.SpatialReference;
            // Reset on every Open, so it is true only when this call's options contain a
            // METADATA_ONLY entry ending in true.
            m_bMetadataOnly = false;

            var openOptions = new List<string>();
            if (!string.IsNullOrEmpty(args.OpenOptions))
            {
                // Options are separated by ';' or newlines; empty entries are dropped and each
                // kept entry is trimmed. Example: METADATA_ONLY=true;A=1 sets m_bMetadataOnly and
                // passes only A=1 to GDAL.
                foreach (string option in args.OpenOptions.Split(new[] { ';', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // METADATA_ONLY is the wrapper's own option; the drivers do not know it.
                    if (option.Trim().StartsWith("METADATA_ONLY=", StringComparison.OrdinalIgnoreCase))
                    {
                        // Any value ending in true, in any case, turns it on, and any other value
                        // such as false leaves it off. A later METADATA_ONLY entry overrides an
                        // earlier one.
                        m_bMetadataOnly = option.Trim().EndsWith("true", StringComparison.OrdinalIgnoreCase);
                        continue;
                    }
                    openOptions.Add(option.Trim());
                }
            }

            if (args.PathSpecificOptions != null)
            {
                foreach (PathSpecificOption pso in args.PathSpecificOptions)
                {
                    // Entries that are null or have no key are skipped. The rest become
                    // configuration options of the whole process, set before GDALOpenEx so the
                    // driver sees them.
                    if (pso != null && !string.IsNullOrEmpty(pso.Key))
                        NativeMethods.CPLSetConfigOption(NativeMethods.Utf8(pso.Key), NativeMethods.Utf8(pso.Value));
                }
            }

            // Without a forced driver IntPtr.Zero is passed and GDAL chooses the driver; otherwise
            // only the named driver is allowed.
            IntPtr drivers = string.IsNullOrEmpty(args.ForceDrivername) ? IntPtr.Zero : NativeMethods.ToCsl(new[] { args.ForceDrivername });
            IntPtr options = NativeMethods.ToCsl(openOptions);
            // An empty or missing sibling list is passed as IntPtr.Zero, like a missing forced
            // driver.
            IntPtr siblings = args.SiblingFiles != null && args.SiblingFiles.Count > 0 ? NativeMethods.ToCsl(args.SiblingFiles) : IntPtr.Zero;
            IntPtr hDS;
            try
            {
                // GDAL_OF_VECTOR | GDAL_OF_VERBOSE_ERROR, read-only or update.
                uint flags = 0x04 | 0x40 | (uint)args.OpenFlags;
                hDS = NativeMethods.GDALOpenEx(NativeMethods.Utf8(args.Filename), flags, drivers, options, siblings);
            }
            finally
            {
                // The three lists are freed in finally whether GDALOpenEx returns or throws;
                // drivers and siblings may be IntPtr.Zero here.
                NativeMethods.CSLDestroy(drivers);
                NativeMethods.CSLDestroy(options);
                NativeMethods.CSLDestroy(siblings);
            }

            // A zero handle means the open failed. The exception message adds GDAL's last error
            // text.
            if (hDS == IntPtr.Zero)
                throw new OGRException("Die Datei " + args.Filename + " konnte nicht geöffnet werden: " + Module1.GetLastErrorText(), true);

            // The handle is stored only after the check above, so a failed open never marks the
            // state as open.
            pState->pDataset = (GDALDataset*)hDS;
            // The encoding is set after the handle is stored and is later passed to field reading,
            // as in ExecuteSqlScalar.
            m_encoding = InternalDetectEncoding(null, (GDALDataset*)hDS);
        }

        /// <summary>
        /// GDAL liefert alle Texte als UTF-8 (Shapefiles werden nach ihrer .cpg/LDID umkodiert).
        /// </summary>
        private unsafe Encoding InternalDetectEncoding(sbyte* pstrFilename, GDALDataset* pDataset)
        {
            return Encoding.UTF8;
        }

        /// <summary>
        /// Erstellt den Layer mit dem Index <paramref name="n"/>.
        /// </summary>
        public unsafe Layer CreateLayer(int n, string spatialReference)
        {
            CheckUnmanaged();
            // GDAL returns a null layer handle for an index outside 0 to count minus 1, which
            // becomes ArgumentOutOfRangeException. A valid index is turned into the layer name and
            // passed, with the same spatialReference, to the CreateLayer overload that takes a
            // name.
            IntPtr hLayer = NativeMethods.GDALDatasetGetLayer((IntPtr)GetOGRDataset(), n);
            if (hLayer == IntPtr.Zero)
                throw new ArgumentOutOfRangeException("n");
            return CreateLayer(NativeMethods.PtrToUtf8(NativeMethods.OGR_L_GetName(hLayer)), spatialReference);
        }

        /// <summary>
        /// Namen aller Ebenen des Datensatzes.
        /// </summary>
        public unsafe IEnumerable<string> LayerNames
        {
            get
            {
                CheckUnmanaged();
                IntPtr hDS = (IntPtr)GetOGRDataset();
                // The names are copied into a new list on each call, in GDAL's layer order, so
                // callers get a snapshot.
                var names = new List<string>();
                int count = NativeMethods.GDALDatasetGetLayerCount(hDS);
                for (int i = 0; i < count; i++)
                    names.Add(NativeMethods.PtrToUtf8(NativeMethods.OGR_L_GetName(NativeMethods.GDALDatasetGetLayer(hDS, i))));
                return names;
            }
        }

        /// <summary>
        /// Kurzname des GDAL-Treibers, mit dem der Datensatz geöffnet wurde.
        /// </summary>
        public unsafe string DriverName
        {
            get
            {
                CheckUnmanaged();
                return NativeMethods.PtrToUtf8(NativeMethods.GDALGetDriverShortName(NativeMethods.GDALGetDatasetDriver((IntPtr)GetOGRDataset())));
            }
        }

        /// <summary>
        /// Fähigkeiten des Treibers, ermittelt an der ersten Ebene.
        /// </summary>
        public unsafe DriverCapabilities DriverCapabilities
        {
            get
            {
                CheckUnmanaged();
                IntPtr hDS = (IntPtr)GetOGRDataset();
                // A dataset without layers reports no capabilities. Otherwise only the first layer
                // is tested, and each capability GDAL reports for it is ORed in; a layer with
                // RandomRead and FastFeatureCount gives RandomRead | FastFeatureCount.
                if (NativeMethods.GDALDatasetGetLayerCount(hDS) == 0)
                    return DriverCapabilities.None;
                IntPtr hLayer = NativeMethods.GDALDatasetGetLayer(hDS, 0);
                DriverCapabilities caps = DriverCapabilities.None;
                if (NativeMethods.OGR_L_TestCapability(hLayer, NativeMethods.Utf8("FastGetExtent")) != 0)
                    caps |= DriverCapabilities.FastGetExtent;
                if (NativeMethods.OGR_L_TestCapability(hLayer, NativeMethods.Utf8("RandomRead")) != 0)
                    caps |= DriverCapabilities.RandomRead;
                if (NativeMethods.OGR_L_TestCapability(hLayer, NativeMethods.Utf8("FastSpatialFilter")) != 0)
                    caps |= DriverCapabilities.FastSpatialFilter;
                if (NativeMethods.OGR_L_TestCapability(hLayer, NativeMethods.Utf8("FastFeatureCount")) != 0)
                    caps |= DriverCapabilities.FastFeatureCount;
                return caps;
            }
        }

        /// <summary>
        /// Führt eine SQL-Abfrage aus und gibt das erste Feld des ersten Ergebnisses zurück (oder null).
        /// </summary>
        public unsafe object ExecuteSqlScalar(string sql)
        {
            CheckUnmanaged();
            IntPtr hDS = (IntPtr)GetOGRDataset();
            IntPtr hResult = NativeMethods.GDALDatasetExecuteSQL(hDS, NativeMethods.Utf8(sql), IntPtr.Zero, null);
            // A null result means one of two things. If CPLGetLastErrorNo is non-zero it is an
            // error, which throws. Otherwise the statement produced no result set, and null is
            // returned.
            if (hResult == IntPtr.Zero)
            {
                if (NativeMethods.CPLGetLastErrorNo() != 0)
                    throw new OGRException(Module1.GetLastErrorText(), true);
                return null;
            }
            try
            {
                // Only the first row is read; any further rows are ignored.
                IntPtr hFeature = NativeMethods.OGR_L_GetNextFeature(hResult);
                if (hFeature == IntPtr.Zero)
                    return null;
                try
                {
                    // A row without fields, or with field 0 unset or null, gives null. Otherwise
                    // the value is converted using the OGR type of field 0 and the dataset
                    // encoding.
                    if (NativeMethods.OGR_F_GetFieldCount(hFeature) == 0 || NativeMethods.OGR_F_IsFieldSetAndNotNull(hFeature, 0) == 0)
                        return null;
                    var typ = (OGRFieldType)NativeMethods.OGR_Fld_GetType(NativeMethods.OGR_F_GetFieldDefnRef(hFeature, 0));
                    return Layer.InternalGetFieldValueCore((OGRFeature*)hFeature, 0, typ, m_encoding);
                }
                finally
                {
                    // The feature is destroyed in the inner finally before the outer finally
                    // releases the result set, also when null is returned for an empty field.
                    NativeMethods.OGR_F_Destroy(hFeature);
                }
            }
            finally
            {
                NativeMethods.GDALDatasetReleaseResultSet(hDS, hResult);
            }
        }

        /// <summary>
        /// Kurznamen aller Vektortreiber der GDAL-Bibliothek.
        /// </summary>
        public static IEnumerable<string> AvailableDrivers
        {
            get
            {
                // Registers all drivers first so the count covers every driver of the library.
                // Only drivers whose DCAP_VECTOR metadata is exactly YES are listed, so
                // raster-only drivers are left out.
                NativeMethods.OGRRegisterAll();
                var list = new List<string>();
                int count = NativeMethods.GDALGetDriverCount();
                for (int i = 0; i < count; i++)
                {
                    IntPtr hDriver = NativeMethods.GDALGetDriver(i);
                    if (NativeMethods.PtrToUtf8(NativeMethods.GDALGetMetadataItem(hDriver, NativeMethods.Utf8("DCAP_VECTOR"), null)) == "YES")
                        list.Add(NativeMethods.PtrToUtf8(NativeMethods.GDALGetDriverShortName(hDriver)));
                }
                return list;
            }
        }

        /// <summary>
        /// Liest Namen, Typ und Anzahl der Objekte aller Ebenen einer Datei, ohne sie zu öffnen.
        /// </summary>
        public static List<LayerMetaInfos> GetMetaInfos(string filename, string driverName, string encryptionKey)
        {
            var result = new List<LayerMetaInfos>();
            var args = new OpenArgs(filename);
            args.ForceDrivername = driverName;
            args.GDALEncryptionKey = encryptionKey;
            // The dataset is opened in full, with the forced driver and the encryption key. The
            // using blocks dispose each layer after its entry is built and the dataset at the end,
            // also when Open or a layer throws.
            using (var dataset = new Dataset())
            {
                dataset.Open(args);
                foreach (string name in dataset.LayerNames)
                {
                    using (Layer layer = dataset.CreateLayer(name))
                    {
                        var meta = new LayerMetaInfos();
                        meta.Layername = name;
                        meta.LayernameAsci = ToAscii(name);
                        meta.Layertype = layer.FeatureType;
                        meta.Featurecount = (int)layer.GetFeatureCount();
                        result.Add(meta);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Replaces each character above 127 with '_', one for one, so the length is kept: Straße
        /// gives Stra_e. Null stays null.
        /// </summary>
        private static string ToAscii(string s)
        {
            if (s == null)
                return null;
            var sb = new StringBuilder(s.Length);
            foreach (char c in s)
                sb.Append(c < 128 ? c : '_');
            return sb.ToString();
        }
    }
}
