/*
 * Describes one character, its glyph index and its drawing position.
 */
using System.Drawing;

namespace BriveVik.Drawing.MetafileSupport
{
	public class GlyphPosition
	{
		public char Char { get; set; }
		public uint Glyph { get; set; }
		public PointF Position { get; set; }
	};
}
