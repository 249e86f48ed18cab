using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Export.ImageFormats;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.ImportExport.Export.DocumentFormat
{
    /// <summary>
    /// Dokumentformat, das ein Blatt nicht als ein einziges Bild, sondern Element für Element
    /// exportiert: Jede Komponente des Blattes (bzw. der Hintergrund) wird als Bild in eine temporäre
    /// Datei geschrieben und an das abgeleitete Dokument (z.B. Word, PowerPoint) übergeben.
    /// </summary>
    public abstract class BasePaperElementsDocumentFormat : BasePaperBasedDocumentFormat
    {
        /// <summary>
        /// Daten zum Beginn einer neuen Seite.
        /// </summary>
        public class StartPageArgs : EventArgs
        {
            public StartPageArgs(SizeF pageCmSize)
            {
                this.PageCmSize = pageCmSize;
            }

            /// <summary>
            /// Größe der Seite in cm.
            /// </summary>
            public SizeF PageCmSize { get; private set; }

            /// <summary>
            /// Vom Dokument in <see cref="StartPage"/> gesetzt: Verhältnis der Ausgabegröße zur
            /// Seitengröße. Die Bilder der Seite werden mit entsprechend angepasster Auflösung erzeugt.
            /// </summary>
            public float OutputScale { get; set; } = 1f;
        }

        /// <summary>
        /// Ein beim Export aufgetretener Fehler, der den Export nicht abgebrochen hat.
        /// </summary>
        public class ExceptionEntry
        {
            public ExceptionEntry(string action, Exception exception)
            {
                this.Action = action;
                this.Exception = exception;
            }

            public string Action { get; private set; }
            public Exception Exception { get; private set; }
        }

        /// <summary>
        /// Auflösung (dpi), mit der die Bilder der Komponenten erzeugt werden.
        /// </summary>
        protected const float ExportResolution = 300f;

        private readonly List<ExceptionEntry> m_exceptionEntries = new List<ExceptionEntry>();
        private float m_outputScale = 1f;

        /// <summary>
        /// Die Komponente, die gerade exportiert wird (bei StartPage/EndPage das Blatt selbst).
        /// </summary>
        protected WindowlessComponent CurrentComponent { get; private set; }

        /// <summary>
        /// Fenster, das als Besitzer von Meldungen dient.
        /// </summary>
        public IWin32Window ParentWindow { get; set; }

        /// <summary>
        /// True: jede Komponente des Blattes wird als eigenes Bild exportiert, sonst das Blatt als ein Bild.
        /// </summary>
        public bool ExportUngrouped { get; set; }

        /// <summary>
        /// True, wenn der Hintergrund auch beim gruppierten Export als eigenes Bild übergeben werden soll.
        /// </summary>
        protected virtual bool AlwaysExportBackgroundUngrouped => false;

        /// <summary>
        /// Fehler, die beim Export aufgetreten sind, ohne ihn abzubrechen.
        /// </summary>
        public IList<ExceptionEntry> ExceptionEntries => m_exceptionEntries.AsReadOnly();

        #region abstrakte Schnittstelle zum Dokument

        /// <summary>
        /// Bildformat, in dem die Komponenten exportiert werden.
        /// </summary>
        protected abstract BaseImageFormat CreateContentImageFormat(IDrawingFactory fact);

        /// <summary>
        /// Fügt das Bild des Blatthintergrundes in die aktuelle Seite ein.
        /// </summary>
        public abstract void AddBackgroundImage(string filename);

        /// <summary>
        /// Fügt ein Bild an der angegebenen Stelle (in cm der Seite) in die aktuelle Seite ein.
        /// </summary>
        public abstract void AddImage(string filename, RectangleF cmLocation);

        /// <summary>
        /// Beginnt eine neue Seite; <see cref="CurrentComponent"/> ist dabei das Blatt.
        /// </summary>
        public abstract void StartPage(StartPageArgs e);

        /// <summary>
        /// Schließt die aktuelle Seite ab.
        /// </summary>
        public abstract void EndPage();

        #endregion

        /// <summary>
        /// Faktor, um den der Bildausschnitt einer Komponente um ihre Mitte vergrößert wird.
        /// </summary>
        protected virtual float ComponentBoxEnlargement(WindowlessComponent wc)
        {
            return 1f;
        }

        /// <summary>
        /// True, wenn der Rahmen der Komponente in ihr Bild gezeichnet wird; sonst zeichnet ihn das Dokument.
        /// </summary>
        protected virtual bool DrawComponentBorder(WindowlessComponent wc)
        {
            return true;
        }

        /// <summary>
        /// Merkt einen Fehler, der den Export nicht abbricht.
        /// </summary>
        protected void AddExceptionEntry(string action, Exception ex)
        {
            m_exceptionEntries.Add(new ExceptionEntry(action, ex));
            TraceHelper.TraceError(ex, false);
        }

        public override void AddPage(WindowlessContainer p)
        {
            if (p == null)
                throw new ArgumentNullException(nameof(p));

            IDrawingFactory fact = p.Control != null ? p.Control.DrawingFactory : null;
            if (fact == null)
                fact = Factories.Instance;

            this.CurrentComponent = p;
            StartPageArgs args = new StartPageArgs(GetPageCmSize(p));
            this.StartPage(args);
            m_outputScale = (args.OutputScale > 0 && !float.IsInfinity(args.OutputScale)) ? args.OutputScale : 1f;
            try
            {
                bool separateBackground = this.ExportBackground && (this.ExportUngrouped || this.AlwaysExportBackgroundUngrouped);

                if (separateBackground)
                {
                    this.CurrentComponent = p;
                    string file = this.ExportImage(fact, p, p.Location, true, true);
                    try
                    {
                        this.AddBackgroundImage(file);
                    }
                    finally
                    {
                        DeleteTempFile(file);
                    }
                }

                if (this.ExportUngrouped)
                {
                    foreach (WindowlessComponent wc in p.Childs)
                    {
                        if (wc == null || !wc.Visible || wc.Deleted || wc.Location == null)
                            continue;
                        this.CurrentComponent = wc;
                        this.ExportComponent(fact, wc, false);
                    }
                }
                else
                {
                    this.CurrentComponent = p;
                    this.ExportComponent(fact, p, this.ExportBackground && !separateBackground);
                }
            }
            finally
            {
                this.CurrentComponent = p;
                try
                {
                    this.EndPage();
                }
                finally
                {
                    this.CurrentComponent = null;
                }
            }
        }

        /// <summary>
        /// Größe des Blattes in cm (Papier: die Blattgröße, sonst der nutzbare Bereich).
        /// </summary>
        private static SizeF GetPageCmSize(WindowlessContainer p)
        {
            if (p is Paper paper)
                return paper.Bounds.Size;
            return p.UsableArea.Bounds.Size;
        }

        /// <summary>
        /// Exportiert eine Komponente als Bild und übergibt es mit ihrer Lage (cm) an das Dokument.
        /// </summary>
        private void ExportComponent(IDrawingFactory fact, WindowlessComponent wc, bool withBackground)
        {
            RectangleF box = wc.Location.Bounds;
            float enlargement = this.ComponentBoxEnlargement(wc);
            if (enlargement > 0 && enlargement != 1f)
            {
                float dx = box.Width * (enlargement - 1f) / 2f;
                float dy = box.Height * (enlargement - 1f) / 2f;
                box = new RectangleF(box.X - dx, box.Y - dy, box.Width + 2 * dx, box.Height + 2 * dy);
            }
            if (box.Width <= 0 || box.Height <= 0)
                return;

            string file = null;
            try
            {
                file = this.ExportImage(fact, wc, new ParallelogramF(box), false, withBackground);
                this.AddImage(file, box);
            }
            catch (Exception ex)
            {
                this.AddExceptionEntry(wc.Caption, ex);
            }
            finally
            {
                DeleteTempFile(file);
            }
        }

        /// <summary>
        /// Zeichnet die Komponente (oder nur das Blatt ohne Kinder) in eine temporäre Bilddatei.
        /// </summary>
        private string ExportImage(IDrawingFactory fact, WindowlessComponent wc, ParallelogramF viewport, bool onlyComponentItself, bool withBackground)
        {
            Paper paper = wc as Paper;
            bool oldExportBackground = paper != null && paper.ExportBackground;
            Pen oldBorder = null;
            bool removeBorder = !onlyComponentItself && wc.IsBorderVisible && !this.DrawComponentBorder(wc);

            using (BaseImageFormat fmt = this.CreateContentImageFormat(fact))
            {
                RectangleF bounds = viewport.Bounds;
                // Paper and its children use cm; other containers are treated the same way.
                float pixPerCm = ExportResolution / 2.54f * m_outputScale;
                fmt.Size = new Size(
                    Math.Max(1, (int)Math.Ceiling(bounds.Width * pixPerCm)),
                    Math.Max(1, (int)Math.Ceiling(bounds.Height * pixPerCm)));
                fmt.Viewport = viewport;

                fmt.Draw += (sender, e) =>
                {
                    PaintArgs pa = new PaintArgs(e.Graphics, DrawAction.Grafikexport, e.PaintableArea)
                    {
                        AddMetafileComments = fmt.GetUseMetafileComments(),
                        PerformLayout = true,
                    };
                    if (onlyComponentItself)
                        pa.FilterDrawComponent = c => c == wc;
                    wc.Draw(pa);
                };

                string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + (fmt.DefaultExtension ?? "tmp").TrimStart('.'));
                try
                {
                    if (paper != null)
                        paper.ExportBackground = withBackground;
                    if (removeBorder)
                    {
                        oldBorder = wc.Border;
                        wc.Border = null;
                    }
                    fmt.SaveToFile(new SaveImageToFileEventArgs(file));
                }
                catch
                {
                    DeleteTempFile(file);
                    throw;
                }
                finally
                {
                    if (removeBorder)
                        wc.Border = oldBorder;
                    if (paper != null)
                        paper.ExportBackground = oldExportBackground;
                }
                return file;
            }
        }

        private static void DeleteTempFile(string file)
        {
            if (string.IsNullOrEmpty(file))
                return;
            try
            {
                if (File.Exists(file))
                    File.Delete(file);
            }
            catch (IOException ex)
            {
                TraceHelper.TraceError(ex, false);
            }
            catch (UnauthorizedAccessException ex)
            {
                TraceHelper.TraceError(ex, false);
            }
        }
    }
}
