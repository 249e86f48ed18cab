using BriveVik.Drawing.Imaging;

namespace BriveVik.Drawing.Imaging
{
	public static class ImageAttributesExtensions
	{
		/// <summary>
		/// Given a color come up with a new color according to stored
		/// color remap tables.
		/// </summary>
		/// <param name="imageAttributes"> image attributes
		///			may be null, then the color is returned unchanged
		/// </param>
		/// <param name="color">Color to look for in the remap tables</param>
		/// <returns>Transformed color if suitable</returns>
		public static Color ApplyToColor(this ImageAttributes imageAttributes, Color color)
		{
			if (imageAttributes == null)
			{
				return color;
			}

			// first look for the color in the color remap table
			{
				ColorMap[] colorMaps = imageAttributes.GetRemapTable();
				// An exact colour match returns at once and the colour matrix is not applied.
				if (colorMaps != null)
				{
					foreach (ColorMap colorMap in colorMaps)
					{
						// Color equality also compares names, so a named colour and the same ARGB
						// value may not match.
						if (colorMap.OldColor == color)
						{
							return colorMap.NewColor;
						}
					}
				}
			}

			// next apply color matrix ala color adjustable map
			{
				// Used only when no remap entry matched.
				ColorMatrix cm = imageAttributes.GetColorMatrix();
				if (cm != null)
				{
					Color newColor = cm.Multiply(color);
					return newColor;
				}
			}

			return color;
		}
	}
}
