/*
 * Reads one TileMatrix element. A missing identifier gives -1, which OGCToLtConverter rejects;
 * missing sizes default to 256-pixel tiles, a 1 × 1 matrix and scale 1.
 */
using System.Xml;

using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.Commands.OGC
{
	public class WmtsCapabilitiesDocumentTileMatrix : WmtsCapabilitiesObject
	{
		internal WmtsCapabilitiesDocumentTileMatrix(XmlNode baseNode) : base(baseNode) { }

		public int NumericID => GetValue("ows:Identifier", -1);

		public PointF TopLeftCorner => GetPoint("def:TopLeftCorner");

		public float ScaleDenominator => GetValue("def:ScaleDenominator", 1f);

		public int TileWidth => GetValue("def:TileWidth", 256);

		public int TileHeight => GetValue("def:TileHeight", 256);

		public int MatrixWidth => GetValue("def:MatrixWidth", 1);

		public int MatrixHeight =>  GetValue("def:MatrixHeight", 1);
	}
}
