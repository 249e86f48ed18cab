/*
 * Paints a hardcoded symbol shape as a small preview. It renders at twice the target size into an
 * offscreen bitmap, then scales the result down with bicubic interpolation for smoother edges.
 * Form IDs outside the hardcoded range draw nothing.
 */
using System;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;

using BriveVik.BrinoVik;

namespace BriveVik.Maps.Providers.MELRANIA.UI.TypeEditors.Internal
{
  class SymbolFormDrawSign
  {
    public static void Draw(IGraphics g, Drawing.Rectangle rto, UInt16 form, Drawing.Color foreColor, Drawing.Color backColor)
    {
      if (form < MGeoHardcodedSymbol.GetMinSymbolID() || form > MGeoHardcodedSymbol.GetMaxSymbolID())
        return;

      IBitmap bmp = g.DrawingFactory.CreateBitmap(2 * rto.Width, 2 * rto.Height);
      IGraphics gBmp = g.DrawingFactory.CreateGraphics(bmp);
      // E.g. a 16×16 target gives a 32×32 bitmap, source area (1,1,30,30) and symbol area
      // (3,3,26,26); the copy lands 2 px inside the target.
      Drawing.Rectangle rt2 = new Drawing.Rectangle(1, 1, 2 * rto.Width - 2, 2 * rto.Height - 2);
      Drawing.Rectangle rt3 = rt2;
      rt3.Inflate(-2, -2);
      // A target this small leaves no room for the symbol, so the bitmap is released without
      // drawing.
      if (rt3.Width < 0 || rt3.Height < 0)
      {
        gBmp.Dispose();
        bmp.Dispose();
        return;
      }

      // den Shadow etwas weniger in Rot reinziehen, optisch besser
      Color shadowColor = backColor.Mix(foreColor, 50);

      MGeoHardcodedSymbol.Draw(form, gBmp, rt3, shadowColor, foreColor);
      var interpolationMode = g.InterpolationMode;
      g.InterpolationMode = InterpolationMode.HighQualityBicubic;
      Drawing.Rectangle targetRect = rto;
      targetRect.Inflate(-2, -2);
      g.DrawImage(bmp, targetRect, rt2, GraphicsUnit.Pixel);
      // Restores the caller's interpolation mode.
      g.InterpolationMode = interpolationMode;
      gBmp.Dispose();
      bmp.Dispose();
    }
  }

}
