using System;
using System.Linq;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Drawing.SpecialBrushes
{
  /// <summary>
  /// This is a workaround for problem of TextureBrush shifting when <see cref="Matrix"/> 
  /// is set and offset values are huge.
  /// </summary>
  public static class TextureBrushHelper
  {
    /// <summary>
    /// Offsets below 30000 on both axes are left alone. Otherwise the brush is shifted by a whole
    /// number of scaled tiles. For example, OffsetX 100000, scale 2 and image width 64 give faX =
    /// -50000, tile 32, shift -49984.
    /// </summary>
    public static void CorrectTextureBrushOffset(TextureBrush b, Drawing2D.Matrix m)
    {
      if ( Math.Abs(m.OffsetX) < 30000.0f && Math.Abs(m.OffsetY) < 30000.0f)
        return;
      float faX = -m.OffsetX / m.Elements[0];
      float faY = -m.OffsetY / m.Elements[3];

      float faXoff = b.Image.Width / m.Elements[0];
      float faYoff = b.Image.Height / m.Elements[3];

      float fx = (int)(faX / faXoff) * faXoff;
      float fy = (int)(faY / faYoff) * faYoff;

      b.TranslateTransform(fx, fy, MatrixOrder.Append);

    }
  }
}
