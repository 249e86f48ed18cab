/*
 * Holds one computed route together with the request that produced it (start and end coordinates,
 * range type and transport mode), and writes it to XML and back. The constructor copies the
 * request's start and end, taking Y as latitude and X as longitude, and the settings' route,
 * duration and distance. WriteXml writes the scalar values as attributes and the route as a
 * polyline element; ReadXml reads them back under the same names.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

using BriveVik.Common;
using BriveVik.Common.Geometry;
using BriveVik.Common.Xml;
using BriveVik.Geometry;
using BriveVik.GeocoderService.Models.Common.Transportation;
using BriveVik.GeocoderService.Models.Routing;
using BriveVik.Maps.Analysis.Common.Internal.Routing.Services;
using BriveVik.Projection;

namespace BriveVik.Maps.Analysis.Common.Internal.Routing
{
	internal class SerializedItem : IXmlSerializable
	{
		public SerializedItem()
		{
		}

		public SerializedItem(RouteRequest init, RouteSettings settings)
		{
			if (init == null)
				throw new ArgumentNullException(nameof(init));

			// A missing route counts as a missing settings argument, so an item is never built
			// from this constructor without geometry.
			if (settings == null || settings.Route == null)
				throw new ArgumentNullException(nameof(settings));

			FromLat = init.Start.Y;
			FromLon = init.Start.X;
			ToLat = init.End.Y;
			ToLon = init.End.X;
			RangeType = init.Profile.RangeType;
			TransportMode = init.Profile.TransportMode;

			Route = settings.Route;
			Duration = settings.Duration;
			Distance = settings.Distance;
		}

		public double FromLat { get; set; }
		public double FromLon { get; set; }
		public double ToLat { get; set; }
		public double ToLon { get; set; }
		public RangeTypes RangeType { get; set; }
		public string TransportMode { get; set; }

		public PolyPolylineF Route { get; set; }
		public double Duration { get; set; }
		public double Distance { get; set; }

		#region IXmlSerializable Members

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			// No schema is supplied; the XML shape is defined only by ReadXml and WriteXml.
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
			FromLat = helper.GetAttribute("FromLat", FromLat);
			FromLon = helper.GetAttribute("FromLon", FromLon);
			ToLat = helper.GetAttribute("ToLat", ToLat);
			ToLon = helper.GetAttribute("ToLon", ToLon);
			RangeType = helper.GetEnumValue<RangeTypes>("RangeType");
			TransportMode = helper.GetAttribute("TransportMode");

			Duration = helper.GetAttribute("Duration", Duration);
			Distance = helper.GetAttribute("Distance", Distance);

			// Route is assigned from inside ReadElements, so the handler must be registered before
			// that call.
			helper.AddReadPolylineHandler("Route", r => Route = r);

			helper.ReadElements(null);
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
			helper.WriteAttributeString("FromLat", FromLat);
			helper.WriteAttributeString("FromLon", FromLon);
			helper.WriteAttributeString("ToLat", ToLat);
			helper.WriteAttributeString("ToLon", ToLon);
			helper.WriteEnumValue<RangeTypes>("RangeType", RangeType);
			helper.WriteAttributeString("TransportMode", TransportMode);

			helper.WriteAttributeString("Duration", Duration);
			helper.WriteAttributeString("Distance", Distance);
			helper.WritePolyline("Route", Route);
		}
		#endregion IXmlSerializable Members
	}
}
