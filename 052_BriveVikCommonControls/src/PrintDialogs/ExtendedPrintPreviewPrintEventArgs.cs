/*
 * Event data that carries an optional print document.
 */
using System;
using System.Drawing.Printing;

namespace BriveVik.Common.Controls.PrintDialogs;

public class ExtendedPrintPreviewPrintEventArgs : EventArgs {
   public PrintDocument? Document;
}
