using System;
using System.ComponentModel;
using System.Reflection;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.DataBinding.GenericBinding;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Data.CalculatedColumns;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.CalculatedData.Geographic.Bindings
{
    /// <summary>
    /// Base of the bindings that connect a calculated column (named by ColumnName in the table
    /// BindFrom) with a component of the document (BindTo). Both ends are found by name when the
    /// document binds, so the connection survives saving and loading.
    /// </summary>
    [BoundProperty("BindFrom", BindingType.normal)]
    [BoundProperty("BindTo", BindingType.normal)]
    public abstract class ColumnComponentBinding<TColumn> : BaseDataBinder where TColumn : Column
    {
        protected ColumnComponentBinding()
        {
        }

        protected ColumnComponentBinding(TColumn col, ILTComponent target)
        {
            if (col == null)
                throw new ArgumentNullException(nameof(col));
            this.BindFrom = col.DataSource != null ? col.DataSource.Name : null;
            this.BindTo = target != null ? target.Name : null;
            this.ColumnName = col.Name;
        }

        /// <summary>
        /// Name of the column inside the table BindFrom.
        /// </summary>
        public string ColumnName { get; set; }

        protected TColumn FindColumn()
        {
            if (this.Document == null)
                return null;
            var ds = this.Document.FindNamedObject(this.BindFrom) as IDataSource;
            if (ds == null || string.IsNullOrEmpty(this.ColumnName) || !ds.Columns.Contains(this.ColumnName))
                return null;
            return ds.Columns[this.ColumnName] as TColumn;
        }

        protected ILTComponent FindTarget()
        {
            return this.Document?.FindNamedObject(this.BindTo);
        }

        public override void Bind()
        {
            TColumn col = FindColumn();
            ILTComponent target = FindTarget();
            if (col == null || target == null)
                return;
            Connect(col, target);
        }

        public override void UnBind()
        {
            TColumn col = FindColumn();
            if (col == null)
                return;
            Disconnect(col);
        }

        protected abstract void Connect(TColumn col, ILTComponent target);

        protected abstract void Disconnect(TColumn col);

        public override void ReadXml(XmlReader reader)
        {
            var lt = new LTXmlReaderHelper(reader);
            ColumnName = lt.GetAttribute("ColumnName", ColumnName);
            ReadAttributes(lt);
            lt.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            var lt = new LTXmlWriterHelper(writer);
            lt.WriteAttributeString("ColumnName", ColumnName);
            WriteAttributes(lt);
            lt.WriteBaseClass((w) => base.WriteXml(w));
        }

        protected virtual void ReadAttributes(LTXmlReaderHelper lt)
        {
        }

        protected virtual void WriteAttributes(LTXmlWriterHelper lt)
        {
        }
    }

    /// <summary>
    /// Connects a "liegt in" column with the area layer it tests against.
    /// </summary>
    public class LiegtInColumnLayerBinding : ColumnComponentBinding<LiegtInColumn>
    {
        public LiegtInColumnLayerBinding()
        {
        }

        public LiegtInColumnLayerBinding(LiegtInColumn col)
            : base(col, col?.Layer)
        {
        }

        protected override void Connect(LiegtInColumn col, ILTComponent target)
        {
            var layer = target as GeographicLayer;
            if (layer != null)
                col.Layer = layer;
        }

        protected override void Disconnect(LiegtInColumn col)
        {
            col.Layer = null;
        }
    }

    /// <summary>
    /// Connects a "number of elements in" column with the area layer it counts in.
    /// </summary>
    public class AnzahlElementeInColumnLayerBinding : ColumnComponentBinding<AnzahlElementeInColumn>
    {
        public AnzahlElementeInColumnLayerBinding()
        {
        }

        public AnzahlElementeInColumnLayerBinding(AnzahlElementeInColumn col)
            : base(col, col?.Layer)
        {
        }

        protected override void Connect(AnzahlElementeInColumn col, ILTComponent target)
        {
            var layer = target as GeographicLayer;
            if (layer != null)
                col.Layer = layer;
        }

        protected override void Disconnect(AnzahlElementeInColumn col)
        {
            col.Layer = null;
        }
    }

    /// <summary>
    /// Connects a "number of elements in" column with the analysis whose elements it counts.
    /// </summary>
    public class AnzahlElementeInColumnAnalyseBinding : ColumnComponentBinding<AnzahlElementeInColumn>
    {
        public AnzahlElementeInColumnAnalyseBinding()
        {
        }

        public AnzahlElementeInColumnAnalyseBinding(AnzahlElementeInColumn col)
            : base(col, col?.Analyse)
        {
        }

        protected override void Connect(AnzahlElementeInColumn col, ILTComponent target)
        {
            var analysis = target as Analysis;
            if (analysis != null)
                col.Analyse = analysis;
        }

        protected override void Disconnect(AnzahlElementeInColumn col)
        {
            col.Analyse = null;
        }
    }

    /// <summary>
    /// Sets a property of the geocoder held by a geocoded "liegt in" column to a component of the
    /// document: the geocoder is not a document component itself, so its bindings (from its
    /// binding descriptors) are kept by the column's table and column name.
    /// </summary>
    public class LiegtInColumnGeocoderPropBinding : ColumnComponentBinding<LiegtInColumnGeocoded>
    {
        public LiegtInColumnGeocoderPropBinding()
        {
        }

        public LiegtInColumnGeocoderPropBinding(LiegtInColumnGeocoded col, NodeGenericBinding binding)
            : base(col, null)
        {
            this.BindTo = binding?.BindTo;
            this.GeocoderPropertyName = binding?.BindFromPropertyName;
        }

        /// <summary>
        /// The geocoder property that receives the component.
        /// </summary>
        public string GeocoderPropertyName { get; set; }

        private PropertyInfo GetProperty(object geocoder)
        {
            if (geocoder == null || string.IsNullOrEmpty(GeocoderPropertyName))
                return null;
            return geocoder.GetType().GetProperty(GeocoderPropertyName);
        }

        protected override void Connect(LiegtInColumnGeocoded col, ILTComponent target)
        {
            var geocoder = col.Geocoder;
            PropertyInfo pi = GetProperty(geocoder);
            if (pi != null && pi.CanWrite && pi.PropertyType.IsInstanceOfType(target))
                pi.SetValue(geocoder, target, null);
        }

        protected override void Disconnect(LiegtInColumnGeocoded col)
        {
            var geocoder = col.Geocoder;
            PropertyInfo pi = GetProperty(geocoder);
            if (pi != null && pi.CanWrite && !pi.PropertyType.IsValueType)
                pi.SetValue(geocoder, null, null);
        }

        protected override void ReadAttributes(LTXmlReaderHelper lt)
        {
            GeocoderPropertyName = lt.GetAttribute("GeocoderPropertyName", GeocoderPropertyName);
        }

        protected override void WriteAttributes(LTXmlWriterHelper lt)
        {
            lt.WriteAttributeString("GeocoderPropertyName", GeocoderPropertyName);
        }
    }
}
