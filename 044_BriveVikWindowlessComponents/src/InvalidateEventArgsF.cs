/*
 * Event data that names the parallelogram area to be invalidated.
 */
using System;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.WindowlessComponents
{
 public class InvalidateEventArgsF: EventArgs
 {
  public InvalidateEventArgsF(ParallelogramF par)
  {
   this.m_par = par;
  }

  public ParallelogramF ParallelogramF { get { return this.m_par; } }
  private ParallelogramF m_par;
 }
}
