/*
 * Event data for starting a drag of several components. Handlers can supply the data object and
 * the allowed effects, and GetOffsetSize gives a per-component offset.
 */
using System;
using System.Collections.Generic;
using LTDrawingF = BriveVik.Drawing;

namespace BriveVik.WindowlessComponents
{
 public class WindowlessComponentStartDragDropEventArgs: EventArgs
 {
  public WindowlessComponentStartDragDropEventArgs(IEnumerable<WindowlessComponent> wcs)
  {
   this.WindowlessComponents = wcs;

   // The default offset is a zero size for every component, so handlers that ignore offsets need
   // not set this.
   this.GetOffsetSize = wc => new LTDrawingF.SizeF(); 
  }

  /// <summary>
  /// Only code in this assembly can replace the component set.
  /// </summary>
  public IEnumerable<WindowlessComponent> WindowlessComponents { get; internal set; }

  public System.Windows.Forms.IDataObject DataObject { get; set; }

  public System.Windows.Forms.DragDropEffects AllowedEffects { get; set; }

  public Func<WindowlessComponent, LTDrawingF.SizeF>  GetOffsetSize    { get; set; }
 } // WindowlessComponentStartDragDropEventArgs
} // BriveVik.WindowlessComponents
