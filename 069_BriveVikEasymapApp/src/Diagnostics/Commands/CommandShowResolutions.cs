/*
 * Reads the physical horizontal and vertical DPI of three drawing targets: the desktop, a 1x1
 * bitmap set to 300 dpi, and the XPS document printer. The values are shown as a tab-separated
 * table in one message box.
 */
using System;
using System.Text;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Drawing;
using System.Drawing.Printing;

using LDA = System.Drawing.Graphics;
using LD = BriveVik.Drawing.Winforms;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
 class CommandShowResolutions : Command
 {
   public CommandShowResolutions()
     : base("Physikalische Auflösungen verschiedener Quellen anzeigen...")
   {
   }

   private IGraphics GetDesktopGraphics()
   {
     return LD.Desktop.GetGraphics();
   }

   private IGraphics GetBitmapGraphics()
   {
     IBitmap b = LD.WinformsFactory.Default.CreateBitmap(1, 1);
     // The bitmap only carries a resolution, so the readout shows whether the graphics layer
     // reports the 300 dpi set on it.
     b.SetResolution(300.0f,300.0f);
     return LD.WinformsFactory.Default.CreateGraphics(b);
   }

   private IGraphics GetXPSGraphics()
   {
     var pd = new System.Drawing.Printing.PrintDocument();
     // Creating measurement graphics fails if no printer of this name is installed; OnExecute
     // catches that.
     pd.PrinterSettings.PrinterName =  "Microsoft XPS Document Writer";
     LDA b = pd.PrinterSettings.CreateMeasurementGraphics(pd.DefaultPageSettings);
     return LD.Extensions.FromGDI(b);
   }

   protected override void OnExecute(CommandExecuteArgs executeArgs)
   {
     StringBuilder sb = new StringBuilder();
     sb.Append("Gerät:\tHoriz.\tVertik.\n");

     ResolutionInformation ri, rb, rx;
     using (IGraphics g = GetDesktopGraphics())
       ri = g.GetResolutionInformation();

     sb.AppendFormat("Screen:\t{0}\t{1}\n", ri.PhysicalDpiX, ri.PhysicalDpiY);

     using (IGraphics g = GetBitmapGraphics())
       rb = g.GetResolutionInformation();

     sb.AppendFormat("Bitmap:\t{0}\t{1}\n", rb.PhysicalDpiX, rb.PhysicalDpiY);

     // Only the printer step is guarded; a missing printer gives a "nicht vorhanden" line instead
     // of aborting the whole readout.
     try
     {
       using (IGraphics g = GetXPSGraphics())
         rx = g.GetResolutionInformation();

       sb.AppendFormat("XPS-Prt.:\t{0}\t{1}\n", rx.PhysicalDpiX, rx.PhysicalDpiY);
     }
     catch (Exception)
     {
       sb.AppendFormat("XPS-Prt.:nicht vorhanden");
     }

      MessageBox.Show(sb.ToString());
   }
 }
}
