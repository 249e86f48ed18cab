/*
 * Reads one TileMatrixSet element of a WMTS capabilities document: CRS, well-known scale set,
 * bounds and its tile matrices. OGCToLtConverter uses these to decide whether the set fits a
 * quadtree tile system.
 */
using System.Collections.Generic;
using System.Xml;

using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands.OGC
{
	public class WmtsCapabilitiesDocumentTileMatrixSet : WmtsCapabilitiesObject
	{
		/// <summary>
		/// Filled on the first read of TileMatrices and returned unchanged afterwards.
		/// </summary>
		private IEnumerable<WmtsCapabilitiesDocumentTileMatrix> _tileMatrices;

		internal WmtsCapabilitiesDocumentTileMatrixSet(XmlNode baseNode) : base(baseNode) { }

		public string SupportedCRs => GetValue("ows:SupportedCRS");

		/// <summary>
		/// definiert die Maßstabssetzung für die anderen Parameter wie z.B. ScaleDenominator
		/// </summary>
		public string WellKnownScaleSet => GetValue("def:WellKnownScaleSet");

		/// <summary>
		/// Defaults to -1 when the element is absent.
		/// </summary>
		public int MaxTileMatrixID => GetValue("def:MaxTileMatrixID", -1);

		public IEnumerable<WmtsCapabilitiesDocumentTileMatrix> TileMatrices
		{
			get
			{
				if (_tileMatrices != null)
					return _tileMatrices;
					
				var list = new List<WmtsCapabilitiesDocumentTileMatrix>();
				// Matrices are kept in document order; OGCToLtConverter picks the top one by
				// smallest ID, not by position.
				foreach (XmlNode n in BaseNode.SelectNodes("def:TileMatrix", WmtsNamespaceManager))
				{
					var nn = n;
					if (nn != null)
						list.Add(new WmtsCapabilitiesDocumentTileMatrix(n));
				}
				_tileMatrices = list;
				return _tileMatrices;
			}
		}

		/// <summary>
		/// Projected Bounds
		/// </summary>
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


		public RectangleF LatLonBounds
		{
			get
			{
				var box = RectangleF.Empty;
				var ll = GetPoint("ows:WGS84BoundingBox/ows:LowerCorner");
				var ur = GetPoint("ows:WGS84BoundingBox/ows:UpperCorner");
				box = new RectangleF(new[] { ll, ur });
				return box;
			}
		}

	}
}
