/*
 * Turns anchor flags into positions and uses them to keep a shape or label in place. IsFlagSet
 * backs each flag test. GetAnchorPoint maps an anchor to a point on a normalized parallelogram.
 * PreserveAnchor compares that point on an old and a new location and shifts the new one by a
 * vector built from the two points. Before that, it can mirror the flags, either from explicit
 * booleans or from the signs of a matrix. GetPlacement puts a rectangle of a given size beside or
 * centred on a point.
 */
using System;
using LTDrawingF = BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using LTCommonGraphics = BriveVik.Common.Graphics;

namespace BriveVik.WindowlessComponents
{
 public static class AnchorExtensionMethods
 {
  /// <summary>
  /// A zero flag is refused because (a &amp; 0) == 0 holds for any a, so the test would succeed for
  /// every anchor.
  /// </summary>
  private static bool IsFlagSet(Anchor a,
                                Anchor flag)
  {
   if (flag == 0)
   {
    throw new ArgumentException("Cannot check VCenter or HCenter");
   }
   else
   {
    return ((a & flag) == flag);
   }
  } // IsFlagSet

  /// <summary>
  /// Left is tested first, so an anchor with both Left and Right set comes back as Right alone. The
  /// XOR only clears a flag that is already known to be set.
  /// </summary>
  public static Anchor InverseAnchorX(this Anchor a)
  {
   if (IsFlagSet(a, Anchor.Left))
   {
    return (a ^ Anchor.Left) | Anchor.Right;
   }
   if (IsFlagSet(a, Anchor.Right))
   {
    return (a ^ Anchor.Right) | Anchor.Left;
   }
   return a;
  }

  public static Anchor InverseAnchorY(this Anchor a)
  {
   if (IsFlagSet(a, Anchor.Top))
   {
    return (a ^ Anchor.Top) | Anchor.Bottom;
   }
   if (IsFlagSet(a, Anchor.Bottom))
   {
    return (a ^ Anchor.Bottom) | Anchor.Top;
   }
   return a;
  }

  /// <summary>
  /// Right adds the whole X of the clockwise span, Left adds nothing, and with neither flag half of
  /// that span is added. Y works the same way with the anticlockwise span. Example: origin (10,20),
  /// clockwise span X 100, anticlockwise span Y 40 and anchor Bottom give (60,60).
  /// </summary>
  public static LTDrawingF.PointF GetAnchorPoint(ParallelogramF p,
                                                 Anchor a)
  {
   p = p.Normalized;
   var point = p.Origin;

   if (IsFlagSet(a, Anchor.Right))
   {
    point.X += p.SpanClockwise.X;
   }
   else if (!IsFlagSet(a, Anchor.Left))
   {
    point.X += p.SpanClockwise.X / 2f;
   }

   if (IsFlagSet(a, Anchor.Bottom))
   {
    point.Y += p.SpanAntiClockwise.Y;
   }
   else if (!IsFlagSet(a, Anchor.Top))
   {
    point.Y += p.SpanAntiClockwise.Y / 2f;
   }
   return point;
  } // GetAnchorPoint

  public static ParallelogramF PreserveAnchor(this ParallelogramF   oldLoc,
                                              ParallelogramF   newLoc,
                                              Anchor           a,
                                              bool             invX,
                                              bool             invY)
  {
   // The flags are mirrored before either point is taken, so the old and new locations are
   // measured at the same mirrored anchor.
   if (invX) a = AnchorExtensionMethods.InverseAnchorX(a);
   if (invY) a = AnchorExtensionMethods.InverseAnchorY(a);

   var A = AnchorExtensionMethods.GetAnchorPoint(oldLoc, a);
   var B = AnchorExtensionMethods.GetAnchorPoint(newLoc, a);
   // The vector is built from the new and the old anchor points, and adding it moves newLoc as a
   // whole.
   var v = new VectorF(B, A);
   var ret = newLoc + v;
   return ret;
  } // PreserveAnchor

  public static ParallelogramF PreserveAnchor(this ParallelogramF   oldLoc,
                                              ParallelogramF   newLoc,
                                              Anchor           a,
                                              Matrix           m)
  {
   // No matrix means no mirroring.
   if (m == null)
   {
    return PreserveAnchor(oldLoc, newLoc, a, false, false);
   }
   else
   {
    var elems = m.Elements;
    // A negative first element mirrors the horizontal flags, and a negative fourth element mirrors
    // the vertical ones.
    return PreserveAnchor(oldLoc, newLoc, a, elems[0] < 0, elems[3] < 0);
   }
  } // PreserveAnchor

  /// <summary>
  /// The rectangle starts centred on pt, and each flag then moves it fully to one side with a gap
  /// of fSpace. Example: pt.X 100, width 20, fSpace 5 and Left give X = 100 - 20 - 5 = 75. Right is
  /// applied after Left, so Right wins when both are set; Bottom likewise wins over Top.
  /// </summary>
  public static LTDrawingF.RectangleF GetPlacement(this Anchor a,
                                                   LTDrawingF.PointF pt,
                                                   LTDrawingF.SizeF size,
                                                   float fSpace = 0)
  {
   var r = LTDrawingF.RectangleF.CreateCenteredOn(pt, size.Width, size.Height);

   if ((a & Anchor.Left) == Anchor.Left) r.X = pt.X - size.Width - fSpace;
   if ((a & Anchor.Right) == Anchor.Right) r.X = pt.X + fSpace;
   if ((a & Anchor.Top) == Anchor.Top) r.Y = pt.Y - size.Height - fSpace;
   if ((a & Anchor.Bottom) == Anchor.Bottom) r.Y = pt.Y + fSpace;
   return r;
  } // GetPlacement
 } // AnchorExtensionMethods
} // BriveVik.WindowlessComponents
