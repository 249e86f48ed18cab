/*
 * Wraps a touch gesture notification with a float point and the Handled and Catched flags.
 * GestureNotifyEventArgs casts the wrapped arguments back to their type.
 */
using BriveVik.Common.Controls.Touch;
using LTDrawingF = BriveVik.Drawing;

namespace BriveVik.WindowlessComponents
{
 public class GestureNotifyEventArgsF: PositionedWindowlessComponentEventArgs
 {
  public GestureNotifyEventArgsF(GestureNotifyEventArgs e,
                                 LTDrawingF.PointF point,
                                 bool handled,
                                 bool catched) : base(e)
  {
   Point    = point;
   Handled  = handled;
   Catched  = catched;
  }

  public GestureNotifyEventArgs GestureNotifyEventArgs { get { return (GestureNotifyEventArgs)m_InnerEventArgs; } }
 } // GestureNotifyEventArgsF
} // BriveVik.WindowlessComponents
