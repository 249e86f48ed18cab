/*
 * Adds a command that shows every map view of the current document as a PowerPoint slide show. On
 * click, each MapView is exported through a PPTImageFormat subclass that appends its slide to one
 * shared temporary .ppt file. The subclass carries the view, so the Draw handler knows which
 * drawing area to paint. The finished file is then opened in a visible PowerPoint instance and run
 * as a slide show. The click handler blocks until the show ends, and the temp file is deleted in
 * every case.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Logging;
using BriveVik.Drawing.Imaging;
using BriveVik.Easymap.App;
using BriveVik.Easymap.Controls;
using BriveVik.WindowlessComponents;
using BriveVik.Easymap.MSOfficeInterop.ImageFormats;
using BriveVik.Export.ImageFormats;
using BriveVik.Drawing;
using Microsoft.Office.Interop.PowerPoint;
using BriveVik.Common.IO;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.MSOfficeInterop
{
  internal class ShowPresentationPlugin : IEMPlugin
    {
        public void Initialize(EMPluginManager manager)
        {
            EMRegisteredCommand rc = new EMRegisteredCommand(EMRegisteredCommandType.Action, "PPT-Präsentation zeigen...");
            rc.Category = "40";
            rc.Ordinal = 1;
            rc.Click += new EMRegisteredCommandDelegate(rc_Click);
            manager.RegisteredCommands.Add(rc);
        }

        void rc_Click(object sender, EMRegisteredCommandArgs e)
        {
            // The same file name is passed to every export, so successive AppendToFile calls add
            // their slides to one presentation.
            string filename = FileCopyManager.GenerateAndRegisterTempFile("tmp.ppt");
            try
            {
                foreach (MapView mv in e.Document.NodeManager.FindByType<MapView>())
                {
                    PPTImageFormatX fmt = new PPTImageFormatX();
                    // Width is fixed at 1200 and height follows the drawing area's aspect ratio:
                    // an area of 800 by 600 gives 1200 * 600 / 800 = 900. The int cast drops any
                    // fraction.
                    fmt.Size = new Size(1200, (int)(1200f * mv.MapContainer.Zeichenflaeche.Location.Height / mv.MapContainer.Zeichenflaeche.Location.Width));

                    // fmt_Draw reads the view from the sender's MapView field, so the handler and
                    // the field are both set before the export runs.
                    fmt.Draw += new BaseImageFormat.DrawEventHandler(fmt_Draw);
                    fmt.MapView = mv;
                    fmt.Viewport = mv.MapContainer.Zeichenflaeche.Location;
                    fmt.AppendToFile(new SaveImageToFileEventArgs(filename));                    
                }

                ShowPresentation(filename);
            }
            catch (Exception ex)
            {
                // e.Document?.Form yields null instead of throwing when the document is null;
                // errors from exporting or showing are displayed against that form.
                TraceHelper.DisplayError((e.Document?.Form).ToIWindow(), ex, true);
            }
            finally
            {
                // Runs whether the show succeeded or failed. By this point ShowPresentation has
                // already closed the presentation in its own finally block.
                File.Delete(filename);
            }
        }

        /// <summary>
        /// Paints the view's drawing area into the export graphics using the printer draw action
        /// and a rectangle at 0,0 with the format's size.
        /// </summary>
        void fmt_Draw(object sender, DrawImageEventArgs e)
        {
            PPTImageFormatX fmt = sender as PPTImageFormatX;

            PaintArgs pa = new PaintArgs(e.Graphics, DrawAction.PaintToPrinter, new Rectangle(new Point(0,0), fmt.Size));
            WindowlessComponent wlc = fmt.MapView.MapContainer.Zeichenflaeche;

            wlc.Draw(pa);
        }

        /// <summary>
        /// Adds the MapView field that ties each export to the view fmt_Draw must paint.
        /// </summary>
        private class PPTImageFormatX : PPTImageFormat
        {
            public MapView MapView;

            public PPTImageFormatX()
                : this(Factories.Instance)
            { }

            public PPTImageFormatX(IDrawingFactory fact)
                : base(fact)
            {
            }
        }

        public void UnInitialize(EMPluginManager manager)
        {
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Opens the file as untitled in a visible window and runs it from the first to the last
        /// slide. It then polls every 100 ms until no slide show window remains, which blocks the
        /// calling thread for the whole show.
        /// </summary>
        private void ShowPresentation(string filename)
        {
            PowerPoint.Application pptApplication = null;
            PowerPoint.Presentations pptPresentations = null;
            PowerPoint._Presentation pptPresentation = null;
            PowerPoint.SlideShowWindows pptShowWindows = null;
            PowerPoint.SlideShowSettings pptShowSettings = null;
            PowerPoint.Slides pptslides = null;
            Microsoft.Office.Core.Assistant assistant = null;
            bool assistantState;

            pptApplication = new PowerPoint.Application();
            try
            {
            pptApplication.Visible = Microsoft.Office.Core.MsoTriState.msoTrue;

            pptPresentations = pptApplication.Presentations;

            pptPresentation = pptPresentations.Open(
                filename,
                Microsoft.Office.Core.MsoTriState.msoFalse,
                Microsoft.Office.Core.MsoTriState.msoTrue,
                Microsoft.Office.Core.MsoTriState.msoTrue);

            pptslides = pptPresentation.Slides;

            // The Office Assistant is switched off for the show; its previous state is kept so it
            // can be restored.
            assistant = pptApplication.Assistant;
            assistantState = assistant.On;
            assistant.On = false;

            // Show the slide show settings of the newly opened presentation.
            pptShowSettings = pptPresentation.SlideShowSettings;

            pptShowSettings.StartingSlide = 1;
            pptShowSettings.EndingSlide = pptslides.Count;

            //start slide show
            pptShowSettings.Run();
            pptShowWindows = pptApplication.SlideShowWindows;

            while (pptShowWindows.Count >= 1) //wait until slide show has finished...
            {
                System.Threading.Thread.Sleep(100);
            }

            //restore assistant state
            if (assistantState == true)
            {
                // An assistant that was enabled before is switched back on but left hidden.
                assistant.On = true;
                assistant.Visible = false;
            }

            }
            finally
            {
            #region close and release all ppt objects
            // Cleanup sits in finally, so the presentation is closed and PowerPoint quit even when
            // opening or running the show throws. Each object is null-checked because the try may
            // fail before that object is assigned.
            if (pptPresentation != null)
            {
                pptPresentation.Close();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(pptPresentation);
            }
            pptPresentation = null;

            if (pptPresentations != null)
                System.Runtime.InteropServices.Marshal.ReleaseComObject(pptPresentations);
            pptPresentations = null;

            if (pptslides != null)
                System.Runtime.InteropServices.Marshal.ReleaseComObject(pptslides);
            pptslides = null;

            if (pptShowSettings != null)
                System.Runtime.InteropServices.Marshal.ReleaseComObject(pptShowSettings);
            pptShowSettings = null;

            if (pptShowWindows != null)
                System.Runtime.InteropServices.Marshal.ReleaseComObject(pptShowWindows);
            pptShowWindows = null;

            pptApplication.Quit();

            if (assistant != null)
                System.Runtime.InteropServices.Marshal.ReleaseComObject(assistant);
            assistant = null;

            System.Runtime.InteropServices.Marshal.ReleaseComObject(pptApplication);
            pptApplication = null;

            // Forcing a collection finalizes any remaining wrappers that were not released
            // explicitly above.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            #endregion
            }
        }
    }
}
