/*
 * A read-only calculated double column. For each row it reads the key column, looks the key up in
 * a lazily built key-to-point dictionary, and returns the point's Y for latitude or X for
 * longitude. The dictionary is filled from the WGS84-converted elements of a structure, or, for an
 * analysis without a map-based layer, from the analysis layer's virtual children projected through
 * the enclosing geographic area. Changing the source, the mode or the key column drops the
 * dictionary through ResetList, so the next read rebuilds it. The key column, the mode and the
 * show flag are stored as XML attributes ahead of the base class content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Coordinates;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Maps.Analysis.Data.CalculatedColumns {
    /// <summary>
    /// Gibt je Zeile die geographische Breite oder Länge (WGS84) des repräsentativen Punkts des
    /// Elements, dessen Schlüssel in der Schlüsselspalte steht. Quelle ist eine Analyse, eine
    /// Ebene oder eine geographische Struktur.
    /// </summary>
    [DefaultResourceClass(typeof(CalculatedColumns_Resources))]
    public class RepresentativePointColumn : CalculatedColumn {
        public enum LatLonModes {
            Lat,
            Lon
        }

        public enum ShowKeyColumnNameModes {
            No,
            Yes
        }

        #region Felder
        /// <summary>
        /// This can be any object. FillCache handles Analysis, GeographicLayer and
        /// IGeographicStructure, and leaves the cache empty for anything else.
        /// </summary>
        private object m_source;
        private LatLonModes m_latLonMode = LatLonModes.Lat;
        private string m_keyColName;
        private ShowKeyColumnNameModes m_showKeyColumnName = ShowKeyColumnNameModes.No;
        /// <summary>
        /// Null until Datencache is first read, and null again after each ResetList. Keys are
        /// compared through LTGeneralKeyComparer rather than default equality.
        /// </summary>
        private Dictionary<object, Drawing.PointF> m_datencache;
        #endregion

        #region Konstruktoren
        /// <summary>
        /// Runs once before the type is first used, so the registration happens a single time for
        /// all instances.
        /// </summary>
        static RepresentativePointColumn() {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(RepresentativePointColumn));
        }

        public RepresentativePointColumn() : base(null, CalculatedColumns_Resources.RepresentativePointColumn, typeof(double)) {
        }
        #endregion

        /// <summary>
        /// Clears the subscribers before the base dispose, so the disposed column no longer
        /// references or notifies them.
        /// </summary>
        public override void Dispose() {
            PropertyChanged = null;
            base.Dispose();
        }

        protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor() {
            return new RepresentativePointColumnPropertyDescriptor(this, typeof(double));
        }

        #region Eigenschaften
        /// <summary>
        /// Analyse, Ebene oder geographische Struktur, deren Elemente die Punkte liefern
        /// </summary>
        [Browsable(false)]
        public object Source {
            get { return m_source; }
            // Reference comparison. A new source clears the cache before PropertyChanged is
            // raised, so handlers that read values already get points from the new source.
            set {
                if(m_source == value) return;
                m_source = value;
                ResetList();
                RaisePropertyChanged(nameof(Source));
            }
        }

        /// <summary>
        /// Analyses, geographic layers and geographic structures can give points.
        /// </summary>
        public virtual bool IsValidSource(object source) {
            if(source == null) return false;
            return source is Analysis || source is GeographicLayer || source is IGeographicStructure;
        }

        /// <summary>
        /// Breite oder Länge; the factory creates one column of each.
        /// </summary>
        [Browsable(false)]
        public LatLonModes LatLonMode {
            get { return m_latLonMode; }
            set {
                if(m_latLonMode == value) return;
                m_latLonMode = value;
                ResetList();
                RaisePropertyChanged(nameof(LatLonMode));
            }
        }

        /// <summary>
        /// Name der Spalte, welche für die Zuordnung verwendet wird
        /// </summary>
        [TypeConverter(typeof(BriveVik.Data.Common.Converter.ColumnTypeConverter))]
        [CategoryRes("Bezug")]
        [LTPropertyRes("Schluesselspalte", Order = 11)]
        public string KeyColumnName {
            get { return m_keyColName; }
            set {
                // String comparison is by value, so assigning the same name again does not reset
                // the cache.
                if(m_keyColName == value) return;
                m_keyColName = value;
                ResetList();
                RaisePropertyChanged(nameof(KeyColumnName));
            }
        }

        /// <summary>
        /// Yes when the key column was taken from the source's own definition.
        /// </summary>
        [Browsable(false)]
        public ShowKeyColumnNameModes ShowKeyColumnName {
            get { return m_showKeyColumnName; }
            set {
                // Unlike the other setters, this one does not reset the list, because the flag
                // takes no part in computing the values.
                if(m_showKeyColumnName == value) return;
                m_showKeyColumnName = value;
                RaisePropertyChanged(nameof(ShowKeyColumnName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Resolved by name on every read. It is null when there is no data source, no name or no
        /// such column, and then every value is DBNull.
        /// </summary>
        private PropertyDescriptor KeyColumn {
            get {
                if(DataSource == null || string.IsNullOrEmpty(KeyColumnName)) return null;
                var col = DataSource.Columns[KeyColumnName];
                return col == null ? null : col.PropertyDescriptor;
            }
        }
        #endregion

        /// <summary>
        /// The cache is dropped before the base reset, so any value read afterwards rebuilds it
        /// from the current source.
        /// </summary>
        protected override void ResetList() {
            m_datencache = null;
            base.ResetList();
        }

        #region Implementation
        private class RepresentativePointColumnPropertyDescriptor : CalculatedColumnPropertyDescriptor {
            private RepresentativePointColumn m_column;

            public RepresentativePointColumnPropertyDescriptor(RepresentativePointColumn column, Type rowType) : base(column, rowType) {
                m_column = column;
            }

            /// <summary>
            /// Example: a key cached as (13.4, 52.5) gives 52.5 in Lat mode and 13.4 in Lon mode. A
            /// key without an entry, or one whose point reports IsEmpty, gives DBNull.
            /// </summary>
            protected override object GetCalculatedValue(object row) {
                if(m_column == null || m_column.Source == null) return DBNull.Value;
                var keyColumn = m_column.KeyColumn;
                if(keyColumn == null) return DBNull.Value;
                var cache = m_column.Datencache;
                var key = keyColumn.GetValue(row);
                // Null and DBNull keys are rejected before the lookup, because
                // Dictionary.TryGetValue throws on a null key.
                if(key == null || key == DBNull.Value) return DBNull.Value;
                Drawing.PointF pt;
                if(!cache.TryGetValue(key, out pt) || pt.IsEmpty) return DBNull.Value;
                // The float coordinate is widened to double, the value type the column declares.
                return m_column.LatLonMode == LatLonModes.Lat ? (double)pt.Y : (double)pt.X;
            }

            protected override void SetCalculatedValue(object row, object value) {
                // The column is read-only, so any attempt to write a value throws.
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Key to WGS84 point (X = Länge, Y = Breite); built on first use, dropped by ResetList.
        /// </summary>
        private Dictionary<object, Drawing.PointF> Datencache {
            get {
                if(m_datencache == null) {
                    // The cache is filled in a local and assigned only afterwards, so an exception
                    // in FillCache leaves m_datencache null and the next read retries.
                    var cache = new Dictionary<object, Drawing.PointF>(BriveVik.Common.Comparison.LTGeneralKeyComparer.Instance);
                    FillCache(cache);
                    m_datencache = cache;
                }
                return m_datencache;
            }
        }

        private void FillCache(Dictionary<object, Drawing.PointF> cache) {
            var source = Source;
            // A map-based analysis with a layer is handled like that layer. Any other analysis
            // takes its points from the symbols on its analysis layer instead.
            if(source is Analysis) {
                var mba = source as MapBasedAnalysis;
                if(mba != null && mba.Layer != null) {
                    source = mba.Layer;
                } else {
                    FillFromVirtualChilds(cache, ((Analysis)source).AnalyseLayer);
                    return;
                }
            }

            var gl = source as GeographicLayer;
            // A geographic layer contributes its logical layer when that is a structure. Otherwise
            // the source itself must be a structure, or nothing is cached.
            var structure = gl != null ? gl.LogicalLayer as IGeographicStructure : source as IGeographicStructure;
            if(structure == null || structure.Elements == null) return;

            foreach(ILayerElement lel in structure.Elements) {
                // The first element with a given key wins. Elements with a null key or invalid
                // coordinates are skipped.
                if(lel == null || lel.Key == null || cache.ContainsKey(lel.Key)) continue;
                var gc = new ElementGeoCoordinate(lel);
                if(!gc.IsValid()) continue;
                cache[lel.Key] = gc.ToPoint(SpatialReference.LatLonWGS84);
            }
        }

        /// <summary>
        /// Symbols of an analysis layer: their pivots are in the coordinates of the geographic
        /// area that holds the layer, whose projection gives lat/lon.
        /// </summary>
        private static void FillFromVirtualChilds(Dictionary<object, Drawing.PointF> cache, WindowlessComponent analyseLayer) {
            var vcp = analyseLayer as IVirtualChildProvidingLayer;
            if(vcp == null) return;

            GeographicArea area = null;
            // Walks up the parents to the nearest GeographicArea. Without one, or without its
            // projection object, the cache stays empty.
            for(var p = analyseLayer.Parent; p != null && area == null; p = p.Parent)
                area = p as GeographicArea;
            var proj = area?.ProjectionObject;
            if(proj == null) return;

            for(var i = 0; i < vcp.VChildCount; i++) {
                var vchild = vcp.GetVChild(i);
                if(vchild == null || vchild.Key == null || cache.ContainsKey(vchild.Key)) continue;
                // As with layer elements, children with duplicate keys keep the first entry, and
                // children with a null key are skipped.
                cache[vchild.Key] = proj.Transform(vchild.Location.Pivot);
            }
        }

        public override void ReadXml(XmlReader reader) {
            var helper = new LTXmlReaderHelper(reader);
            // Missing attributes fall back to the current values, and a mode text that fails to
            // parse leaves the mode as it is. The setters run, so each real change resets the
            // cache and raises PropertyChanged.
            KeyColumnName = helper.GetAttribute(nameof(KeyColumnName), KeyColumnName);
            LatLonModes mode;
            if(Enum.TryParse(helper.GetAttribute(nameof(LatLonMode), LatLonMode.ToString()), out mode))
                LatLonMode = mode;
            ShowKeyColumnNameModes show;
            if(Enum.TryParse(helper.GetAttribute(nameof(ShowKeyColumnName), ShowKeyColumnName.ToString()), out show))
                ShowKeyColumnName = show;
            // The base class content is read from the child elements after the attributes,
            // matching the order WriteXml uses.
            helper.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer) {
            var helper = new LTXmlWriterHelper(writer);
            // Attributes go first, because an XmlWriter accepts attributes only before the element
            // content that WriteBaseClass emits.
            helper.WriteAttributeString(nameof(KeyColumnName), KeyColumnName);
            helper.WriteAttributeString(nameof(LatLonMode), LatLonMode.ToString());
            helper.WriteAttributeString(nameof(ShowKeyColumnName), ShowKeyColumnName.ToString());
            helper.WriteBaseClass(base.WriteXml);
        }
        #endregion
    }
}
