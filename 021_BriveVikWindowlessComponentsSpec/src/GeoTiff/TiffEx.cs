using BriveVik.Drawing;
using BriveVik.WindowlessComponents.Special.Predefined.Raster;

namespace BriveVik.WindowlessComponents.Special.GeoTiff
{
	/// <summary>
	/// TIFF image read from a file, for drawing as a georeferenced image.
	/// </summary>
	public class TiffEx : ImageBasedSmartImage
	{
		public TiffEx(string filename)
			: base(BriveVik.Drawing.Factories.Instance.CreateImage(filename))
		{
		}

		public int Width
		{
			get { return Size.Width; }
		}

		public int Height
		{
			get { return Size.Height; }
		}
	}
}
