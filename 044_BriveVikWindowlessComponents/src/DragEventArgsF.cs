/*
 * Wraps a WinForms drag event together with a point in this library's float coordinates and the
 * Handled and Catched flags. DragEventArgs casts the wrapped arguments back.
 */
using System.Windows.Forms;
using WF = System.Windows.Forms;
using LTDrawingF = BriveVik.Drawing;

namespace BriveVik.WindowlessComponents
{
 public class DragEventArgsF: PositionedWindowlessComponentEventArgs
 {
  public DragEventArgsF(WF.DragEventArgs e,
                        LTDrawingF.PointF point,
                        bool handled,
                        bool catched) : base(e)
  {
   this.Point = point;
   this.Handled = handled;
   this.Catched = catched;
  }

  public WF.DragEventArgs DragEventArgs { get { return (WF.DragEventArgs)m_InnerEventArgs; } }
 } // DragEventArgsF
} // BriveVik.WindowlessComponents
