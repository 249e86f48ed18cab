/*
 * Creates one layer in a data source under construction and writes its fields and features. The
 * constructor takes the dataset from the data source creator, adds a Shapefile ENCODING option
 * when needed, creates the layer with the creator's spatial reference, and keeps the layer pointer
 * in its own native state. AddColumn defines fields in order. Each AddFeature overload builds an
 * OGR geometry and passes it to WriteFeature, which fills a temporary feature by field index,
 * attaches an optional style string and inserts the feature. Sync flushes the layer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using BriveVik.Drawing;
using BriveVik.Geometry;
using BriveVik.OGRWrapper.Implementation;

namespace BriveVik.OGRWrapper
{
    partial class OGRLayerCreator
    {
        private FeatureType m_featureType;
        /// <summary>
        /// Records the .NET type passed to each successful AddColumn, in field order.
        /// </summary>
        private readonly List<Type> m_columnTypes = new List<Type>();

        /// <summary>
        /// Legt die Ebene <paramref name="layername"/> in der Datenquelle an.
        /// </summary>
        internal unsafe OGRLayerCreator(OGRDataSourceCreator dataSourceCreator, string layername, FeatureType featureType, IDictionary<string, object> creationOptions)
        {
            InitVars();
            m_pDataSourceCreator = dataSourceCreator;
            m_layername = layername;
            m_featureType = featureType;

            // Throws ObjectDisposedException if the data source creator was already closed.
            GDALDataset* pDataset = dataSourceCreator.GetState()->pDataset;
            m_nativeState = new OGRDataSourceCreatorNativeStateHandle((IntPtr)NativeMethods.New((ulong)sizeof(COGRDataSourceCreatorNativeState)));
            COGRDataSourceCreatorNativeState* pState = m_nativeState.ToCOGRDataSourceCreatorNativeState();
            // The dataset belongs to the data source creator, which closes it; this state only holds the layer.

            var options = creationOptions != null ? new Dictionary<string, object>(creationOptions) : new Dictionary<string, object>();
            // This applies only to the Shapefile driver and only when the caller set no ENCODING.
            // For example, UTF-8 gives the WebName utf-8, which is written as ENCODING=UTF-8.
            if (dataSourceCreator.Encoding != null && !options.ContainsKey("ENCODING")
                && NativeMethods.PtrToUtf8(NativeMethods.GDALGetDriverShortName(NativeMethods.GDALGetDatasetDriver((IntPtr)pDataset))) == "ESRI Shapefile")
                options["ENCODING"] = dataSourceCreator.Encoding.WebName.ToUpperInvariant();

            IntPtr hSRS = NativeMethods.CreateSpatialReference(dataSourceCreator.SpatialReference);
            IntPtr hOptions = OGRDataSourceCreator.ToOptions(options);
            try
            {
                IntPtr hLayer = NativeMethods.GDALDatasetCreateLayer((IntPtr)pDataset, NativeMethods.Utf8(layername), hSRS, ToWkbType(featureType), hOptions);
                if (hLayer == IntPtr.Zero)
                    throw new OGRException("Die Ebene " + layername + " konnte nicht angelegt werden: " + Module1.GetLastErrorText(), true);
                pState->pLayer = (OGRLayer*)hLayer;
            }
            finally
            {
                NativeMethods.CSLDestroy(hOptions);
                // Released after the create call in every case. It is skipped when no spatial
                // reference handle was made.
                if (hSRS != IntPtr.Zero)
                    NativeMethods.OSRRelease(hSRS);
            }
        }

        private static int ToWkbType(FeatureType featureType)
        {
            // The 2.5D flag is masked off, so Point|Has25D maps to the same code as Point.
            // Polyline and both polygon types are always written as their multi forms, and unknown
            // types give 0.
            switch (featureType & ~FeatureType.Has25D)
            {
                case FeatureType.Point:
                    return 1;
                case FeatureType.MultiPoint:
                    return 4;
                case FeatureType.Polyline:
                    return 5; // MultiLineString
                case FeatureType.Polygon:
                case FeatureType.MultiPolygon:
                    return 6; // MultiPolygon
                case FeatureType.Nongeometric:
                    return 100;
                default:
                    return 0;
            }
        }

        private unsafe IntPtr LayerHandle
        {
            get { return (IntPtr)GetState()->pLayer; }
        }

        /// <summary>
        /// Die Spalten, die die neue Ebene schon hat (manche Treiber geben z.B. Name und Description vor).
        /// </summary>
        public DataColumnCollection GetColumns()
        {
            // The columns belong to a new DataTable, so changing them does not alter the layer.
            // Each field name and OGR type is converted through Layer.OGRFieldTypeToType.
            var table = new DataTable(m_layername);
            IntPtr hDefn = NativeMethods.OGR_L_GetLayerDefn(LayerHandle);
            int count = NativeMethods.OGR_FD_GetFieldCount(hDefn);
            for (int i = 0; i < count; i++)
            {
                IntPtr hField = NativeMethods.OGR_FD_GetFieldDefn(hDefn, i);
                table.Columns.Add(NativeMethods.PtrToUtf8(NativeMethods.OGR_Fld_GetNameRef(hField)), Layer.OGRFieldTypeToType(NativeMethods.OGR_Fld_GetType(hField)));
            }
            return table.Columns;
        }

        /// <summary>
        /// Legt ein Feld an. Ganzzahlen werden Integer/Integer64, Gleitkommazahlen Real, Datumswerte Date, alles andere Text.
        /// </summary>
        public void AddColumn(string columnName, Type dataType, int width)
        {
            OGRFieldType type;
            // uint goes to Integer64 because values such as 4000000000 exceed the Int32 range.
            // decimal and float become Real, and any unlisted type, including bool, becomes
            // String.
            if (dataType == typeof(short) || dataType == typeof(int) || dataType == typeof(ushort) || dataType == typeof(byte) || dataType == typeof(sbyte))
                type = OGRFieldType.Integer;
            else if (dataType == typeof(long) || dataType == typeof(uint) || dataType == typeof(ulong))
                type = OGRFieldType.Integer64;
            else if (dataType == typeof(double) || dataType == typeof(float) || dataType == typeof(decimal))
                type = OGRFieldType.Real;
            else if (dataType == typeof(DateTime))
                type = OGRFieldType.Date;
            else
                type = OGRFieldType.String;

            IntPtr hField = NativeMethods.OGR_Fld_Create(NativeMethods.Utf8(columnName), (int)type);
            try
            {
                // A width of zero or less leaves the driver default in place. Date fields never
                // get a width.
                if (width > 0 && type != OGRFieldType.Date)
                    NativeMethods.OGR_Fld_SetWidth(hField, width);
                // The approximate flag is set, which lets the driver adjust the definition it
                // cannot store exactly. The field definition is destroyed in the finally block
                // because the layer keeps its own copy.
                if (NativeMethods.OGR_L_CreateField(LayerHandle, hField, 1) != 0)
                    throw new OGRException("Das Feld " + columnName + " konnte nicht angelegt werden: " + Module1.GetLastErrorText(), true);
            }
            finally
            {
                NativeMethods.OGR_Fld_Destroy(hField);
            }
            // This is reached only when the field was created, so the list stays aligned with the
            // layer's field order.
            m_columnTypes.Add(dataType);
        }

        /// <summary>Punkt(e): ein Punkt wird Point, mehrere werden MultiPoint.</summary>
        public void AddFeature(PointF[] points, object[] data, FeatureStyleProperties style)
        {
            if (points == null)
                throw new ArgumentNullException("points");
            IntPtr hGeom;
            // Exactly one point gives a Point. Any other count, including an empty array, gives a
            // MultiPoint.
            if (points.Length == 1)
            {
                hGeom = NativeMethods.OGR_G_CreateGeometry(1);
                NativeMethods.OGR_G_SetPoint_2D(hGeom, 0, points[0].X, points[0].Y);
            }
            else
            {
                hGeom = NativeMethods.OGR_G_CreateGeometry(4);
                foreach (PointF p in points)
                {
                    IntPtr hPoint = NativeMethods.OGR_G_CreateGeometry(1);
                    NativeMethods.OGR_G_SetPoint_2D(hPoint, 0, p.X, p.Y);
                    // The child geometry now belongs to the multipoint, so it is freed together
                    // with hGeom.
                    NativeMethods.OGR_G_AddGeometryDirectly(hGeom, hPoint);
                }
            }
            WriteFeature(hGeom, data, style);
        }

        /// <summary>Linien als MultiLineString.</summary>
        public void AddFeature(PolylineF[] lines, object[] data, FeatureStyleProperties style)
        {
            if (lines == null)
                throw new ArgumentNullException("lines");
            IntPtr hGeom = NativeMethods.OGR_G_CreateGeometry(5);
            // Each PolylineF becomes one member of the MultiLineString, and the collection takes
            // ownership of it.
            foreach (PolylineF line in lines)
                NativeMethods.OGR_G_AddGeometryDirectly(hGeom, OgrGeometryBuilder.FromPoints(line.Points, 2, false));
            WriteFeature(hGeom, data, style);
        }

        /// <summary>Fläche(n) als MultiPolygon.</summary>
        public void AddFeature(PolyPolygonF poly, object[] data, FeatureStyleProperties style)
        {
            if (poly == null)
                throw new ArgumentNullException("poly");
            WriteFeature(OgrGeometryBuilder.FromPolyPolygon(poly), data, style);
        }

        /// <summary>
        /// Schreibt ein Feature mit Geometrie, Feldwerten (in der Reihenfolge der Felder) und Stil.
        /// </summary>
        private void WriteFeature(IntPtr hGeom, object[] data, FeatureStyleProperties style)
        {
            IntPtr hLayer = LayerHandle;
            IntPtr hFeature = NativeMethods.OGR_F_Create(NativeMethods.OGR_L_GetLayerDefn(hLayer));
            try
            {
                // The geometry is copied into the feature, which is why hGeom is still destroyed
                // in the finally block.
                NativeMethods.OGR_F_SetGeometry(hFeature, hGeom);
                int fieldCount = NativeMethods.OGR_F_GetFieldCount(hFeature);
                if (data != null)
                {
                    // Values are matched to fields by position. Extra values beyond the field
                    // count are ignored, and fields without a value stay unset.
                    for (int i = 0; i < data.Length && i < fieldCount; i++)
                        SetField(hFeature, i, data[i]);
                }
                if (style != null && !style.IsEmpty)
                {
                    string styleString = style.ToStyleString();
                    // Each distinct style string is recorded once as a key, however many features
                    // use it.
                    m_usedStyles[styleString] = true;
                    NativeMethods.OGR_F_SetStyleString(hFeature, NativeMethods.Utf8(styleString));
                }
                // The layer stores its own copy of the feature, so the temporary feature and
                // geometry are freed whether the insert succeeds or throws.
                if (NativeMethods.OGR_L_CreateFeature(hLayer, hFeature) != 0)
                    throw new OGRException(Module1.GetLastErrorText(), true);
            }
            finally
            {
                NativeMethods.OGR_F_Destroy(hFeature);
                NativeMethods.OGR_G_DestroyGeometry(hGeom);
            }
        }

        private static void SetField(IntPtr hFeature, int i, object value)
        {
            if (value == null || value is DBNull)
                return;
            // The conversion follows the field's actual OGR type, which the driver may have
            // changed from the type that AddColumn requested.
            var type = (OGRFieldType)NativeMethods.OGR_Fld_GetType(NativeMethods.OGR_F_GetFieldDefnRef(hFeature, i));
            switch (type)
            {
                case OGRFieldType.Integer:
                    // Conversion uses the invariant culture, so the string "3.5" becomes 3.5. A
                    // value outside the Int32 range makes Convert throw.
                    NativeMethods.OGR_F_SetFieldInteger(hFeature, i, Convert.ToInt32(value, CultureInfo.InvariantCulture));
                    break;
                case OGRFieldType.Integer64:
                    NativeMethods.OGR_F_SetFieldInteger64(hFeature, i, Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    break;
                case OGRFieldType.Real:
                    NativeMethods.OGR_F_SetFieldDouble(hFeature, i, Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    break;
                case OGRFieldType.Date:
                case OGRFieldType.DateTime:
                    // Only DateTime values are split into components. Milliseconds are dropped and
                    // the time zone flag is 0. Any other value falls through to text.
                    if (value is DateTime)
                    {
                        var d = (DateTime)value;
                        NativeMethods.OGR_F_SetFieldDateTime(hFeature, i, d.Year, d.Month, d.Day, d.Hour, d.Minute, d.Second, 0);
                        break;
                    }
                    goto default;
                default:
                    // Text is formatted with the current culture, so under a German culture the
                    // double 1.5 is written as 1,5.
                    NativeMethods.OGR_F_SetFieldString(hFeature, i, NativeMethods.Utf8(Convert.ToString(value, CultureInfo.CurrentCulture)));
                    break;
            }
        }

        /// <summary>Schreibt die Ebene auf die Platte.</summary>
        internal unsafe void Sync()
        {
            // Does nothing after the layer state was released or when no layer pointer is set, so
            // Save stays safe after a failed construction.
            if (!m_nativeState.IsInvalid && GetState()->pLayer != null)
                NativeMethods.OGR_L_SyncToDisk(LayerHandle);
        }
    }
}
