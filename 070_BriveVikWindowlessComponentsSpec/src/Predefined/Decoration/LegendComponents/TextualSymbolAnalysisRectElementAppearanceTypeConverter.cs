/*
 * Converts each RectElementAppearance value to and from a localized display name taken from
 * Resources, through the KlartextTypeConverter base.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.WindowlessComponents.Special.Properties;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents
{
	public class TextualSymbolAnalysisRectElementAppearanceTypeConverter : KlartextTypeConverter
	{
		/// <summary>
		/// The two arrays are listed in matching positions, so keep both in the same order. For
		/// example, the second value, Rect, sits beside RectElementAppearance_Rechteck.
		/// </summary>
		public TextualSymbolAnalysisRectElementAppearanceTypeConverter()
			: base(new object[] { RectElementAppearance.Sampletext, RectElementAppearance.Rect, RectElementAppearance.Ellipse, RectElementAppearance.Quadrat, RectElementAppearance.Circle, RectElementAppearance.RoundedRect }
					, new string[] { Resources.RectElementAppearance_Sampletext, Resources.RectElementAppearance_Rechteck, Resources.RectElementAppearance_Ellipse, Resources.RectElementAppearance_Quadrat, Resources.RectElementAppearance_Kreis, Resources.RectElementAppearance_AbgerundetesRechteck })
		{
		}
	}
}
