using System;
using System.Drawing;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using System.Reflection;

namespace BriveVik.Common.Printing
{
	/// <summary>
	/// Provides helper function to calling macros for Graphics-Classes to execute preview-specific commands.
	/// </summary>
	public static class PrintPreviewGraphics
	{
		/// <summary>
		/// Returns true when drawing to <paramref name="gra"/> results into PrinterPreview anywhere and not in real printing.
		/// </summary>
		/// <exception cref="ArgumentNullException"/>
		public static bool IsPrintPreviewGraphics(IGraphics gra)
		{
			if (gra == null)
				throw new ArgumentNullException("gra");

			System.Drawing.Graphics gdi = gra.ToGDI();
			// The GDI Graphics object holds a non-public PrintingHelper property. Its runtime type
			// tells preview drawing apart from real printing.
			PropertyInfo pi = gdi.GetType().GetProperty("PrintingHelper", BindingFlags.NonPublic | BindingFlags.Instance);
			// If the property or its value is absent, the graphics is treated as not being a
			// preview.
			if (pi == null)
				return false;
			object objPrintingHelper = pi.GetValue(gdi, null);
			if (objPrintingHelper == null)
				return false;
			bool b = objPrintingHelper.GetType().ToString() == "System.Drawing.PrintPreviewGraphics";
			return b;
		}
	}
}
