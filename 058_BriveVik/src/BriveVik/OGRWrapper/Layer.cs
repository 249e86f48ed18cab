using System;
using System.Collections;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Threading;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

#pragma warning disable 162,219

namespace BriveVik.OGRWrapper
{
    /// <summary>
    /// Geodatenebene. Für den Zugriff wird abstrakt das OGR-Interface benutzt.
    /// </summary>
    public partial class Layer : IDisposable
    {
        #region Fields

        private readonly LayerNativeStateHandle m_nativeState;
        private Dataset m_dataset;
        private string m_layername;
        /// <summary>
        /// This counter is above zero only while _Dispose runs. It lets GetState and CheckUnmanaged
        /// still work during Detach, even though m_bDisposed is already set.
        /// </summary>
        private uint m_disposing;
        private bool m_bDisposed;
        private bool m_bIsTempCopy;
        private uint m_memoryPressure;
        /// <summary>
        /// A per-thread counter. It is disposed in Dispose(true) after _Dispose has run.
        /// </summary>
        private readonly ThreadLocal<int> m_featureEnumerationReentrancyCnt;
        private bool m_bUseLayerExtentCache;
        private RectangleF m_rtCachedLayerExtent;
        private bool m_bAutoAssignWgs84;
        private Hashtable m_cachedProjSettings;
        private bool m_bCachedProjSettingsValid;
        private Hashtable m_cachedPhysicalProjSettings;
        private bool m_bCachedPhysicalProjSettingsValid;
        private DataColumnCollection m_dcc;
        private RequiredFeatureInfos m_currentRequiredFeatureInfos;
        protected internal FeatureHandling m_featureHandling;
        protected internal object m_monitorEnumFeatures;
        protected internal object m_monitorGetFeature;
        /// <summary>
        /// The name of the column that GetFidColumnValue fills with the FID text.
        /// </summary>
        public const string FidColumnName = "FID";

        #endregion

        #region Methods

        /// <summary>
        /// Prüft, ob die Datenquelle noch nicht geschlossen ist. Ansonsten werden Exceptions ausgelöst. Diese Funktion sollte zu Beginn von öffentlichen Methoden aufgerufen werden.
        /// </summary>
        private unsafe void CheckUnmanaged()
        {
            // Was sein kann: 
            // Native State tot (auch im MetadataOnly)
            // Dataset wurde geschlossen (bei Instanzklon)

            if (m_bDisposed && m_disposing == 0)
                throw new ObjectDisposedException("Layer");

            // The layer needs a live native state, a dataset and an OGR layer pointer. After that
            // the dataset itself is checked, and that check throws if the dataset is closed.
            if (!m_nativeState.IsInvalid && m_dataset != null && GetOGRLayer() != null)
            {
                // Prüfen, ob das Dataset noch offen ist
                m_dataset.CheckUnmanaged();
                return;
            }

            throw new InvalidOperationException("Der Layer wurde bereits geschlossen.");
        }

        /// <summary>
        /// Wenn der Layer im MetadataOnly-Modus geöffnet wurde, ist diese Operation nicht erlaubt.
        /// </summary>
        private void ThrowIfInfoMode()
        {
            CheckUnmanaged();
            // m_nTemporaryIgnoreInfoMode above zero lifts the MetadataOnly restriction for as long
            // as it stays raised.
            if (m_dataset.MetadataOnly == true
                && m_nTemporaryIgnoreInfoMode <= 0
                )
                throw new InvalidOperationException("Diese Operation steht im MetadataOnly-Modus nicht zur Verfügung.");
        }

        #endregion

        #region Helpfuncs for class internal pinvoke

        private unsafe void ThrowIfMissingDelayLoadDlls(OGRLayer* pLayer)
        {
            NativeMethods.throwIfMissingDelayLoadDlls(pLayer);
        }

        #endregion

        #region Events

        /// <summary>
        /// Interne Implementierung für Dispose. Wird von <see cref="Dispose()"/> aus aufgerufen.
        /// </summary>
        private void _Dispose()
        {
            // Returns early if already disposed, so a second call does nothing and Detach runs at
            // most once.
            if (m_nativeState.IsInvalid || m_bDisposed) return;
            // The flag is set before Detach, so any re-entrant Dispose returns immediately.
            m_bDisposed = true;
            try
            {
                // Raised before Detach, so that GetState still works while the layer is being
                // detached.
                m_disposing++;
                Detach();
            }
            finally
            {
                m_disposing--;
            }
        }

        #endregion

        #region Accessors

        private unsafe object GetFidColumnValue(OGRFeature* pOgrFeature)
        {
            var fid = GetFeatureID(pOgrFeature);
            // Gives text or null, to match the string-valued FID column.
            return fid != null ? fid.ToString() : null;
        }

        // ReSharper disable once UnusedMember.Local
        private void InitArrayKoordsRepresentativePoints()
        {
        }

        #endregion

        #region Public Methods & Operators

        /// <summary>
        /// Datenfeld aus einem <see cref="OGRFeature"/> holen
        /// </summary>
        /// <param name="pOgrFeature">Zielfeature</param>
        /// <param name="column">Ganzzahliger OGR-Spaltenindex</param>
        /// <param name="typ">Typ von OGR</param>
        /// <param name="encoding">Encoding der Spalte</param>
        /// <returns>Der Feldinhalt geeignet für <see cref="DataTable.Rows"/>.</returns>
        internal static unsafe object InternalGetFieldValueCore(OGRFeature* pOgrFeature, uint column
                                                                , OGRFieldType typ, Encoding encoding)
        {
            // A null feature gives null, not an exception.
            if (pOgrFeature == null)
                return null;

            switch (typ)
            {
                case OGRFieldType.Integer:
                    {
                        // The uint index is cast to int for the OGR call. Indices above
                        // int.MaxValue would wrap to negative values.
                        return NativeMethods.OGR_F_GetFieldAsInteger(pOgrFeature, (int)column);
                    }
                case OGRFieldType.Real:
                    {
                        return NativeMethods.OGR_F_GetFieldAsDouble(pOgrFeature, (int)column);
                    }
                case OGRFieldType.Date:
                    {
                        return NativeMethods.OGR_F_GetFieldAsDateTimeWA(pOgrFeature, column);
                    }
                case OGRFieldType.Integer64:
                    {
                        return NativeMethods.OGR_F_GetFieldAsInteger64(pOgrFeature, (int)column);
                    }
                default:
                    {
                        // Any type that is not handled is read as a string after a non-fatal
                        // assert.
                        TraceHelper.Assert(typ == OGRFieldType.String, String.Format("Nicht unterstützter OGR-Datentyp {0}", (int)typ), false);
                        // A non-default encoding converts the raw bytes with that encoding.
                        // Otherwise the bytes are treated as UTF-8.
                        if (encoding != null && encoding != Encoding.Default)
                            return NativeMethods.CSTR2DN(NativeMethods.OGR_F_GetFieldAsString(pOgrFeature, (int)column), encoding);
                        return NativeMethods.CSTRUTF82DN(NativeMethods.OGR_F_GetFieldAsString(pOgrFeature, (int)column));
                    }
            }
        }

        /// <summary>
        /// Zugriff auf das innere <see cref="GDALDataset"/>
        /// </summary>
        /// <remarks>
        /// Das native <see cref="GDALDataset"/> hat üblicherweise nur einen Layer, hiermit ist auch Zugriff auf weitere Layer des Datasets möglich!
        /// </remarks>
        internal unsafe GDALDataset* GetGDALDataset()
        {
            var d = m_dataset;
            if (d == null)
                throw new InvalidOperationException("Die Ebene ist mit keiner Geodatenquelle verbunden.");
            // Assumes the dataset pointer is the first member of the native dataset state.
            return *(GDALDataset**)d.GetState();
        }

        /// <summary>
        /// Wenn der Layer disposed wird, ist er weg.
        /// </summary>
        internal bool IsDisposed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                var dataset = m_dataset;
                // A disposed dataset makes the layer count as disposed, even when the layer itself
                // was never disposed.
                if (dataset != null && dataset.IsDisposed) return true;
                return m_bDisposed;
            }
        }

        /// <summary>
        /// Wird in erster Linie von Unterklassen benutzt.
        /// </summary>
        protected internal unsafe CLayerNativeState* GetState()
        {
            // During _Dispose, m_disposing is non-zero, so Detach can still reach the state.
            if (m_bDisposed && m_disposing == 0)
                throw new ObjectDisposedException("Layer");

            if (m_nativeState.IsInvalid)
                throw new InvalidOperationException("Das Layer wurde bereits geschlossen.");
            var ret = m_nativeState.ToCShapeFileNativeStatePointer();
            GC.KeepAlive(this);
            return ret;
        }

        #endregion

        #region Construction

        static Layer()
        {
            // Runs once per process before any Layer is used. Drivers are registered before the
            // delay-loaded DLLs and the defaults are set up.
            NativeMethods.initPrompt();
            NativeMethods.OGRRegisterAll();
            NativeMethods.initDelayLoadDlls();
            NativeMethods.initLayerDefaults();
        }

        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Dispose Us Completely! Closes our connection with the file completely, i.e. for shape files releases the MAP
        /// </summary>
        /// <remarks>
        /// Nach <see cref="Dispose()"/> ist die Ebene und alle Clone weg. Bei anderen Datenquellen kann also die Datei gelöscht werden (für SHP gilt das nicht).
        /// </remarks>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                // The nested finally blocks make sure the counter and the native state are
                // released even if Detach throws.
                try
                {
                    _Dispose();
                }
                finally
                {
                    try
                    {
                        m_featureEnumerationReentrancyCnt.Dispose();
                    }
                    finally
                    {
                        m_nativeState.Dispose();
                    }
                }
            }
            else
            {
                // On the finalizer path, only _Dispose runs. The SafeHandle and the ThreadLocal
                // are left to their own finalizers.
                _Dispose();
            }
        }

        #endregion

        #region Properties

        public Dataset Dataset
        {
            get { return m_dataset; }
        }

        public void CloseAll()
        {
            // Captured before Detach so that the dataset can still be closed afterwards.
            var dataset = m_dataset;
            Detach();
            if (dataset != null)
                dataset.Close();
        }

        /// <summary>
        /// Layername der geöffneten Ebene.
        /// </summary>
        public string Layername
        {
            get { return m_layername; }
        }

        /// <summary>
        /// Ist die Ebene offen oder wurde <see cref="Dispose()"/> aufgerufen?
        /// </summary>
        public bool IsOpen
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                var ret = !m_nativeState.IsInvalid
                          && m_dataset != null && m_dataset.IsOpen;
                GC.KeepAlive(this);
                return ret;
            }
        }

        public FeatureHandling FeatureHandling
        {
            get { return m_featureHandling; }
        }

        #endregion

        #region Cacheing

        #region Caching ProjectionsSettings

        public unsafe Hashtable ProjectionSettings
        {
            get
            {
                // Called only for its disposal check; the pointer it returns is discarded.
                GetState(); // Throws if Disposed
                // The cache has to be filled beforehand. This getter never computes the settings
                // itself.
                if (!m_bCachedProjSettingsValid)
                    throw new InvalidOperationException("ProjectionSettings ist nicht gültig.");
                return m_cachedProjSettings;
            }
        }

        public unsafe Hashtable PhysicalProjectionSettings
        {
            get
            {
                GetState(); // Throws if Disposed
                if (!m_bCachedPhysicalProjSettingsValid)
                    throw new InvalidOperationException("PhysicalProjectionSettings ist nicht gültig.");
                return m_cachedPhysicalProjSettings;
            }
        }

        #endregion Caching ProjectionsSettings

        #region Freeing Memory

        /// <summary>
        /// Gibt temporäre Ressourcen frei.
        /// </summary>
        public void FreeTemporaryResources()
        {
            // Only the feature cache is cleared; the layer stays open.
            ClearFeatureCache();
        }

        #endregion

        #endregion

        #region Features by Point etc.

        /// <summary>
        /// accesses all features within the filter defined by requiredFeatureInfos.
        /// The previous selection filter is not reset and restored afterwards.
        /// but the attribute filter will be restored after the operation!
        /// </summary>
        public void ForEachFeatureAt(PointF ptQuery, RequiredFeatureInfos requiredFeatureInfos, FeatureOperation callback)
        {
            // 1/1000 Seitenlänge zur Bestimmung der Auswahltoleranz
            var extents = GetExtents();
            // The tolerance is a thousandth of the layer extent. Example: an extent of 5000 x 2000
            // gives a box of 5 x 2 centred on the point. An empty extent gives a box of zero size.
            var dx = extents.Width / 1000f;
            var dy = extents.Height / 1000f;

            var recF = new RectangleF(ptQuery.X - dx * 0.5f, ptQuery.Y - dy * 0.5f, dx, dy);
            // Features found by the box are filtered again against the exact point before the
            // callback receives them.
            var filterHandler = new FilterFeaturesAtHandler(ptQuery, callback);
            var featureOperation = new FeatureOperation(filterHandler.HandleFeature);
            ForEachFeatureIn(recF, requiredFeatureInfos, featureOperation);
        }

        /// <summary>
        /// Ermittelt das Feature, das dem Punkt innerhalb des Suchradius am nächsten liegt.
        /// </summary>
        public FeatureID GetNearestFeaturesTo(PointF ptQuery, float searchRadius)
        {
            var detNearest = new DetermineNearest(ptQuery, searchRadius);
            var featureOperation = new FeatureOperation(detNearest.HandleFeature);
            // A square with sides 2 * searchRadius around the point. Example: a radius of 10 at
            // (100, 50) covers 90..110 by 40..60.
            var recf = new RectangleF(ptQuery.X - searchRadius, ptQuery.Y - searchRadius, 2 * searchRadius, 2 * searchRadius);
            ForEachFeatureIn(recf
                             , RequiredFeatureInfos.Geometry
                             , featureOperation);

            // The result comes from DetermineNearest after it has seen every feature in the box.
            return detNearest.GetNearestFID();
        }

        #endregion Features by Point etc.

        #region Type checking

        public static Type OGRFieldTypeToType(int t)
        {
            // The numbers are OGR field type codes, as the case labels note. Code 4 is the
            // expected string type.
            switch (t)
            {
                case 0: // OFTInteger
                    return typeof (Int32);
                case 2: // OFTReal
                    return typeof (double);
                case 9: // OFTDate
                    return typeof (DateTime);
                case 12: // OFTInteger64
                    return typeof (long);
                default:
                    // Any unknown code falls back to string after a non-fatal assert.
                    TraceHelper.Assert(t == 4, String.Format("Nicht unterstützter OGR-Datentyp {0}", t), false);
                    break;
            }
            return typeof (string);
        }

        #endregion
    }
}
