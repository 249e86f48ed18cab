/*
 * Builds a texture brush for a wide hatch pattern from colors, an angle in degrees, a hatch width,
 * a scale and a drawing factory. The Ex form takes an array of widths.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.Brushes {
    public interface IWideHatchBrushGenerator {
        TextureBrush GeneratePattern(Color[] c, double dDegree, float HatchWidth, float fScale, IDrawingFactory fact);
    }

    public interface IWideHatchBrushGeneratorEx {
        TextureBrush GeneratePattern(Color[] c, double dDegree, float[] HatchWidths, float fScale, IDrawingFactory fact);
    }
}
