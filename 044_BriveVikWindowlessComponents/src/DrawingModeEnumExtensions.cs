/*
 * Sets a graphics object's rendering quality from a drawing mode and from whether the output goes
 * to the display or elsewhere.
 */
using LTCommonGraphics = BriveVik.Common.Graphics;
using Winforms = BriveVik.Drawing.Winforms;
using LT = BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Text;
using System.Drawing;

namespace BriveVik.WindowlessComponents
{
 public static class DrawingModeEnumExtensions
 {
  /// <summary>
  /// Returns true only when g is a WFGraphics whose GdiplusGraphics reports an alpha hybrid bitmap.
  /// A null anywhere in the chain gives null, and null == true is false.
  /// </summary>
  private static bool InternalIsBasedOnAlphaHybridBitmap(LT.IGraphics g)
  {
   var wfg = g as Winforms.WFGraphics;
   var aableg = wfg?.GdiplusGraphics;
   return aableg?.BasedOnAlphaHybridBitmap() == true;
  } // InternalIsBasedOnAlphaHybridBitmap

  /// <summary>
  /// Low chooses the fast settings and does not touch PixelOffsetMode, so the earlier value stays.
  /// Other modes get anti-aliasing. Display output not based on an alpha hybrid bitmap keeps the
  /// default pixel offset, while all other output gets the HighQuality pixel offset and smoothing.
  /// </summary>
  public static void InitializeDrawingMode(this DrawingModeEnum drawingMode, LT.IGraphics g, bool display)
  {
   if (drawingMode == DrawingModeEnum.Low)
   {
    g.SmoothingMode = SmoothingMode.HighSpeed;
    g.CompositingQuality = CompositingQuality.HighSpeed;
    g.InterpolationMode = InterpolationMode.Low;
    g.TextRenderingHint = display ? TextRenderingHint.SystemDefault : TextRenderingHint.SingleBitPerPixelGridFit;
   }
   else
   {
    if (display && InternalIsBasedOnAlphaHybridBitmap(g) == false)
    {
     g.PixelOffsetMode = PixelOffsetMode.Default;
     g.SmoothingMode = SmoothingMode.AntiAlias;
     g.CompositingQuality = CompositingQuality.Default;
     g.InterpolationMode = InterpolationMode.HighQualityBicubic;
     g.TextRenderingHint = TextRenderingHint.AntiAlias;
    }
    else
    {
     g.PixelOffsetMode = PixelOffsetMode.HighQuality;
     g.SmoothingMode = SmoothingMode.HighQuality;
     g.CompositingQuality = CompositingQuality.Default;
     g.InterpolationMode = InterpolationMode.HighQualityBicubic;
     g.TextRenderingHint = TextRenderingHint.AntiAlias;
    }
   }
  }
 } // DrawingModeEnumExtensions
} // BriveVik.WindowlessComponents
