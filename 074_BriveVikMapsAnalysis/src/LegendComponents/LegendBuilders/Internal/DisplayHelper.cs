using BriveVik.Classify;
using BriveVik.Drawing;
using BriveVik.Maps.Analysis.LegendComponents.Internal;
using BriveVik.Maps.Analysis.LegendComponents.LegendDescriptions;

namespace BriveVik.Maps.Analysis.LegendComponents.LegendBuilders.Internal
{
	/// <summary>
	/// Picks the display values of a legend entry: a value set on the entry wins, a value not set
	/// (null) is taken from the description's defaults, and without either the given fallback is
	/// used.
	/// </summary>
	public static class DisplayHelper
	{
		/// <summary>
		/// The brush of the entry. When the classification does not edit the colour, the entries
		/// carry no colour of their own and the default brush comes first.
		/// </summary>
		public static Brush GetBrush(DisplayProperties display, DisplayProperties defaults, EditedFeature ef, Brush fallback)
		{
			Brush own = display?.Brush;
			Brush def = defaults?.Brush;
			if ((ef & EditedFeature.Color) != 0)
				return own ?? def ?? fallback;
			return def ?? own ?? fallback;
		}

		/// <summary>
		/// The custom tag (symbol, hatch, font) of the entry; the entry's own tag comes first when
		/// the classification edits it.
		/// </summary>
		public static object GetCustomTag(DisplayProperties display, DisplayProperties defaults, EditedFeature ef, object fallback)
		{
			object own = display?.CustomTag;
			object def = defaults?.CustomTag;
			if ((ef & EditedFeature.Custom) != 0)
				return own ?? def ?? fallback;
			return def ?? own ?? fallback;
		}

		/// <summary>
		/// The size of the entry for the given zoom mode; the entry's own size comes first when
		/// the classification edits the size.
		/// </summary>
		public static SizeDescription GetSize(DisplayProperties display, DisplayProperties defaults, EditedFeature ef, SizeDescription fallback, ZoomDependentScaleModes zoomDependentScaleMode)
		{
			SizeDescription own = GetSizeDescription(display, zoomDependentScaleMode);
			SizeDescription def = GetSizeDescription(defaults, zoomDependentScaleMode);
			if ((ef & EditedFeature.Size) != 0)
				return own ?? def ?? fallback;
			return def ?? own ?? fallback;
		}

		/// <summary>
		/// The normalized size (independent of the zoom) or the current size of the display,
		/// depending on the zoom mode; null without a display.
		/// </summary>
		public static SizeDescription GetSizeDescription(DisplayProperties display, ZoomDependentScaleModes zoomDependentScaleMode)
		{
			if (display == null)
				return null;
			if (zoomDependentScaleMode == ZoomDependentScaleModes.UseNormalizedSize)
				return display.NormalizedSize ?? display.Size;
			return display.Size;
		}
	}
}
