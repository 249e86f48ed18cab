using BriveVik.Common.TypeConverter;
using BriveVik.WindowlessComponents.Special.Properties;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration.LegendComponents
{
	public class SymbolAnalysisRectElementAppearanceTypeConverter : KlartextTypeConverter
	{
		/// <summary>
		/// The shapes a colour box can take (no sample text). Values and names are paired by
		/// position, so both arrays must change together.
		/// </summary>
		public SymbolAnalysisRectElementAppearanceTypeConverter()
			: base(new object[] { RectElementAppearance.Rect, RectElementAppearance.Ellipse, RectElementAppearance.Quadrat, RectElementAppearance.Circle, RectElementAppearance.RoundedRect }
					, new string[] { Resources.RectElementAppearance_Rechteck, Resources.RectElementAppearance_Ellipse, Resources.RectElementAppearance_Quadrat, Resources.RectElementAppearance_Kreis, Resources.RectElementAppearance_AbgerundetesRechteck })
		{
		}
	}
}
