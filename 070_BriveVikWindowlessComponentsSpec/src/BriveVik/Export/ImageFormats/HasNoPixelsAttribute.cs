/*
 * A marker attribute for image formats. FormatHasNoPixels checks the format's runtime type and
 * also counts inherited attributes.
 */
using System;

namespace BriveVik.Export.ImageFormats
{
	public class HasNoPixelsAttribute : Attribute
	{
		public HasNoPixelsAttribute()
		{
		}

		public static bool FormatHasNoPixels(BaseImageFormat fmt)
		{
			// A null format gives false.
			return fmt != null && fmt.GetType().IsDefined(typeof(HasNoPixelsAttribute), true);
		}
	}
}
