/*
 * Keeps the map layer of a geocoder-result column connected to the document through a named data
 * binding. InsertBinding works only for a column whose geocoder is a MapObjectGeocoder with both a
 * layer and a data source. It then records the layer name, data source name and column name in a
 * binding registered with the document. When Bind runs, it resolves those names in the document,
 * finds the column again and assigns the layer to its geocoder. Each name that fails to resolve
 * makes Bind do nothing.
 */
using System;
using System.Xml;
using BriveVik.Common.Logging;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Maps.Analysis.Data.CalculatedColumns;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.Aggregation.Data.CalculatedData
{
	internal class StandortPosGeocodedColumn : GeocoderResultColumn
	{
		public StandortPosGeocodedColumn()
		{
		}


		public void InsertBinding(EMDocument doc)
		{
			// Checking first keeps the binding constructor from throwing for other geocoders and
			// from dereferencing a null layer or data source.
			if (!StandortPosGeocodedColumnBinding.CanUseBinding(this)) return;

			var bnd = new StandortPosGeocodedColumnBinding(doc, this);

			DocumentHelper.CreateBinding(doc, bnd, bnd.BindFrom, bnd.BindTo, false, true);
		}
	}

	[BoundProperty("BindFrom", BindingType.SelectFromTargetDoc)]
	[BoundProperty("BindTo", BindingType.SelectFromTargetDoc)]
	internal class StandortPosGeocodedColumnBinding : BaseDataBinder
	{
		private const string PROP_LAYER = "BindFrom";
		private const string PROP_DATASOURCE = "BindTo";


		public StandortPosGeocodedColumnBinding()
		{
		}

		public StandortPosGeocodedColumnBinding(EMDocument doc, StandortPosGeocodedColumn col) : base(doc)
		{
			var mog = col.Geocoder as MapObjectGeocoder;
			if (mog == null) throw new NotImplementedException("Nur für MapObjectGeocoder benötigt.");
			// Only names are stored, so the binding survives XML serialization and is resolved
			// against the document again in Bind.
			BindFrom = mog.Layer.Name;
			BindTo = col.DataSource.Name;
			ColumnName = col.Name;
		}

		public static bool CanUseBinding(StandortPosGeocodedColumn col)
		{
			var mog = col.Geocoder as MapObjectGeocoder;

			if (mog == null) return false;
			return col.DataSource != null && mog.Layer != null;
		}

		public string ColumnName { get; set; }

		public override void Bind()
		{
			var layer = Document.FindNamedObject(BindFrom) as GeographicLayer;
			var dataSrc = Document.FindNamedObject(BindTo) as DataSource;

			// The names may no longer resolve, for example after a layer is removed; the binding
			// then leaves the geocoder unchanged.
			if (layer == null || dataSrc == null) return;

			var col = dataSrc.Columns[ColumnName] as StandortPosGeocodedColumn;
			if (col == null) return;

			var geocoder = col.Geocoder as MapObjectGeocoder;
			if (geocoder == null) return;

			geocoder.Layer = layer;
		}

		/// <summary>
		/// Unbinding leaves the geocoder's layer as it is.
		/// </summary>
		public override void UnBind()
		{
		}

		public override void ReadXml(XmlReader reader)
		{
			var rh = new LTXmlReaderHelper(reader);

			// ColumnName is written as an attribute before the base elements, so it must be read
			// before ReadElements moves on to them.
			ColumnName = rh.GetAttribute("ColumnName");
			rh.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			var wh = new LTXmlWriterHelper(writer);

			wh.WriteAttributeString("ColumnName", ColumnName);
			wh.WriteBaseClass(base.WriteXml);
		}
	}
}
