/*
 * Event data that names the component whose selection state changed.
 */
using System;

namespace BriveVik.WindowlessComponents
{
 public class SelectionStateChangedArgs: EventArgs
 {
  public WindowlessComponent AffectedComponent { get; set; }
 }
}
