/*
 * Wraps WinForms key data. The implicit conversion and the KeyEventArgs property both cast the
 * wrapped arguments back.
 */
using System.Windows.Forms;
using WF = System.Windows.Forms;

namespace BriveVik.WindowlessComponents
{
 public class KeyEventArgsF: WindowlessComponentEventArgs
 {
  public KeyEventArgsF(KeyEventArgs args): base(args)
  { }

  public static implicit operator KeyEventArgs(KeyEventArgsF args)
  {
   return (KeyEventArgs)args.m_InnerEventArgs;
  }

  public WF.KeyEventArgs KeyEventArgs { get{ return (WF.KeyEventArgs)m_InnerEventArgs; } }
 } // KeyEventArgsF
} // BriveVik.WindowlessComponents
