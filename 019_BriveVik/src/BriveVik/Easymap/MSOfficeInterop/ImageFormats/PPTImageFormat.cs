/*
 * Exports a drawing into a PowerPoint presentation through COM automation. The metafile base class
 * first writes the drawing to a temporary EMF file. A PowerPoint instance is then started, and a
 * presentation is either created or, when appending to an existing file, opened. One blank slide
 * holding the picture is added at the end and the file is saved. Afterwards the COM objects are
 * released, PowerPoint is quit, and the garbage collector is forced so that leftover runtime
 * callable wrappers get finalized.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using BriveVik.Common.IO;
using BriveVik.Drawing;
using BriveVik.Drawing.Imaging;
using BriveVik.Export.ImageFormats;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Office = Microsoft.Office.Core;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace BriveVik.Easymap.MSOfficeInterop.ImageFormats
{
    class PPTImageFormat : MetafileImageFormat
    {
        public PPTImageFormat()
            : this(Factories.Instance)
        {
        }

        public PPTImageFormat(IDrawingFactory fact)
            : base(fact)
        {
            // Dual EMF records carry both EMF+ and plain EMF content in one metafile.
            this.EmfType = EmfType.EmfPlusDual;
            this.DefaultExtension = ".ppt";
            this.Caption = "Power-Point Präsentation (*.ppt)";
            this.Filter = string.Format("{0} (*{1})|*{2}", "Power-Point Präsentationen", this.DefaultExtension,
                                        this.DefaultExtension);
        }

        /// <summary>
        /// Supporting multiple drawings per file matches AppendToFile, which adds one slide per
        /// call to the same presentation.
        /// </summary>
        public override ProductionCapabilitiesFlags ProductionCapabilities
        {
            get { return ProductionCapabilitiesFlags.SingleFile | ProductionCapabilitiesFlags.MultipleDrawingsPerFile; }
        }

        public override void AppendToFile(SaveImageToFileEventArgs e)
        {
            SaveToFile(e, true);
        }

        public override void SaveToFile(SaveImageToFileEventArgs e)
        {
            SaveToFile(e, false);
        }

        private string m_tmpFilename;

        /// <summary>
        /// Shared body of AppendToFile and SaveToFile. bAppend only decides whether an existing
        /// target file is opened and extended, or a new presentation is saved under that name
        /// instead.
        /// </summary>
        private void SaveToFile(SaveImageToFileEventArgs e, bool bAppend)
        {
            m_tmpFilename = FileCopyManager.GenerateAndRegisterTempFile("tmp.emf");
            // The base class renders into the temp EMF rather than into the requested target;
            // e.Filename is kept for the presentation itself.
            base.SaveToFile(SaveImageToFileEventArgs.ReplaceFilename(e, m_tmpFilename));

            // PowerPoint is started from a fixed CLSID rather than by ProgID.
            PowerPoint.Application pptApplication = (PowerPoint.Application)
              Activator.CreateInstance(
                Marshal.GetTypeFromCLSID(
                  new Guid("91493441-5A91-11CF-8700-00AA0060263B")));

            PowerPoint.Presentations presentations;
            PowerPoint._Presentation presentation;
            PowerPoint.Slides slides;
            PowerPoint._Slide slide;

            bool bExistsOnDisk = false;
            // An existing file is reused only when appending. A plain save, or a target that does
            // not exist yet, starts from a fresh presentation.
            if (File.Exists(e.Filename))
            {
                bExistsOnDisk = bAppend;
            }


            // Create a new presentation
            presentations = pptApplication.Presentations;

            // Passing msoFalse for WithWindow keeps the presentation out of a visible window.
            MsoTriState wb = MsoTriState.msoFalse;

            if (bExistsOnDisk)
            {
                presentation = presentations.Open(e.Filename, Office.MsoTriState.msoFalse, Office.MsoTriState.msoFalse, wb);
            }
            else
            {
                presentation = presentations.Add(wb);
            }

            PowerPoint.PageSetup pageSetup = presentation.PageSetup;

            // For portrait drawings, the slide width and height are swapped, but only in a new
            // presentation. A presentation opened from disk keeps its existing page setup.
            if (base.Height > base.Width && !bExistsOnDisk)
            {
                var ss = new SizeF(pageSetup.SlideWidth, pageSetup.SlideHeight);
                pageSetup.SlideWidth = ss.Height;
                pageSetup.SlideHeight = ss.Width;
            }

            slides = presentation.Slides;

            // Count + 1 places the new slide after all existing ones; in a new, empty presentation
            // it becomes slide 1.
            int nSlideIndex = slides.Count + 1;

            slide = slides.Add(nSlideIndex, PpSlideLayout.ppLayoutBlank);



            RectangleF rcSlideBounds = new RectangleF(0, 0, pageSetup.SlideWidth, pageSetup.SlideHeight);
            RectangleF rcImageBounds = new RectangleF(0, 0, this.Width, this.Height);

            // The picture's placement comes from fitting the image bounds into the slide bounds,
            // both anchored at 0,0.
            RectangleF rcActualImageBounds = rcImageBounds.IsotropicFit(rcSlideBounds);

            PowerPoint.Shapes shapes = slide.Shapes;
            // With LinkToFile set to false and SaveWithDocument set to true, the picture is
            // embedded in the presentation. That is what allows the temp EMF to be deleted right
            // after.
            PowerPoint.Shape shapeX = shapes.AddPicture(m_tmpFilename, Office.MsoTriState.msoFalse, Office.MsoTriState.msoTrue,
                                        rcActualImageBounds.Left, rcActualImageBounds.Top, rcActualImageBounds.Width, rcActualImageBounds.Height);

            File.Delete(m_tmpFilename);
            m_tmpFilename = null;

            // Save the presentation to a file
            presentation.SaveAs(e.Filename, PpSaveAsFileType.ppSaveAsDefault, Office.MsoTriState.msoFalse);

            Marshal.ReleaseComObject(pageSetup);
            pageSetup = null;
            Marshal.ReleaseComObject(shapeX);
            shapeX = null;
            Marshal.ReleaseComObject(shapes);
            shapes = null;
            Marshal.ReleaseComObject(slide);
            slide = null;
            Marshal.ReleaseComObject(slides);
            slides = null;
            presentation.Close();
            Marshal.ReleaseComObject(presentation);
            presentation = null;
            Marshal.ReleaseComObject(presentations);
            presentations = null;
            pptApplication.Quit();
            Marshal.ReleaseComObject(pptApplication);
            pptApplication = null;

            // Forcing a collection and waiting for finalizers cleans up COM wrappers that were not
            // released explicitly, so they no longer keep PowerPoint referenced.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }
}
