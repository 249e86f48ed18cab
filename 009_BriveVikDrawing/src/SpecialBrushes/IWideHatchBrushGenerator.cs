/*
 * Builds a TextureBrush hatch from colors, an angle, one hatch width and a scale.
 */
namespace BriveVik.Drawing.SpecialBrushes
{
    public interface IWideHatchBrushGenerator
    {
        TextureBrush GeneratePattern(Color[] c, double dDegree, float HatchWidth, float fScale, IDrawingFactory fact);
    }
}
