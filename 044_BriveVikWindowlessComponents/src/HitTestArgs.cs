/*
 * Input for a hit test: a point, an accuracy and two switches, both on by default, for checking
 * visibility and selection-target permission.
 */
using System.ComponentModel;
using LTDrawingF = BriveVik.Drawing;

namespace BriveVik.WindowlessComponents
{
 public class HitTestArgs: PositionedWindowlessComponentEventArgs
 {
  [DefaultValue(true)]
  public bool CheckVisible { get; set; } = true;
  [DefaultValue(true)]
  public bool CheckAllowSelectionTarget { get; set; } = true;

  /// <summary>
  /// There are no inner event arguments. The base still sets an empty point and a 1x1 default size.
  /// </summary>
  public HitTestArgs(LTDrawingF.PointF             point,
                     BriveVik.WindowlessComponents.HitTestAccuracy accuracy): base(null)
  {
   this.Point    = point;
   this.Accuracy = accuracy;
  }

  /// <summary>
  /// Copies the position data from another positioned argument. With null args, the base defaults
  /// of an empty point and a 1x1 size stay.
  /// </summary>
  public HitTestArgs(BriveVik.WindowlessComponents.HitTestAccuracy    accuracy,
                     PositionedWindowlessComponentEventArgs args): base(args)
  {
   if (args != null)
   {
    this.Point           = args.Point;
    this.DefaultSize     = args.DefaultSize;
    this.TransformTarget = args.TransformTarget;
   }
   this.Accuracy = accuracy;
  }

  public HitTestAccuracy Accuracy { get; set; }
 }
}
