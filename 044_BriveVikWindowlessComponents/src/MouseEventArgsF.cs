/*
 * Wraps WinForms mouse data with a float point and the Handled and Catched flags, which default to
 * false.
 */
using System.Windows.Forms;
using WF = System.Windows.Forms;
using LTDrawingF = BriveVik.Drawing;
using BriveVik.WindowlessComponents;

namespace BriveVik.WindowlessComponents
{
 public class MouseEventArgsF: PositionedWindowlessComponentEventArgs
 {
  public MouseEventArgsF(WF.MouseEventArgs e,
                         LTDrawingF.PointF point,
                         bool handled = false,
                         bool catched = false) : base(e)
  {
   this.Point    = point;
   this.Handled  = handled;
   this.Catched  = catched;
  }

  public WF.MouseEventArgs MouseEventArgs { get { return (WF.MouseEventArgs)m_InnerEventArgs; } }
  /// <summary>
  /// Reads the button straight from the wrapped WinForms arguments on every access.
  /// </summary>
  public WF.MouseButtons Button { get { return this.MouseEventArgs.Button; } }
 } // MouseEventArgsF
} // BriveVik.WindowlessComponents
