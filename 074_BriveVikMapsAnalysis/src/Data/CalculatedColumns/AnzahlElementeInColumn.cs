/*
 * Provides a calculated column that gives each data row a count of analysis points lying inside
 * one element of a geographic layer, where the element is looked up by the row's key column value.
 * Counts are built lazily into a dictionary by Validate, reached through Datencache, and shared by
 * all rows. ResetList drops that dictionary whenever Layer, Analyse or KeyColumnName changes, the
 * layer's physical map changes, the analysis changes, or its analysis layer reports a flagged
 * change. The nested property descriptor reads the dictionary and yields DBNull whenever a
 * prerequisite or an entry is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces.ControlBehaviour;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Geometry;
using BriveVik.Maps.Analysis.Layers;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Maps.Analysis.Data.CalculatedColumns {
    [DefaultResourceClass(typeof(CalculatedColumns_Resources))]
    public class AnzahlElementeInColumn : CalculatedColumn {
        #region Felder
        private GeographicLayer m_layer;
        private Analysis m_analyse;
        /// <summary>
        /// Remembers the analysis layer that currently holds our Changed handler, so the handler
        /// can be removed from that same object after Analyse switches to another layer.
        /// </summary>
        private ILTComponent m_currentAnalyseLayer;
        private string m_keyColName;
        /// <summary>
        /// Null means the counts are stale; otherwise it maps each distinct key value to its point
        /// count, using LTGeneralKeyComparer for key equality.
        /// </summary>
        private Dictionary<object, int> m_datencache;
        #endregion

        #region Konstruktoren
        /// <summary>
        /// Registers the type with LtPropertySpecTypeDescriptionProvider once, before any instance
        /// is created.
        /// </summary>
        static AnzahlElementeInColumn() {
            LtPropertySpecTypeDescriptionProvider.Register(typeof(AnzahlElementeInColumn));
        }
        /// <summary>
        /// The column is declared with value type double, while the integer format setting controls
        /// how the counts are shown.
        /// </summary>
        public AnzahlElementeInColumn() : base(null, CalculatedColumns_Resources.AnzahlElementeInDefCaption, typeof(double)) {
            TypeConverter = new BriveVik.Data.FormatSettings.GanzzahlFormatSetting();
        }
        public AnzahlElementeInColumn(DataSourceBase ds) : this() { DataSource = ds; }
        #endregion
        #region Dispose
        /// <summary>
        /// Unsubscribes from the layer, analysis and analysis layer, then clears this column's own
        /// event handlers before the base class disposes.
        /// </summary>
        public override void Dispose() {
            DetachLayer();
            DetachAnalyse();
            LayerChanged = null;
            AnalyseChanged = null;
            KeyColumnNameChanged = null;
            base.Dispose();
        }
        #endregion
        /// <summary>
        /// The base class uses this descriptor to compute each row's value, so GetCalculatedValue
        /// below is where the counting result is read.
        /// </summary>
        protected override CalculatedColumnPropertyDescriptor CreateCalculatedColumnPropertyDescriptor() {
            return new AnzahlElementeInColumnPropertyDescriptor(this, typeof(int));
        }
        #region Eigenschaften
        #region Layer
        /// <summary>
        /// Layer, in dem die Punkte enthalten sein müssen
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(WindowlessComponents.TypeConverter.WindowlessTypedComponentConverter<GeographicLayer>))]
        [CategoryRes("Bezug")]
        [LTPropertyRes("Ebene", Order = 10)]
        [WindowlessComponents.TypeConverter.WindowlessComponentEnumerator("LayerEnumerator")]
        [System.ComponentModel.Editor(typeof(WindowlessComponents.TypeEditor.WindowlessComponentTypeEditor), typeof(Drawing.Design.LTTypeEditor))]
        public GeographicLayer Layer {
            get { return m_layer; }
            set {
                if(m_layer == value) return;
                // Detaching before the field is overwritten removes the handler from the old
                // layer, not from the new one.
                DetachLayer();
                m_layer = value;
                AttachLayer();
                LayerChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Layer)));
                ResetList();
            }
        }
        private void DetachLayer() {
            if(m_layer == null) return;
            // Only logical layers implementing IPhysicalMapBound are watched; with any other
            // layer, physical map changes do not invalidate the counts.
            var pmb = m_layer.LogicalLayer as IPhysicalMapBound;
            if(pmb != null) pmb.PhysicalMapChanged -= pmb_PhysicalMapChanged;
        }
        private void AttachLayer() {
            if(m_layer == null) return;
            var pmb = m_layer.LogicalLayer as IPhysicalMapBound;
            if(pmb != null) pmb.PhysicalMapChanged += pmb_PhysicalMapChanged;
        }
        /// <summary>
        /// A different physical map can move the element shapes, so the cached counts are
        /// discarded.
        /// </summary>
        private void pmb_PhysicalMapChanged(object sender, System.EventArgs e) { ResetList(); }
        /// <summary>
        /// Tritt auf, wenn sich die Eigenschaft Layer geändert hat
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler LayerChanged;
        /// <summary>
        /// Layer, in dem die Punkte enthalten sein sollen, bereitstellen
        /// </summary>
        public IEnumerable<GeographicLayer> LayerEnumerator { get; set; }
        #endregion // Layer
        #region Analyse
        /// <summary>
        /// Referenziert die Analyse, welche die Punkte liefert
        /// </summary>
        public Analysis Analyse {
            get { return m_analyse; }
            set {
                if(m_analyse == value) return;
                // Follows the same order as the Layer setter: unsubscribe from the old analysis,
                // assign, subscribe, notify, then invalidate.
                DetachAnalyse();
                m_analyse = value;
                AttachAnalyse();
                AnalyseChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(Analyse)));
                ResetList();
            }
        }
        private void DetachAnalyse() {
            if(m_analyse == null) return;
            m_analyse.Changed -= m_analyse_Changed;
            DetachAnalyselayer();
        }
        private void AttachAnalyse() {
            if(m_analyse == null) return;
            m_analyse.Changed += m_analyse_Changed;
            // Captures the analysis layer at attach time so that DetachAnalyselayer can later
            // unsubscribe from exactly this instance.
            m_currentAnalyseLayer = m_analyse.AnalyseLayer;
            AttachAnalyselayer();
        }
        private void DetachAnalyselayer() {
            if(m_currentAnalyseLayer == null) return;
            m_currentAnalyseLayer.Changed -= m_currentAnalyseLayer_Changed;
        }
        private void AttachAnalyselayer() {
            if(m_currentAnalyseLayer == null) return;
            m_currentAnalyseLayer.Changed += m_currentAnalyseLayer_Changed;
        }
        /// <summary>
        /// The analysis may now expose a different AnalyseLayer, so the handler is moved to the new
        /// layer before the counts are reset.
        /// </summary>
        private void m_analyse_Changed(object sender, LTComponentChangedEventArgs e) {
            DetachAnalyselayer();
            m_currentAnalyseLayer = m_analyse.AnalyseLayer;
            AttachAnalyselayer();
            ResetList();
        }
        private void m_currentAnalyseLayer_Changed(object sender, LTComponentChangedEventArgs e) {
            // Only notifications whose Category has bit 0x20000 set invalidate the cache; every
            // other change to the analysis layer is ignored.
            if(((int)e.Category & 0x20000) != 0x20000) return;
            ResetList();
        }

        /// <summary>
        /// Collects this column's computed value for each row of the data source, in row order.
        /// </summary>
        private List<object> GetCurrentState() {
            var result = new List<object>();
            foreach(var row in DataSource.Rows) {
                result.Add(PropertyDescriptor.GetValue(row));
            }
            return result;
        }

        /// <summary>
        /// Tritt auf, wenn die Eigenschaft Analyse geändert ist
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler AnalyseChanged;
        /// <summary>
        /// analyse für Schlüsselspaltenwerte bereitstellen
        /// </summary>
        public System.Collections.IEnumerator AnalysisEnumerator { get; set; }
        #endregion // Analyse
        #region KeyColumn
        /// <summary>
        /// Name der Spalte, welche für die Zuordnung verwendet wird
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(BriveVik.Data.Common.Converter.ColumnTypeConverter))]
        [CategoryRes("Bezug")]
        [LTPropertyRes("Schluesselspalte", Order = 11)]
        public string KeyColumnName {
            get { return m_keyColName; }
            set {
                // Changing the key column raises the event and invalidates the cache, so counts are
                // rebuilt for the new column's values.
                if(m_keyColName == value) return;
                m_keyColName = value;
                KeyColumnNameChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(KeyColumnName)));
                ResetList();
            }
        }
        /// <summary>
        /// Tritt auf, wenn die Eigenschaft KeyColumnName geändert wurde
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler KeyColumnNameChanged;
        /// <summary>
        /// Looks the column up by name on every access and yields null when the data source has no
        /// column with that name.
        /// </summary>
        private System.ComponentModel.PropertyDescriptor KeyColumn {
            get {
                var col = DataSource.Columns[KeyColumnName];
                return col == null ? null : col.PropertyDescriptor;
            }
        }
        #endregion

        internal Dictionary<object, int> Datencache {
            get {
                // Reading this property builds the cache if needed, but it can still return null
                // when Validate decides not to build one.
                Validate();
                return m_datencache;
            }
        }
        #endregion // Eigenschaften

        protected override void ResetList() {
            // The cache is cleared before the base reset, so the next read after the reset
            // rebuilds the counts.
            m_datencache = null;
            base.ResetList();
        }

        #region Implementation

        private class AnzahlElementeInColumnPropertyDescriptor : CalculatedColumn.CalculatedColumnPropertyDescriptor {
            AnzahlElementeInColumn m_liegtInColumn;
            public AnzahlElementeInColumnPropertyDescriptor(AnzahlElementeInColumn column, System.Type rowType)
                : base(column, rowType) {
                m_liegtInColumn = column;
            }
            protected override object GetCalculatedValue(object row) {
                // The Analyse check must pass before Datencache is touched, because Validate
                // dereferences Analyse.AnalyseLayer without a null check.
                if(m_liegtInColumn.IsNullOrDeleted() || m_liegtInColumn.Hidden || m_liegtInColumn.Layer == null || m_liegtInColumn.KeyColumn == null || m_liegtInColumn.Analyse == null) return System.DBNull.Value;
                if(m_liegtInColumn.Datencache == null) return System.DBNull.Value;
                var val = m_liegtInColumn.KeyColumn.GetValue(row);
                int result;
                // A key found in the cache returns its count, which is 0 when the layer has no
                // matching element; a key absent from the cache gives DBNull.
                if(m_liegtInColumn.Datencache.TryGetValue(val, out result)) return result;
                return System.DBNull.Value;
            }
            protected override void SetCalculatedValue(object row, object value) {
                // Counts are derived values only, so writing to the column is rejected.
                throw new System.NotSupportedException();
            }
        }

        #region ValidateCache
        private IEnumerable<object> KeyValues {
            // Yields one key value per row, duplicates included; Validate removes the duplicates.
            get { foreach(var row in ((BriveVik.Data.Common.Column)this).DataSource.Rows) yield return KeyColumn.GetValue(row); }
        }
        /// <summary>
        /// Queries the tree by bounding box first, then tests each candidate exactly. For example,
        /// 5 points in the box with 3 inside the polygon give 3. A null or empty shape gives 0.
        /// </summary>
        private static int GetAnzChildsIn(M2DTree pointTree, PolyPolygonF shape) {
            if(shape == null || shape.IsEmpty) return 0;
            var result = 0;
            foreach(IPointF pt in pointTree.getPointsInRect(shape.BoundingBox))
                if(shape.Contains(new Drawing.PointF(pt.X, pt.Y))) result++;
            return result;
        }
        private static PolyPolygonF GetShape(ILayerElement lel) {
            var poly = lel as IPolygonBound;
            // Polygon-bound elements supply their Shape directly; any other element is cast to
            // IRectBound, and its ParentPlacement is converted to a PolyPolygonF.
            return poly != null ? poly.Shape : (PolyPolygonF)(lel as IRectBound).ParentPlacement;
        }
        /// <summary>
        /// A symbol analysis layer yields the center of each object index from 0 to ObjectCount-1,
        /// and nothing when PunktAnalyse is null. A virtual-child layer yields the pivot of each
        /// non-null child. A deleted analysis yields nothing, and any other layer type throws.
        /// </summary>
        private IEnumerable<_PtInfo> PointInfos {
            get {
                var symbWerte = Analyse.AnalyseLayer as SymbolAnalysisLayer;
                var verticesWerte = Analyse.AnalyseLayer as IVirtualChildProvidingLayer;
                if(Analyse.Deleted) yield break;
                if(symbWerte != null) {
                    var pointanal = symbWerte.PunktAnalyse;
                    for(var i = 0; pointanal != null && i < pointanal.ObjectCount; i++)
                        yield return new _PtInfo(symbWerte.GetCenter(i));
                } else if((object)verticesWerte != null) {
                    for(var i = 0; i < verticesWerte.VChildCount; i++) {
                        var vchild = verticesWerte.GetVChild(i);
                        if(vchild != null) yield return new _PtInfo(vchild.Location.Pivot);
                    }
                } else throw new System.NotSupportedException();
            }
        }
        internal void Validate() {
            // An existing cache is reused, so repeated reads only pay for dictionary lookups.
            if(m_datencache != null) return;
            var verticesWerte = Analyse.AnalyseLayer as IVirtualChildProvidingLayer;
            // Without a virtual-child layer (every symbol layer is one), no cache is built and every
            // row reads as DBNull.
            if(verticesWerte == null) return;
            // All analysis points are inserted into a spatial tree once, so that each element's
            // shape searches only its bounding box.
            var punktecache = new M2DTree();
            foreach(var pi in PointInfos) {
                punktecache.insert(pi);
            }
            m_datencache = new Dictionary<object, int>(((BriveVik.Data.Common.Column)this).DataSource.Rows.Count, BriveVik.Common.Comparison.LTGeneralKeyComparer.Instance);
            // Each distinct key is counted once. For example, rows with keys A, B, A produce two
            // entries, and every A row shares the count stored for A.
            foreach(var key in KeyValues.Distinct((IEqualityComparer<object>)BriveVik.Common.Comparison.LTGeneralKeyComparer.Instance)) {
                var lel = Layer.LogicalLayer.Elements[key];
                // A key with no element in the layer is still stored, with count 0.
                var anz = lel == null ? 0 : GetAnzChildsIn(punktecache, GetShape(lel));
                m_datencache[key] = anz;
            }
        }
        /// <summary>
        /// Copies a PointF's coordinates into an IPointF so the point can be inserted into M2DTree.
        /// </summary>
        private class _PtInfo : Geometry.IPointF {
            public _PtInfo(Drawing.PointF fpt) {
                X = fpt.X;
                Y = fpt.Y;
            }
            public float X { get; set; }
            public float Y { get; set; }
        }
        #endregion // ValidateCache
        public override void ReadXml(XmlReader reader) {
            var helper = new LTXmlReaderHelper(reader);
            // Assigns through the property setter with the current name as the second argument, so
            // reading XML also raises KeyColumnNameChanged and resets the cache.
            KeyColumnName = helper.GetAttribute(nameof(KeyColumnName), KeyColumnName);
            helper.ReadElements(base.ReadXml);
        }
        public override void WriteXml(XmlWriter writer) {
            var helper = new LTXmlWriterHelper(writer);
            // Writes the key column name as an attribute before the base class content, matching
            // the order ReadXml expects.
            helper.WriteAttributeString(nameof(KeyColumnName), KeyColumnName);
            helper.WriteBaseClass(base.WriteXml);
        }
        #endregion // Implementation
    }
}
