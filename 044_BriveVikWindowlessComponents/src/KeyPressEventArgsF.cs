/*
 * Wraps WinForms key-press data. The implicit conversion lets it be passed where KeyPressEventArgs
 * is expected, and the property casts the wrapped arguments back.
 */
using System.Windows.Forms;
using WF = System.Windows.Forms;

namespace BriveVik.WindowlessComponents
{
 public class KeyPressEventArgsF: WindowlessComponentEventArgs
 {
  public KeyPressEventArgsF(KeyPressEventArgs args): base(args)
  { }

  public static implicit operator KeyPressEventArgs(KeyPressEventArgsF args)
  {
   return (KeyPressEventArgs)args.m_InnerEventArgs;
  }

  public WF.KeyPressEventArgs KeyPressEventArgs { get { return (WF.KeyPressEventArgs)m_InnerEventArgs; } }
 } // KeyPressEventArgsF
} // BriveVik.WindowlessComponents
