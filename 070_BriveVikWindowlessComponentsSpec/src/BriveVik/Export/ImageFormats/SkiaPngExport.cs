using System.Windows.Forms;

namespace BriveVik.Export.ImageFormats
{
	/// <summary>
	/// This class provides functionality to export MAP to a PNG file drawn with Skia.
	/// </summary>
	public class SkiaPngExport : PNGImageFormat
	{
		public SkiaPngExport()
			: base(Drawing.Skia.SkiaFactory.Default)
		{
			// Prefixes the inherited caption so this export can be told apart in format lists.
			this.Caption = "Skia " + this.Caption;
		}
	}
}
