/*
 * A geocoding column that adds a map data source path and an exact-postcode flag to the base
 * column, and builds its geocoder from both. Each setter calls InvalidateGeocoder only when the
 * value actually changes. CreateGeocoder needs the data source to be set. Every address read from
 * a row carries that data source. Both settings and Country are stored as XML attributes ahead of
 * the base content.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Xml;
using BriveVik.Common.PropertyGrid;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.CalculatedData.Geocoding;
using BriveVik.Maps.Providers.Geocoding;
using BriveVik.PTVConnector.Geocoding;

namespace BriveVik.PTVConnector.EM.CalculatedData
{
	[DefaultResourceClass(typeof(GeocodingColumn_Resources))]
	public class PTVGeocodingColumn : GeocodingColumn
	{
		/// <summary>
		/// Stays null until set or read from XML; CreateGeocoder throws while it is null.
		/// </summary>
		private string m_dataSource;

		/// <summary>
		/// Runs once before the first instance or static access, so the type's property specs are
		/// registered before any grid shows it.
		/// </summary>
		static PTVGeocodingColumn()
		{
			LtPropertySpecTypeDescriptionProvider.Register(typeof (PTVGeocodingColumn));
		}

		public PTVGeocodingColumn()
		{
		}

		/// <summary>
		/// Overridden only to attach attributes; the converter limits the choices to all countries,
		/// D, A or CH.
		/// </summary>
		[CategoryRes("Datenbezug")]
		[LTPropertyRes("Land", "", Order = 9)]
		[TypeConverter(typeof (PtvCountryCodeTypeConverter))]
		public override string Country
		{
			get { return base.Country; }
			set { base.Country = value; }
		}

		[CategoryRes("Allgemein")]
		[LTPropertyRes("Karte")]
		[Editor(typeof (MapIniFileEditor), typeof (UITypeEditor))]
		public string GeocodingDataSource
		{
			get { return m_dataSource; }
			set
			{
				// Static Equals also treats two nulls as equal, so an unchanged value never
				// invalidates the geocoder.
				if (Equals(m_dataSource, value))
				{
					return;
				}

				m_dataSource = value;
				InvalidateGeocoder();
			}
		}

		private bool m_bExactPLZ = true;

		[CategoryRes("SpezielleOptionen")]
		[LTPropertyRes("ExaktePLZ")]
		public bool ExactPLZ
		{
			get { return m_bExactPLZ; }
			set
			{
				if (Equals(m_bExactPLZ, value))
				{
					return;
				}

				m_bExactPLZ = value;
				InvalidateGeocoder();
			}
		}

		protected override IAdressGeocoder CreateGeocoder()
		{
			// Only null is rejected here; an empty path still gets through.
			if (GeocodingDataSource == null)
			{
				throw new InvalidOperationException("GeocodingDataSource == null");
			}

			return new AddressToLatLonGeocoder { DataSource = GeocodingDataSource, ExactPLZ = ExactPLZ };
		}

		protected override void CopySettingsFromSecondColumn(GeocodingColumn src)
		{
			base.CopySettingsFromSecondColumn(src);

			// The caller must pass a PTVGeocodingColumn; any other type leaves ombColumn null.
			var ombColumn = src as PTVGeocodingColumn;
			Country = ombColumn.Country;
			// Assigned through the property so a differing flag invalidates the geocoder; the data
			// source setter below does the same when the path differs.
			ExactPLZ = ombColumn.m_bExactPLZ;
			GeocodingDataSource = ombColumn.GeocodingDataSource;
		}

		public override bool Test(object obj)
		{
			// A non-PTV object returns false before base.Test is reached.
			var col = obj as PTVGeocodingColumn;
			if (col == null)
			{
				return false;
			}

			//Wenn bExactplz nicht gleich -> false
			//wenn karte nicht gleich -> false
			if (base.Test(obj) && m_bExactPLZ == col.m_bExactPLZ
				&& GeocodingDataSource == col.GeocodingDataSource)
			{
				return true;
			}

			return false;
		}

		protected override Address GetAddress(DataSourceRow r)
		{
			Address adress = base.GetAddress(r);

			// Stamps each address with the map path this column geocodes against.
			adress.GeocodingDatasource = GeocodingDataSource;
			return adress;
		}

		public override void ReadXml(XmlReader reader)
		{
			var helper = new LTXmlReaderHelper(reader);
			// Each attribute falls back to its current value when missing; the flag goes to the
			// field and skips invalidation, unlike Country and the data source.
			m_bExactPLZ = helper.GetAttribute("ExactPLZ", m_bExactPLZ);
			Country = helper.GetAttribute("Country", Country);
			GeocodingDataSource = helper.GetAttribute("GeocodingDataSource", GeocodingDataSource);
			helper.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			var helper = new LTXmlWriterHelper(writer);
			// Same attribute names as ReadXml, with base content written after them to match
			// ReadElements.
			helper.WriteAttributeString("ExactPLZ", m_bExactPLZ);
			helper.WriteAttributeString("Country", Country);
			helper.WriteAttributeString("GeocodingDataSource", GeocodingDataSource);
			helper.WriteBaseClass(base.WriteXml);
		}
	}
}
