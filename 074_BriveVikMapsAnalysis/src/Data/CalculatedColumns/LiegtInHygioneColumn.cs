/*
 * Adds geocoding to a calculated column and defines two LiegtInWorker variants that differ only in
 * how a row becomes a point. LiegtInColumnGeocoded holds a geocoder and an output spatial
 * reference, persists both around the base column's XML, and reports ready only when a geocoder
 * exists. LiegtInKeyWorker locates rows by a key column on a source layer, while
 * LiegtInLatLonWorker reads latitude and longitude columns. Both wire the target layer in their
 * constructors.
 */
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Aggregation;
using BriveVik.Maps.Analysis.Recordbased.Geocoder;
using BriveVik.Maps.Layout.Styles;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Services.Geocoding;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Common.Logging;

namespace BriveVik.Maps.Analysis.Data.CalculatedColumns
{
	public class LiegtInColumnGeocoded : LiegtInColumn
	{
		IGeocoderComponent m_geocoder;
		
		SpatialReference m_geocoderOutputProjectionSettings;
		BriveVik.Projection.Projection m_proj;

		public LiegtInColumnGeocoded()
		{
		}

		public IGeocoderComponent Geocoder
		{
			get { return m_geocoder; }
			set
			{
				m_geocoder = value;
				RaisePropertyChanged(nameof(Geocoder));
			}
		}

		public SpatialReference GeocoderOutputProjectionSettings
		{
			get { return m_geocoderOutputProjectionSettings; }
			set
			{
				m_geocoderOutputProjectionSettings = value;
				RaisePropertyChanged(nameof(GeocoderOutputProjectionSettings));

				if (m_geocoderOutputProjectionSettings == null)
				{
					m_proj = null;
					return;
				}
				// The converter to WGS84 comes from the shared ProjectionCache; a null reference
				// clears it.
				m_proj = ProjectionCache.Instance.Get(m_geocoderOutputProjectionSettings, SpatialReference.LatLonWGS84);
			}
		}

		protected override bool Ready
		{
			get
			{
				return base.Ready
					&& Geocoder != null;
			}
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper;
			helper = new LTXmlReaderHelper(reader);

			// Reads the projection settings, then the base column's elements, then the geocoder,
			// in the same order that WriteXml writes them. A missing geocoder entry yields null.
			GeocoderOutputProjectionSettings = helper.ReadSpatialReference(nameof(GeocoderOutputProjectionSettings));
			helper.ReadElements(base.ReadXml);
			Geocoder = helper.Read(nameof(Geocoder), null) as IGeocoderComponent;
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper;
			helper = new LTXmlWriterHelper(writer);

			helper.WriteSpatialReference(nameof(GeocoderOutputProjectionSettings), GeocoderOutputProjectionSettings);
			helper.WriteBaseClass(base.WriteXml);
			// The geocoder is written only when present, which ReadXml tolerates through its null
			// default.
			if (Geocoder != null)
			{
				helper.Write(nameof(Geocoder), Geocoder);
			}
		}


		protected override PointF? GetLatLon(object row)
		{
			// Returns no point, without geocoding, until both the geocoder and the data source are
			// set.
			if (Geocoder == null || DataSource == null)
				return null;

			PointF res;
			res = Geocoder.GetPosition(DataSource, row).ToPoint(SpatialReference.LatLonWGS84);

			return res;
		}
	}

	public class LiegtInKeyWorker : LiegtInWorker
	{
		public LiegtInKeyWorker(GeographicLayer layerSrc, ILiegtInLayer layerTarget, string keyColumnName)
		{
			MapObjectGeocoder res;
			res = new MapObjectGeocoder();
			res.Layer = layerSrc;
			res.m_FieldKey = keyColumnName;
			res.ShiftDistance = 0;
			// Output coordinates are declared to be in the source layer's map reference.
			GeocoderOutputProjectionSettings = layerSrc.GeographicArea.ProjectionSettings;

			Geocoder = res;
			Layer = layerTarget;
		}

		public string KeyColumnName
		{
			get
			{
				// Requires Geocoder to still be a MapObjectGeocoder; any other geocoder makes this
				// cast throw.
				return ((MapObjectGeocoder)Geocoder).m_FieldKey;
			}
			set
			{
				((MapObjectGeocoder)Geocoder).m_FieldKey = value;
			}
		}
	}

	public class LiegtInLatLonWorker : LiegtInWorker
	{
		public LiegtInLatLonWorker(GeographicLayer layerSrc, ILiegtInLayer layerTarget, string latColumnName, string lonColumnName)
		{
			LatLonGeocoder res;
			res = new LatLonGeocoder();

			res.m_FieldLat = latColumnName;
			res.m_FieldLon = lonColumnName;

			Geocoder = res;
			Layer = layerTarget;
		}

		public string LatColumnName
		{
			get
			{
				// The cast throws if Geocoder was replaced by anything other than a
				// LatLonGeocoder.
				return ((LatLonGeocoder)Geocoder).m_FieldLat;
			}
			set
			{
				((LatLonGeocoder)Geocoder).m_FieldLat = value;
			}
		}

		public string LonColumnName
		{
			get
			{
				return ((LatLonGeocoder)Geocoder).m_FieldLon;
			}
			set
			{
				((LatLonGeocoder)Geocoder).m_FieldLon = value;
			}
		}
	}
}
