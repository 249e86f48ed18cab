/*
 * Helpers that read the partial-paint state and the world-space bounds of a paint pass.
 */
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents
{
 public static class PaintArgsExtensions
 {
  public static bool IsOutputInterrupted(this PaintArgs e)
  {
   // A missing PartialPaintSupport gives false.
   return ( e.PartialPaintSupport?.InterruptedPaintMode == InterruptedPaintModes.Interrupted );
  }

  public static ParallelogramF GetWorldPhysicalBounds(this PaintArgs e)
  {
   var oPhysicalBounds = new ParallelogramF(e.PhysicalBounds);
   // The device bounds are mapped back to world space through the inverse of the graphics' current
   // transform.
   oPhysicalBounds = oPhysicalBounds.Transform(e.Graphics.Transform.Inverted());
   return oPhysicalBounds;
  }
 } // PaintArgsExtensions
} // BriveVik.WindowlessComponents
