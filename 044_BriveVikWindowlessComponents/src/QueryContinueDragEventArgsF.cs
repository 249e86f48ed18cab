/*
 * Wraps WinForms query-continue-drag data. The implicit conversion and the property both cast the
 * wrapped arguments back to QueryContinueDragEventArgs.
 */
using System.Windows.Forms;
using WF = System.Windows.Forms;

namespace BriveVik.WindowlessComponents
{
 public class QueryContinueDragEventArgsF: WindowlessComponentEventArgs
 {
  public QueryContinueDragEventArgsF(QueryContinueDragEventArgs args): base(args)
  { }

  public static implicit operator QueryContinueDragEventArgs(QueryContinueDragEventArgsF args)
  {
   return (QueryContinueDragEventArgs)args.m_InnerEventArgs;
  }

  public WF.QueryContinueDragEventArgs QueryContinueDragEventArgs { get { return (WF.QueryContinueDragEventArgs)m_InnerEventArgs; } }
 } // QueryContinueDragEventArgsF
} // BriveVik.WindowlessComponents
