using System.Drawing;
using System.Drawing.Printing;

namespace System {
	public static class PrintingExtensionMethods {
		/// <summary>
		/// Gets the oriented printable area. Portrait: Orientation ignored, printable area is returned.
		/// </summary>
		public static RectangleF GetOrientedPrintableArea (this PageSettings ps) {
			// In landscape, X/Y and width/height are swapped so the area matches the rotated page.
			return ps.Landscape
				? new RectangleF(ps.PrintableArea.Top, ps.PrintableArea.Left, ps.PrintableArea.Height, ps.PrintableArea.Width)
				: ps.PrintableArea;
		}
	}
}
