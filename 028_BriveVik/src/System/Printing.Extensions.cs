using System.Drawing;
using System.Drawing.Printing;

namespace System {
	public static class PrintingExtensionMethods {
		/// <summary>
		/// Gets the oriented printable area. Portrait: Orientation ignored, printable area is returned.
		/// </summary>
		public static RectangleF GetOrientedPrintableArea (this PageSettings ps) {
			RectangleF printableArea = ps.PrintableArea;
			// Mono reports no printable area (and no hard margins): there the whole paper is printable.
			if (printableArea.IsEmpty)
				printableArea = new RectangleF(0, 0, ps.PaperSize.Width, ps.PaperSize.Height);
			// In landscape, X/Y and width/height are swapped so the area matches the rotated page.
			return ps.Landscape
				? new RectangleF(printableArea.Top, printableArea.Left, printableArea.Height, printableArea.Width)
				: printableArea;
		}
	}
}
