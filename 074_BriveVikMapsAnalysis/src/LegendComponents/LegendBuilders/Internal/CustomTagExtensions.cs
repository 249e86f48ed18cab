using System;

using BriveVik.Common.Graphics.TransparentImage;
using BriveVik.Maps.Analysis.Common;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Internal
{
	/// <summary>
	/// Width of a legend sample box relative to its height, depending on the kind of custom tag
	/// the classification draws with.
	/// </summary>
	public static class CustomTagExtensions
	{
		/// <summary>
		/// Boxes for colours, hatches and line styles are one and a half times as wide as high
		/// (the default of the legend entry list builder).
		/// </summary>
		public const float DefaultWidthPerHeightFactor = 1.5f;

		/// <summary>
		/// Symbols and texts are drawn in square boxes; every other custom tag type, and no type,
		/// gets the default factor.
		/// </summary>
		public static float GetSampleWidthPerHeightFactor(Type customTagType)
		{
			if (customTagType == null)
				return DefaultWidthPerHeightFactor;
			if (typeof(TransparentImage).IsAssignableFrom(customTagType) || typeof(SizelessFont).IsAssignableFrom(customTagType))
				return 1.0f;
			return DefaultWidthPerHeightFactor;
		}
	}
}
