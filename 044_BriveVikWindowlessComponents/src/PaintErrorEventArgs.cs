/*
 * Carries an exception raised while painting. A handler can set Handled to mark that it dealt with
 * the error.
 */
using System;

namespace BriveVik.WindowlessComponents
{
 public class PaintErrorEventArgs
 {
  public PaintErrorEventArgs(Exception error)
  {
   Error = error;
  }

  public Exception Error
  {
   get;
   private set;
  }

  public bool Handled
  {
   get;
   set;
  }
 }
}
