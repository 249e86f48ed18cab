/*
 * Extension methods that reduce a two-axis resolution to one number by averaging its width and
 * height.
 */
namespace BriveVik.Export.ImageFormats
{
	public static class FormatWithResolutionExtensions
	{
		public static float GetAvgResolution(this IFormatWithResolution formatWithResolution)
		{
			// For example, 300 by 150 gives (300 + 150) / 2f = 225, and 301 by 300 gives 300.5,
			// because the float divisor keeps the fraction.
			return (formatWithResolution.Resolution.Width +
				formatWithResolution.Resolution.Height) / 2f;
		}

		public static float GetAvgFixedResolution(this IFormatWithFixedResolution formatWithResolution)
		{
			return (formatWithResolution.FixedResolution.Width +
				formatWithResolution.FixedResolution.Height) / 2f;
		}
	}
}
