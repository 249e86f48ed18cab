/*
 * Returns a SolidBrush instead of a WideHatchBrush when all the colours are equal or none are
 * given, so no pattern bitmap is generated. Otherwise the arguments are passed on unchanged to the
 * matching WideHatchBrush constructor.
 */
namespace BriveVik.Drawing.SpecialBrushes
{
  using System;
  public static class WideHatchBrushExtensions
  {
    /// <summary>
    /// Returns null when the colours differ, and the single shared colour otherwise; Transparent is
    /// returned for a null or empty array.
    /// </summary>
    private static Color? GetUniformColor(Color[] colors)
    {
      if (colors == null || colors.Length == 0)
        return Color.Transparent;
      if (colors.Length == 1)
        return colors[0];
      // Each colour is compared with its neighbour; for Red, Red, Blue the check fails at i=2 and
      // null is returned.
      for (int i = 1; i < colors.Length; i++)
      {
        if (!object.Equals(colors[i], colors[i - 1]))
        {
          return null;
        }
      }
      return colors[0];
    }
    /// <summary>
    /// Erstellt WideHatchBrush und optimiert ihn.
    /// </summary>
    /// <param name="colors"></param>
    /// <param name="hatchWidth"></param>
    /// <param name="hatchStyle"></param>
    /// <returns></returns>
    public static Brush CreateWideHatchBrushOptimized ( Color[] colors, float hatchWidth, BriveVik.Drawing.Drawing2D.HatchStyle hatchStyle)
    {
      var clr = GetUniformColor(colors);
      if ( clr != null)
      {
        // In this branch the hatch width and style are ignored, so a style that CalcAngle rejects
        // doesn't throw here.
        return new SolidBrush(clr.Value);
      }
      return new WideHatchBrush( colors, hatchWidth, hatchStyle);
    }
    /// <summary>
    /// Erstellt WideHatchBrush und optimiert ihn.
    /// </summary>
    /// <param name="colors"></param>
    /// <param name="hatchWidths"></param>
    /// <param name="hatchStyle"></param>
    /// <returns></returns>
    public static Brush CreateWideHatchBrushOptimized ( Color[] colors, float[] hatchWidths, BriveVik.Drawing.Drawing2D.HatchStyle hatchStyle)
    {
      // The widths array is neither checked against the colours nor used when a solid brush is
      // returned.
      var clr = GetUniformColor(colors);
      if ( clr != null)
      {
        return new SolidBrush(clr.Value);
      }
      return new WideHatchBrush( colors, hatchWidths, hatchStyle);
    }
  }
}
