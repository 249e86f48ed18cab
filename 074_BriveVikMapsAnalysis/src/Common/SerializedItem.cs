using System;
using System.Xml;
using System.Xml.Serialization;

using BriveVik.Common.Xml;
using BriveVik.GeocoderService.Models.Isoline;
using BriveVik.Geometry;
using BriveVik.Maps.Providers.Geometry;
using IsolineSettings = BriveVik.Maps.Analysis.Common.Services.IsolineSettings;

namespace BriveVik.Maps.Analysis.Common
{
	/// <summary>
	/// One calculated isoline kept with the analysis: the centre and range of the request plus the
	/// outline, so the polygon can be reused without recalculating. Rank and transport mode are
	/// taken from the analysis on load.
	/// </summary>
	internal class SerializedItem : IXmlSerializable
	{
		public SerializedItem()
		{
		}

		public SerializedItem(IsolineRequest init, IsolineSettings settings)
		{
			if (init == null)
				throw new ArgumentNullException(nameof(init));

			if (settings == null || settings.Outline == null)
				throw new ArgumentNullException(nameof(settings));

			CenterLat = init.CenterLat;
			CenterLon = init.CenterLon;
			Range = init.Range;
			Outline = settings.Outline;
		}

		public double CenterLat { get; set; }
		public double CenterLon { get; set; }
		public double Range { get; set; }

		public PolyPolygonF Outline { get; set; }

		#region IXmlSerializable Members

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			// Attribute names must stay identical to those written in WriteXml.
			CenterLat = helper.GetAttribute("CenterLat", CenterLat);
			CenterLon = helper.GetAttribute("CenterLon", CenterLon);
			Range = helper.GetAttribute("Range", Range);

			helper.AddCustomHandler("Outline", _xmlReader =>
			{
				var ser = new SerializablePolyPolygonF();
				ser.ReadXml(_xmlReader);
				Outline = ser.InnerPolyPolygon;
			});

			helper.ReadElements(null);
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("CenterLat", CenterLat);
			helper.WriteAttributeString("CenterLon", CenterLon);
			helper.WriteAttributeString("Range", Range);
			helper.Write("Outline", new SerializablePolyPolygonF(Outline), new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true });
		}

		#endregion IXmlSerializable Members
	}
}
