/*
 * Builds a new GDAL/OGR vector data source and collects the layer writers made for it. Open
 * resolves the driver, turns the settings into a native option list and stores the created dataset
 * pointer, file name and spatial reference in the shared native state. Layer creators read that
 * dataset pointer and spatial reference, so Open has to run before GetNewLayerCreator. Save syncs
 * every layer. Close closes the layers, forgets them and then disposes the native state, after
 * which GetState throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace BriveVik.OGRWrapper
{
    /// <summary>
    /// Legt eine neue Geodatenquelle (Datei) über einen OGR-Treiber an. Die Ebenen werden mit
    /// <see cref="GetNewLayerCreator"/> angelegt und gefüllt; <see cref="Close"/> schreibt die Datei fertig.
    /// </summary>
    public class OGRDataSourceCreator : IDisposable
    {
        /// <summary>
        /// Owns the native state that holds the dataset pointer. Disposing it in Close ends the
        /// creator's usable life.
        /// </summary>
        private readonly OGRDataSourceCreatorNativeStateHandle m_nativeState;
        /// <summary>
        /// Every layer creator handed out is kept here so Save and Close can reach it.
        /// </summary>
        private readonly List<OGRLayerCreator> m_layerCreators = new List<OGRLayerCreator>();
        private string m_spatialReference;
        private string m_filename;

        public unsafe OGRDataSourceCreator()
        {
            // Registers the drivers before any driver lookup in Open.
            NativeMethods.OGRRegisterAll();
            m_nativeState = new OGRDataSourceCreatorNativeStateHandle((IntPtr)NativeMethods.New((ulong)sizeof(COGRDataSourceCreatorNativeState)));
            Encoding = Encoding.UTF8;
        }

        /// <summary>
        /// Kodierung der Textfelder (Shapefile: ENCODING der Ebene).
        /// </summary>
        public Encoding Encoding { get; set; }

        public string Filename
        {
            get { return m_filename; }
        }

        internal unsafe COGRDataSourceCreatorNativeState* GetState()
        {
            // Guards every native access after Close, including access from layer creators.
            if (m_nativeState.IsInvalid)
                throw new ObjectDisposedException("Die Datenquelle wurde bereits geschlossen.");
            return m_nativeState.ToCOGRDataSourceCreatorNativeState();
        }

        internal string SpatialReference
        {
            get { return m_spatialReference; }
        }

        /// <summary>
        /// Legt die Datenquelle mit dem Treiber <paramref name="driverName"/> an. Die Einstellungen
        /// werden als Anlege-Optionen (NAME=WERT) übergeben.
        /// </summary>
        public unsafe void Open(string driverName, string dataSourceName, string spatialReference, IDictionary<string, object> settings)
        {
            IntPtr hDriver = NativeMethods.GDALGetDriverByName(NativeMethods.Utf8(driverName));
            if (hDriver == IntPtr.Zero)
                throw new OGRException("Unbekannter OGR-Treiber " + driverName);
            // Builds the native option list before creation. It is freed in the finally block
            // whether or not creation succeeds.
            IntPtr options = ToOptions(settings);
            IntPtr hDS;
            try
            {
                // Passes zero raster size, bands and data type because only a vector data source
                // is wanted.
                hDS = NativeMethods.GDALCreate(hDriver, NativeMethods.Utf8(dataSourceName), 0, 0, 0, 0, options);
            }
            finally
            {
                NativeMethods.CSLDestroy(options);
            }
            if (hDS == IntPtr.Zero)
                throw new OGRException("Die Datei " + dataSourceName + " konnte nicht angelegt werden: " + Module1.GetLastErrorText(), true);
            // The path and spatial reference are stored only after a successful create, so a
            // failed Open leaves them unchanged.
            GetState()->pDataset = (GDALDataset*)hDS;
            m_filename = dataSourceName;
            m_spatialReference = spatialReference;
        }

        /// <summary>
        /// Legt eine neue Ebene an.
        /// </summary>
        public OGRLayerCreator GetNewLayerCreator(string layername, FeatureType featureType, IDictionary<string, object> creationOptions)
        {
            var creator = new OGRLayerCreator(this, layername, featureType, creationOptions);
            m_layerCreators.Add(creator);
            return creator;
        }

        /// <summary>
        /// Schreibt alle Ebenen auf die Platte.
        /// </summary>
        public unsafe void Save()
        {
            foreach (OGRLayerCreator creator in m_layerCreators)
                creator.Sync();
        }

        /// <summary>
        /// Schließt die Datenquelle; GDAL schreibt dabei die Dateien fertig.
        /// </summary>
        public void Close()
        {
            foreach (OGRLayerCreator creator in m_layerCreators)
                creator.Close();
            // Clearing the list makes a second Close or Dispose skip the layers, and disposing a
            // SafeHandle again has no effect.
            m_layerCreators.Clear();
            m_nativeState.Dispose();
        }

        /// <summary>
        /// Each non-null setting becomes NAME=VALUE in a native string list. Booleans become YES or
        /// NO, and other values are formatted with the invariant culture. For example,
        /// {SPATIAL_INDEX: true, PRECISION: 1.5} yields SPATIAL_INDEX=YES and PRECISION=1.5, never
        /// 1,5. Null or empty settings return a zero pointer.
        /// </summary>
        internal static IntPtr ToOptions(IDictionary<string, object> settings)
        {
            IntPtr list = IntPtr.Zero;
            if (settings != null)
            {
                foreach (KeyValuePair<string, object> kv in settings)
                {
                    if (kv.Value == null)
                        continue;
                    object v = kv.Value is bool ? ((bool)kv.Value ? "YES" : "NO") : kv.Value;
                    // The call can return a different list pointer, so the result must be
                    // reassigned.
                    list = NativeMethods.CSLSetNameValue(list, NativeMethods.Utf8(kv.Key), NativeMethods.Utf8(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)));
                }
            }
            return list;
        }

        public void Dispose()
        {
            Close();
            GC.SuppressFinalize(this);
        }
    }
}
