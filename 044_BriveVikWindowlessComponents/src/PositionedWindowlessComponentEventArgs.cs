/*
 * Adds a point, a default size and a transform target to event data, and moves them between
 * coordinate spaces while an event passes through the component tree. Every successful Transform
 * pushes the current values onto _Stack before converting them, and Retransform pops them back.
 * Calls must therefore be paired in last-in, first-out order.
 */
using System;
using System.Collections.Generic;
using LTDrawingF = BriveVik.Drawing;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Geometry;
using BriveVik.Common.Logging;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents
{
 public class PositionedWindowlessComponentEventArgs: WindowlessComponentEventArgs, IPosition, IDefaultSize
 {
  public PositionedWindowlessComponentEventArgs(EventArgs innerEventArgs): base(innerEventArgs)
  {
   this.Point = LTDrawingF.PointF.Empty;
   DefaultSize = new LTDrawingF.SizeF(1.0f, 1.0f);
  }

  public LTDrawingF.PointF Point { get; set; }

  public LTDrawingF.SizeF DefaultSize { get; set; }

  public WindowlessComponent TransformTarget { get; set; }

  /// <summary>
  /// False for the constructor's 1x1 default and for an empty size. For example, 1x2 counts as
  /// valid and 1x1 does not.
  /// </summary>
  public bool DefaultSizeValid
  {
   get
   {
    return !DefaultSize.IsEmpty && ( DefaultSize.Width != 1 || DefaultSize.Height != 1 );
   }
  }

  public override void Transform(WindowlessComponent    target,
                                 TransformMethod        method)
  {
   // The check runs before anything is pushed, so a failed call leaves the stack balanced.
   if (target == null)
   {
    throw new ArgumentNullException();
   }

   switch (method)
   {
    case TransformMethod.FromPixel:
    {
     // The saved target is null, so the matching Retransform clears TransformTarget instead of
     // restoring the previous target.
     var entry = new StackEntry() { Point = this.Point, DefaultSize = this.DefaultSize, TransformTarget = null };
     this._Stack.Push(entry);

     // A single outer inverse composite matrix takes pixel coordinates straight into the target's
     // space.
     Matrix matrix = target.OuterInverseCompositeTransform;

     if (!this.Point.IsEmpty)
     {
      this.Point = matrix.TransformPoint(this.Point);
     }

     if (!this.DefaultSize.IsEmpty)
     {
      this.DefaultSize = this.DefaultSize.TransformSize(matrix);
     }

     this.TransformTarget = target;
     break;
    }
    case TransformMethod.ToChilds:
    {

     var entry = new StackEntry() { Point = this.Point, DefaultSize = this.DefaultSize, TransformTarget = this.TransformTarget };
     this._Stack.Push(entry);

     // For a target that is not a container, the values stay unchanged, but an entry is still
     // pushed and the target still set, so a Retransform is still needed.
     WindowlessContainer c = target as WindowlessContainer;

     if (c != null)
     {
      // Parent-specific inverse first, then the container's own inverse, so the point ends up
      // inside the container's child space.
      Matrix parent_inv = null;
      if (target.Parent != null)
       parent_inv = c.Parent.GetChildSpecificInverseTransform(target);
      Matrix inv  = c.InverseTransform;

      if (!this.Point.IsEmpty)
      {
       if(parent_inv!=null)
        this.Point = parent_inv.TransformPoint(this.Point);
       this.Point = inv.TransformPoint(this.Point);
      }

      if (!this.DefaultSize.IsEmpty)
      {
       if (parent_inv != null)
        this.DefaultSize = this.DefaultSize.TransformSize(parent_inv);
       this.DefaultSize = this.DefaultSize.TransformSize(inv);
      }
     }
     this.TransformTarget = target;
     break;
    }
    case TransformMethod.ToComponent:                                               // set back during retransform
    {
     var entry = new StackEntry() { Point = this.Point, DefaultSize = this.DefaultSize, TransformTarget = this.TransformTarget };
     this._Stack.Push(entry);

     // Only the parent's child-specific inverse is applied. A component without a parent keeps its
     // values as they are.
     Matrix parentInverse = null;

     if (target.Parent != null)
     {
      parentInverse = target.Parent.GetChildSpecificInverseTransform(target);
     }

     if (!this.Point.IsEmpty && parentInverse != null)
     {
      this.Point = parentInverse.TransformPoint(this.Point);
     }

     if (!this.DefaultSize.IsEmpty && parentInverse != null)
     {
      this.DefaultSize = this.DefaultSize.TransformSize(parentInverse);
     }

     this.TransformTarget = target;
     break;
    }
    default:
    {
     // Nothing is pushed here, so the stack does not change.
     TraceHelper.Assert("Transform???", false);
     break;
    }
   } // switch
  } // Transform

 public override void Retransform()
 {
  // With an empty stack, Retransform does nothing.
  if (this._Stack.Count == 0)
  {
   return;
  }

  var t = this._Stack.Pop();

  this.Point           = t.Point;
  this.DefaultSize     = t.DefaultSize;
  this.TransformTarget = t.TransformTarget;
 } // Retransform

 /// <summary>
 /// A snapshot of the three values, so Retransform can put all of them back together.
 /// </summary>
 protected class StackEntry
 {
  public LTDrawingF.PointF            Point { get; set; }
  public LTDrawingF.SizeF        DefaultSize { get; set; }
  public WindowlessComponent TransformTarget { get; set; }
 } // StackEntry

 protected Stack<StackEntry> _Stack = new Stack<StackEntry>();
 } // PositionedWindowlessComponentEventArgs
} // BriveVik.WindowlessComponents
