/*
 * Wraps WinForms give-feedback data. The implicit conversion lets an instance be passed wherever
 * GiveFeedbackEventArgs is expected.
 */
using System.Windows.Forms;
using WF = System.Windows.Forms;

namespace BriveVik.WindowlessComponents
{
 public class GiveFeedbackEventArgsF: WindowlessComponentEventArgs
 {
  public GiveFeedbackEventArgsF(GiveFeedbackEventArgs args): base(args)
  { }

  /// <summary>
  /// The conversion reads the wrapped arguments, so a null instance throws NullReferenceException.
  /// </summary>
  public static implicit operator GiveFeedbackEventArgs(GiveFeedbackEventArgsF args)
  {
   return (GiveFeedbackEventArgs)args.m_InnerEventArgs;
  }

  public WF.GiveFeedbackEventArgs GiveFeedbackEventArgs { get { return (WF.GiveFeedbackEventArgs)m_InnerEventArgs; } }
 } // GiveFeedbackEventArgsF
} // BriveVik.WindowlessComponents
