/*
 * Same hatch generator contract, but it takes an array of hatch widths.
 */
namespace BriveVik.Drawing.SpecialBrushes
{
    public interface IWideHatchBrushGeneratorEx
    {
        TextureBrush GeneratePattern(Color[] c, double dDegree, float[] HatchWidths, float fScale, IDrawingFactory fact);
    }
}
