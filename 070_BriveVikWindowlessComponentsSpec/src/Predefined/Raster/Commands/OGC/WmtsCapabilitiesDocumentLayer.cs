/*
 * Read-only view of one Layer element of a WMTS capabilities document, with each property running
 * an XPath query against the wrapped node. TileUrl is what OGCToLtConverter turns into a tile
 * template. It comes from the layer's REST ResourceURL when one is given; otherwise it is built as
 * a key-value GetTile request from the document's operations metadata.
 */
using System.Collections.Generic;
using System.Xml;

using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands.OGC
{
	public class WmtsCapabilitiesDocumentLayer : WmtsCapabilitiesObject
	{
		internal WmtsCapabilitiesDocumentLayer(XmlNode baseNode) : base(baseNode) { }

		public string Title => GetLocalizedValue("ows:Title");

		public string Abstract => GetLocalizedValue("ows:Abstract");

		/// <summary>
		/// Only ResourceURL elements with resourceType "tile" are considered.
		/// </summary>
		public string ResourceUrl => GetValue("def:ResourceURL[@resourceType='tile']/@template");

		private string GetTileServiceUrl()
		{
			var doc = this.BaseNode.OwnerDocument;
			// Queried on the whole owner document, since the GetTile endpoint is listed once for
			// the service, not per layer.
			var serviceNode = doc.SelectSingleNode("//ows:OperationsMetadata/ows:Operation[@name='GetTile']/ows:DCP/ows:HTTP/ows:Get/@xlink:href", WmtsNamespaceManager);
			if (serviceNode == null)
				return null;

			// Layer and format are inserted now; the remaining braces are placeholders resolved
			// later by OGCToLtConverter.GetLtFormattedUrl.
			var url =        serviceNode.Value + "SERVICE=WMTS&REQUEST=GetTile&VERSION=1.0.0&Layer=" + ID
			          + "&Style={Style}" + "&Format=" + ImageFormat
			          + "&TileMatrixSet={TileMatrixSet}" + "&TileMatrix={TileMatrix}" + "&TileRow={TileRow}" + "&TileCol={TileCol}";
			return url;
		}

		public string TileUrl
		{
			get
			{
				var url = ResourceUrl;
				if (!string.IsNullOrEmpty(url))
					return url;

				url = GetTileServiceUrl();
				return url;
			}
		}

		public string PredefinedServiceName => GetValue("def:PredefinedServiceName");


		public string StyleID
		{
			get { return GetValue("def:Style/ows:Identifier"); }
		}

		public string StyleLegendUrl
		{
			get { return GetValue("def:Style/def:LegendURL/@xlink:href"); }
		}

		public string ImageFormat
		{
			get { return GetValue("def:Format"); }
		}

		/// <summary>
		/// Uses the default value of the dimension whose identifier is "Time".
		/// </summary>
		public string TimeID => GetValue("def:Dimension[ows:Identifier='Time']/def:Default");

		/// <summary>
		/// Yields lazily, so the query runs on enumeration.
		/// </summary>
		public IEnumerable<string> TileMatrixSetIDs
		{
			get
			{
				foreach(var v in GetValues("def:TileMatrixSetLink/def:TileMatrixSet"))
				{
					yield return v;
				}
			}
		}

		/// <summary>
		/// Geographische Angabe der Grenzen, WGS84 Koordinaten
		/// </summary>
		/// <value>The lat lon bounds.</value>
		public RectangleF LatLonBounds
		{
			get
			{
				// Both corners come from the WGS84 bounding box, in longitude/latitude order.
				var box = RectangleF.Empty;
				var ll = GetPoint("ows:WGS84BoundingBox/ows:LowerCorner");
				var ur = GetPoint("ows:WGS84BoundingBox/ows:UpperCorner");
				box= new RectangleF(new[] { ll, ur });
				return box;
			}
		}

		public RectangleF ProjectedBounds
		{
			get
			{
				var box = RectangleF.Empty;
				var ll = GetPoint("ows:BoundingBox/ows:LowerCorner");
				var ur = GetPoint("ows:BoundingBox/ows:UpperCorner");
				box = new RectangleF(new[] { ll, ur });
				return box;
			}
		}


	}
}
