using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading;
using BriveVik.Drawing;

namespace BriveVik.OGRWrapper
{
    partial class Layer
    {
        #region Fields

        /// <summary>Umprojektion Datei → gewünschtes Koordinatensystem (oder Zero, wenn keine nötig).</summary>
        private IntPtr m_hTransform;

        /// <summary>Umprojektion gewünschtes Koordinatensystem → Datei, für räumliche Filter.</summary>
        private IntPtr m_hInverseTransform;

        /// <summary>Gespeicherte Repräsentativpunkte je FID.</summary>
        private readonly Dictionary<FeatureID, PointF> m_representativePoints = new Dictionary<FeatureID, PointF>();

        /// <summary>Ausdehnungen der schon gelesenen Features (für ForEachCachedFeature).</summary>
        private readonly Dictionary<long, RectangleF> m_featureCache = new Dictionary<long, RectangleF>();

        private FeatureType? m_featureType;

        /// <summary>
        /// Anzahl der Schleifen, die gerade sequentiell (GetNextFeature) auf dieser Ebene lesen.
        /// </summary>
        private int m_nSequentialReads;

        /// <summary>
        /// Zweiter, nur lesender Zugang zur selben Ebene (eigener Datensatz) für Abfragen während
        /// einer Schleife: GetFeature oder ein zweites Lesen auf der lesenden Ebene setzt bei manchen
        /// Treibern (GeoJSON) deren Leseposition zurück.
        /// </summary>
        private IntPtr m_hLookupDataset;
        private IntPtr m_hLookupLayer;
        private bool m_bLookupOpenFailed;

        #endregion

        #region Construction

        /// <summary>
        /// Legt eine noch nicht geöffnete Ebene an; <see cref="Dataset.CreateLayer(string, string)"/> öffnet sie.
        /// </summary>
        public unsafe Layer()
        {
            m_nativeState = new LayerNativeStateHandle((IntPtr)NativeMethods.New((ulong)sizeof(CLayerNativeState)));
            m_featureEnumerationReentrancyCnt = new ThreadLocal<int>();
            m_monitorEnumFeatures = new object();
            m_monitorGetFeature = new object();
            m_nCreatedOnThread = Thread.CurrentThread.ManagedThreadId;
            m_bUseLayerExtentCache = true;
        }

        /// <summary>
        /// Verbindet die Ebene mit der OGR-Ebene <paramref name="layername"/> des Datensatzes. Ist
        /// <paramref name="spatialReference"/> angegeben und von dem der Datei verschieden, werden
        /// Geometrien und Ausdehnungen dorthin umprojiziert.
        /// </summary>
        internal unsafe void Open(Dataset dataset, string layername, string spatialReference)
        {
            if (dataset == null)
                throw new ArgumentNullException("dataset");

            GDALDataset* pDataset = *(GDALDataset**)dataset.GetState();
            IntPtr hLayer = string.IsNullOrEmpty(layername)
                ? NativeMethods.GDALDatasetGetLayer((IntPtr)pDataset, 0)
                : NativeMethods.GDALDatasetGetLayerByName((IntPtr)pDataset, NativeMethods.Utf8(layername));
            ThrowIfMissingDelayLoadDlls((OGRLayer*)hLayer);

            CLayerNativeState* pState = GetState();
            pState->pLayer = (OGRLayer*)hLayer;
            pState->pDataset = pDataset;
            m_dataset = dataset;
            m_layername = NativeMethods.PtrToUtf8(NativeMethods.OGR_L_GetName(hLayer));
            m_featureHandling = dataset.m_featureHandling;

            // Koordinatensysteme: das der Datei und das gewünschte.
            IntPtr hLayerSRS = NativeMethods.OGR_L_GetSpatialRef(hLayer);
            string physicalProj4 = NativeMethods.ExportToProj4(hLayerSRS);
            m_cachedPhysicalProjSettings = Helper.Proj4StringToHashtable(physicalProj4);
            m_bCachedPhysicalProjSettingsValid = true;

            IntPtr hTargetSRS = NativeMethods.CreateSpatialReference(spatialReference);
            try
            {
                if (hTargetSRS != IntPtr.Zero)
                {
                    m_cachedProjSettings = Helper.Proj4StringToHashtable(NativeMethods.ExportToProj4(hTargetSRS));
                    if (hLayerSRS != IntPtr.Zero && NativeMethods.OSRIsSame(hLayerSRS, hTargetSRS) == 0)
                    {
                        IntPtr hSource = NativeMethods.OSRClone(hLayerSRS);
                        NativeMethods.OSRSetAxisMappingStrategy(hSource, 0);
                        m_hTransform = NativeMethods.OCTNewCoordinateTransformation(hSource, hTargetSRS);
                        m_hInverseTransform = NativeMethods.OCTNewCoordinateTransformation(hTargetSRS, hSource);
                        NativeMethods.OSRRelease(hSource);
                    }
                }
                else
                {
                    m_cachedProjSettings = m_cachedPhysicalProjSettings;
                }
                m_bCachedProjSettingsValid = true;
            }
            finally
            {
                if (hTargetSRS != IntPtr.Zero)
                    NativeMethods.OSRRelease(hTargetSRS);
            }
            GC.KeepAlive(this);
        }

        /// <summary>
        /// Löst die Ebene vom Datensatz; der Datensatz selbst bleibt offen.
        /// </summary>
        private void Detach()
        {
            if (m_hTransform != IntPtr.Zero)
            {
                NativeMethods.OCTDestroyCoordinateTransformation(m_hTransform);
                m_hTransform = IntPtr.Zero;
            }
            if (m_hInverseTransform != IntPtr.Zero)
            {
                NativeMethods.OCTDestroyCoordinateTransformation(m_hInverseTransform);
                m_hInverseTransform = IntPtr.Zero;
            }
            ClearFeatureCache();
            CloseLookupLayer();
            if (!m_nativeState.IsInvalid)
                m_nativeState.Dispose();
            m_dataset = null;
        }

        #endregion

        #region Native access

        /// <summary>
        /// Zeiger auf die OGR-Ebene (oder null, wenn die Ebene nicht offen ist).
        /// </summary>
        internal unsafe OGRLayer* GetOGRLayer()
        {
            if (m_nativeState.IsInvalid)
                return null;
            OGRLayer* p = m_nativeState.ToCShapeFileNativeStatePointer()->pLayer;
            GC.KeepAlive(this);
            return p;
        }

        private unsafe IntPtr LayerHandle
        {
            get
            {
                CheckUnmanaged();
                return (IntPtr)GetOGRLayer();
            }
        }

        /// <summary>
        /// Die Ebene für Abfragen: die eigene, oder, solange eine Schleife auf ihr sequentiell liest,
        /// dieselbe Ebene über einen zweiten Zugang. Lässt sich die Datei nicht noch einmal öffnen
        /// (Datensatz im Speicher oder zum Schreiben offen), bleibt es bei der eigenen.
        /// </summary>
        private unsafe IntPtr QueryLayerHandle
        {
            get
            {
                IntPtr hLayer = LayerHandle;
                if (Volatile.Read(ref m_nSequentialReads) == 0)
                    return hLayer;
                if (m_hLookupLayer == IntPtr.Zero && !m_bLookupOpenFailed)
                    OpenLookupLayer();
                return m_hLookupLayer != IntPtr.Zero ? m_hLookupLayer : hLayer;
            }
        }

        private unsafe void OpenLookupLayer()
        {
            m_bLookupOpenFailed = true;
            IntPtr hDS = (IntPtr)GetState()->pDataset;
            // Nur lesend geöffnete Datensätze: im Schreibmodus stünden Änderungen noch nicht in der Datei.
            if (hDS == IntPtr.Zero || NativeMethods.GDALGetAccess(hDS) != 0)
                return;
            string filename = NativeMethods.PtrToUtf8(NativeMethods.GDALGetDescription(hDS));
            if (string.IsNullOrEmpty(filename))
                return;
            string driver = NativeMethods.PtrToUtf8(NativeMethods.GDALGetDriverShortName(NativeMethods.GDALGetDatasetDriver(hDS)));
            IntPtr drivers = string.IsNullOrEmpty(driver) ? IntPtr.Zero : NativeMethods.ToCsl(new[] { driver });
            IntPtr hLookupDS;
            try
            {
                // GDAL_OF_VECTOR, nur lesend, ohne Fehlermeldung, wenn es nicht geht.
                hLookupDS = NativeMethods.GDALOpenEx(NativeMethods.Utf8(filename), 0x04, drivers, IntPtr.Zero, IntPtr.Zero);
            }
            finally
            {
                NativeMethods.CSLDestroy(drivers);
            }
            if (hLookupDS == IntPtr.Zero)
                return;
            IntPtr hLookupLayer = NativeMethods.GDALDatasetGetLayerByName(hLookupDS, NativeMethods.Utf8(m_layername));
            if (hLookupLayer == IntPtr.Zero)
            {
                NativeMethods.GDALClose(hLookupDS);
                return;
            }
            m_hLookupDataset = hLookupDS;
            m_hLookupLayer = hLookupLayer;
            m_bLookupOpenFailed = false;
        }

        private void CloseLookupLayer()
        {
            lock (m_monitorGetFeature)
            {
                if (m_hLookupDataset != IntPtr.Zero)
                    NativeMethods.GDALClose(m_hLookupDataset);
                m_hLookupDataset = IntPtr.Zero;
                m_hLookupLayer = IntPtr.Zero;
                m_bLookupOpenFailed = false;
            }
        }

        internal unsafe FeatureID GetFeatureID(OGRFeature* pOgrFeature)
        {
            if (pOgrFeature == null)
                return null;
            return new FeatureID(NativeMethods.OGR_F_GetFID((IntPtr)pOgrFeature));
        }

        /// <summary>Umprojektion in das gewünschte Koordinatensystem (Zero = keine).</summary>
        internal IntPtr Transformation
        {
            get { return m_hTransform; }
        }

        internal Encoding FieldEncoding
        {
            get { return m_dataset != null ? m_dataset.Encoding : null; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Geometrieart der Ebene. Punkte werden als MultiPoint geliefert, gemischte Ebenen als GeometryCollection.
        /// </summary>
        public FeatureType FeatureType
        {
            get
            {
                if (m_featureType == null)
                    m_featureType = ToFeatureType(NativeMethods.OGR_L_GetGeomType(LayerHandle));
                return m_featureType.Value;
            }
        }

        internal static FeatureType ToFeatureType(int wkbType)
        {
            bool is25D = (wkbType & 0x80000000) != 0 || (wkbType / 1000) % 2 == 1 || (wkbType / 1000) == 3;
            int flat = (wkbType & 0x7fffffff) % 1000;
            FeatureType ft;
            switch (flat)
            {
                case 1: // Point
                case 4: // MultiPoint
                    ft = FeatureType.MultiPoint;
                    break;
                case 2: // LineString
                case 5: // MultiLineString
                case 8: // CircularString
                case 9: // CompoundCurve
                case 11: // MultiCurve
                    ft = FeatureType.Polyline;
                    break;
                case 3: // Polygon
                case 6: // MultiPolygon
                case 10: // CurvePolygon
                case 12: // MultiSurface
                    ft = FeatureType.Polygon;
                    break;
                case 100: // None
                    return FeatureType.NoGeometry;
                default: // Unknown, GeometryCollection
                    return FeatureType.GeometryCollection;
            }
            return is25D ? ft | FeatureType.Has25D : ft;
        }

        /// <summary>
        /// Zeigt an, ob der räumliche Index (.qix) der Datei ungültig ist. GDAL prüft den Index selbst
        /// und übergeht einen ungültigen.
        /// </summary>
        public bool HasInvalidQix
        {
            get { return false; }
        }

        /// <summary>
        /// Name der Indexdatei (.qix) neben der Datei.
        /// </summary>
        public string QixFileName
        {
            get
            {
                string filename = m_dataset != null ? m_dataset.Filename : null;
                return string.IsNullOrEmpty(filename) ? null : System.IO.Path.ChangeExtension(filename, ".qix");
            }
        }

        /// <summary>
        /// Prüft, ob GDAL die Projektionsangabe (WKT, PROJ, EPSG) versteht.
        /// </summary>
        public static bool IsValidProjectionSetting(string projectionSetting)
        {
            NativeMethods.OGRRegisterAll();
            IntPtr hSRS = NativeMethods.CreateSpatialReference(projectionSetting);
            if (hSRS == IntPtr.Zero)
                return false;
            NativeMethods.OSRRelease(hSRS);
            return true;
        }

        #endregion

        #region Counting, extents, columns

        /// <summary>
        /// Die Anzahl aller Features: während einer Schleife über den zweiten Zugang, denn auf der
        /// eigenen Ebene gälte der Raumfilter der Schleife.
        /// </summary>
        public uint GetFeatureCount()
        {
            long n;
            lock (m_monitorGetFeature)
            {
                n = NativeMethods.OGR_L_GetFeatureCount(QueryLayerHandle, 1);
            }
            return n < 0 ? 0u : (uint)Math.Min(n, uint.MaxValue);
        }

        /// <summary>
        /// Ausdehnung der Ebene im gewünschten Koordinatensystem.
        /// </summary>
        public RectangleF GetExtents()
        {
            if (m_bUseLayerExtentCache && !m_rtCachedLayerExtent.IsEmpty)
                return m_rtCachedLayerExtent;
            var env = new double[4];
            if (NativeMethods.OGR_L_GetExtent(LayerHandle, env, 1) != 0)
                return RectangleF.Empty;
            RectangleF rect = TransformEnvelope(m_hTransform, env[0], env[2], env[1], env[3]);
            if (m_bUseLayerExtentCache)
                m_rtCachedLayerExtent = rect;
            return rect;
        }

        /// <summary>
        /// Projiziert ein Rechteck über Ecken und Kantenmitten um und gibt das umschließende Rechteck zurück.
        /// </summary>
        internal static RectangleF TransformEnvelope(IntPtr hTransform, double minX, double minY, double maxX, double maxY)
        {
            if (hTransform != IntPtr.Zero)
            {
                double midX = (minX + maxX) / 2, midY = (minY + maxY) / 2;
                var x = new[] { minX, maxX, maxX, minX, midX, maxX, midX, minX };
                var y = new[] { minY, minY, maxY, maxY, minY, midY, maxY, midY };
                if (NativeMethods.OCTTransform(hTransform, x.Length, x, y, null) != 0)
                {
                    minX = maxX = x[0];
                    minY = maxY = y[0];
                    for (int i = 1; i < x.Length; i++)
                    {
                        minX = Math.Min(minX, x[i]); maxX = Math.Max(maxX, x[i]);
                        minY = Math.Min(minY, y[i]); maxY = Math.Max(maxY, y[i]);
                    }
                }
            }
            return RectangleF.FromLTRB((float)minX, (float)minY, (float)maxX, (float)maxY);
        }

        /// <summary>
        /// Spalten der Ebene, mit den .NET-Typen der OGR-Felder. Eine Ebene ohne Felder bekommt die Spalte FID.
        /// </summary>
        public DataColumnCollection GetColumnDefinition()
        {
            if (m_dcc != null)
                return m_dcc;
            var table = new DataTable(m_layername);
            IntPtr hDefn = NativeMethods.OGR_L_GetLayerDefn(LayerHandle);
            int count = NativeMethods.OGR_FD_GetFieldCount(hDefn);
            for (int i = 0; i < count; i++)
            {
                IntPtr hField = NativeMethods.OGR_FD_GetFieldDefn(hDefn, i);
                string name = NativeMethods.PtrToUtf8(NativeMethods.OGR_Fld_GetNameRef(hField));
                Type type = OGRFieldTypeToType(NativeMethods.OGR_Fld_GetType(hField));
                if (type == typeof(Int32) && Configuration.ConvertAllNumericTypesToDouble)
                    type = typeof(double);
                string unique = name;
                for (int n = 2; table.Columns.Contains(unique); n++)
                    unique = name + "_" + n;
                table.Columns.Add(unique, type);
            }
            if (count == 0)
                table.Columns.Add(FidColumnName, typeof(string));
            m_dcc = table.Columns;
            return m_dcc;
        }

        /// <summary>
        /// Alle Werte einer Spalte, in der Reihenfolge der Features.
        /// </summary>
        public object[] GetData(uint column)
        {
            var list = new List<object>();
            ForEachFeature(RequiredFeatureInfos.Attributes, delegate (FeatureInfos fi)
            {
                list.Add(fi.GetData(column));
                return FeatureOperationResult.Continue;
            });
            return list.ToArray();
        }

        /// <summary>
        /// Feldwert <paramref name="column"/> eines Features, passend zu <see cref="GetColumnDefinition"/>.
        /// </summary>
        internal unsafe object GetFieldValue(OGRFeature* pFeature, uint column)
        {
            if (pFeature == null)
                return null;
            int fieldCount = NativeMethods.OGR_F_GetFieldCount((IntPtr)pFeature);
            if (fieldCount == 0 && column == 0)
                return GetFidColumnValue(pFeature);
            if (column >= fieldCount)
                throw new ArgumentOutOfRangeException("column");
            if (NativeMethods.OGR_F_IsFieldSetAndNotNull((IntPtr)pFeature, (int)column) == 0)
                return DBNull.Value;
            var typ = (OGRFieldType)NativeMethods.OGR_Fld_GetType(NativeMethods.OGR_F_GetFieldDefnRef((IntPtr)pFeature, (int)column));
            object value = InternalGetFieldValueCore(pFeature, column, typ, FieldEncoding);
            if (value is int && Configuration.ConvertAllNumericTypesToDouble)
                return (double)(int)value;
            return value;
        }

        #endregion

        #region Features

        /// <summary>
        /// Liest ein Feature über seine FID (oder null, wenn es keins gibt).
        /// </summary>
        public FeatureInfos GetFeatureInfos(FeatureID fid)
        {
            return GetFeatureInfos(fid, RequiredFeatureInfos.All);
        }

        public unsafe FeatureInfos GetFeatureInfos(FeatureID fid, RequiredFeatureInfos requiredFeatureInfos)
        {
            if (FeatureID.IsNullOrEmpty(fid) || fid.OgrFidValue == long.MaxValue)
                return null;
            IntPtr hFeature;
            lock (m_monitorGetFeature)
            {
                hFeature = NativeMethods.OGR_L_GetFeature(QueryLayerHandle, fid.OgrFidValue);
            }
            if (hFeature == IntPtr.Zero)
                return null;
            return CreateFeatureInfos(hFeature, requiredFeatureInfos);
        }

        public bool ContainsFID(FeatureID fid)
        {
            using (FeatureInfos fi = GetFeatureInfos(fid, RequiredFeatureInfos.FID))
            {
                return fi != null;
            }
        }

        private unsafe FeatureInfos CreateFeatureInfos(IntPtr hFeature, RequiredFeatureInfos requiredFeatureInfos)
        {
            var fi = new FeatureInfos(this, (OGRFeature*)hFeature, requiredFeatureInfos);
            if ((requiredFeatureInfos & (RequiredFeatureInfos.Geometry | RequiredFeatureInfos.Extents)) != 0)
                m_featureCache[fi.FID.OgrFidValue] = fi.Extent;
            return fi;
        }

        public void ForEachFeature(RequiredFeatureInfos requiredFeatureInfos, FeatureOperation callback)
        {
            ForEachFeatureCore(null, null, requiredFeatureInfos, callback);
        }

        /// <summary>
        /// Alle Features, deren Ausdehnung das Rechteck (im gewünschten Koordinatensystem) schneidet.
        /// </summary>
        public void ForEachFeatureIn(RectangleF rect, RequiredFeatureInfos requiredFeatureInfos, FeatureOperation callback)
        {
            RectangleF filter = TransformEnvelope(m_hInverseTransform, rect.Left, rect.Top, rect.Right, rect.Bottom);
            ForEachFeatureCore(filter, null, requiredFeatureInfos, callback);
        }

        /// <summary>
        /// Alle Features, die den Attributfilter (OGR-SQL-WHERE-Ausdruck) erfüllen.
        /// </summary>
        public void ForEachFeatureWith(string attributeFilter, RequiredFeatureInfos requiredFeatureInfos, FeatureOperation callback)
        {
            ForEachFeatureCore(null, attributeFilter, requiredFeatureInfos, callback);
        }

        /// <summary>
        /// Die schon gelesenen Features (mit FID und Ausdehnung), ohne die Datei erneut zu lesen.
        /// </summary>
        public void ForEachCachedFeature(FeatureOperation callback)
        {
            if (callback == null)
                throw new ArgumentNullException("callback");
            foreach (KeyValuePair<long, RectangleF> entry in new List<KeyValuePair<long, RectangleF>>(m_featureCache))
            {
                var fi = new FeatureInfos(this, new FeatureID(entry.Key), entry.Value);
                if ((callback(fi) & FeatureOperationResult.End) != 0)
                    break;
            }
        }

        /// <summary>
        /// Liest die Features der Ebene. Die Filter der Ebene werden gesetzt und danach wieder
        /// aufgehoben. Bei verschachteltem Aufruf oder Treibern ohne wahlfreien Zugriff werden die
        /// Features zuerst gelesen und dann übergeben, damit Abfragen im Callback das Lesen nicht stören.
        /// Liest schon eine Schleife auf der Ebene, wird über den zweiten Zugang gelesen
        /// (<see cref="QueryLayerHandle"/>); Abfragen (GetFeature) im Callback gehen ebenfalls dorthin.
        /// </summary>
        private void ForEachFeatureCore(RectangleF? spatialFilter, string attributeFilter, RequiredFeatureInfos requiredFeatureInfos, FeatureOperation callback)
        {
            if (callback == null)
                throw new ArgumentNullException("callback");
            bool nested = m_featureEnumerationReentrancyCnt.Value > 0;
            bool reading = Volatile.Read(ref m_nSequentialReads) > 0;
            bool buffered = nested || reading || NativeMethods.OGR_L_TestCapability(LayerHandle, NativeMethods.Utf8("RandomRead")) == 0;
            var buffer = buffered ? new List<FeatureInfos>() : null;

            m_featureEnumerationReentrancyCnt.Value++;
            RequiredFeatureInfos previous = m_currentRequiredFeatureInfos;
            m_currentRequiredFeatureInfos = requiredFeatureInfos;
            try
            {
                IntPtr hLayer;
                lock (m_monitorGetFeature)
                {
                    hLayer = reading ? QueryLayerHandle : LayerHandle;
                }
                bool onQueryLayer = hLayer != LayerHandle;
                lock (onQueryLayer ? m_monitorGetFeature : m_monitorEnumFeatures)
                {
                    if (spatialFilter.HasValue)
                    {
                        RectangleF r = spatialFilter.Value;
                        NativeMethods.OGR_L_SetSpatialFilterRect(hLayer, r.Left, r.Top, r.Right, r.Bottom);
                    }
                    if (attributeFilter != null && NativeMethods.OGR_L_SetAttributeFilter(hLayer, NativeMethods.Utf8(attributeFilter)) != 0)
                        throw new OGRException(Module1.GetLastErrorText(), true);
                    if (!buffered)
                        Interlocked.Increment(ref m_nSequentialReads);
                    try
                    {
                        NativeMethods.OGR_L_ResetReading(hLayer);
                        IntPtr hFeature;
                        while ((hFeature = NativeMethods.OGR_L_GetNextFeature(hLayer)) != IntPtr.Zero)
                        {
                            FeatureInfos fi = CreateFeatureInfos(hFeature, requiredFeatureInfos);
                            if (buffer != null)
                            {
                                buffer.Add(fi);
                                continue;
                            }
                            if ((callback(fi) & FeatureOperationResult.End) != 0)
                                break;
                        }
                    }
                    finally
                    {
                        if (spatialFilter.HasValue)
                            NativeMethods.OGR_L_SetSpatialFilter(hLayer, IntPtr.Zero);
                        if (attributeFilter != null)
                            NativeMethods.OGR_L_SetAttributeFilter(hLayer, null);
                        NativeMethods.OGR_L_ResetReading(hLayer);
                        if (!buffered)
                            Interlocked.Decrement(ref m_nSequentialReads);
                    }
                }

                if (buffer != null)
                {
                    foreach (FeatureInfos fi in buffer)
                    {
                        if ((callback(fi) & FeatureOperationResult.End) != 0)
                            break;
                    }
                }
            }
            finally
            {
                m_currentRequiredFeatureInfos = previous;
                m_featureEnumerationReentrancyCnt.Value--;
            }
        }

        /// <summary>
        /// Leert die Zwischenspeicher der Ebene (Ausdehnung, gelesene Features).
        /// </summary>
        private void ClearFeatureCache()
        {
            m_featureCache.Clear();
            m_rtCachedLayerExtent = RectangleF.Empty;
        }

        #endregion

        #region Representative points

        /// <summary>
        /// Der für die FID gespeicherte Repräsentativpunkt, oder PointF.Empty.
        /// </summary>
        public PointF GetRepresentativePoint(FeatureID fid)
        {
            PointF pt;
            if (fid != null && m_representativePoints.TryGetValue(fid, out pt))
                return pt;
            return PointF.Empty;
        }

        public void SetRepresentativePoint(FeatureID fid, PointF pt)
        {
            if (fid == null)
                throw new ArgumentNullException("fid");
            m_representativePoints[fid] = pt;
        }

        #endregion
    }
}
