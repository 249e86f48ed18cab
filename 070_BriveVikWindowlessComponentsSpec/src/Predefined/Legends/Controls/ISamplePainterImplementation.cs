/*
 * Legend sample painter that can report optional width and height ratios for its sample and then
 * draws it.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.Controls
{
	public interface ISamplePainterImplementation
	{
		float? GetPreferredWidthPerHeight(PreferredWidthPerHeightArgs e);
		float? GetPreferredHeightPerFontHeight(PreferredWidthPerHeightArgs e);
		void Draw(DrawSampleArgs e);
	}
}
