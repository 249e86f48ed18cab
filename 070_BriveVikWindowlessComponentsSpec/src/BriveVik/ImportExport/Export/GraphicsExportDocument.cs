/*
 * Exports one or more graphics through a pluggable image format, raising events so that callers
 * decide how many pages there are, where each page goes and what is drawn on it. Export binds an
 * optional scripting context and raises BeginExport to learn the page count. For each page it then
 * asks QueryExportSettings for file name, size and append mode, creates the target directory and
 * lets the image format save, while a private bridge class forwards the format's draw callbacks
 * into this document's own BeforeExportGraphics, ExportGraphics and AfterExportGraphics events.
 * Failures go through ExportError, whose handler chooses to skip, stop or rethrow. Once the page
 * loop has been entered, a finally block raises EndExport, unbinds the scripting context and
 * reports 100 percent progress.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.IO;
using BriveVik.Common.UIElements;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Drawing;
using BriveVik.Export.ImageFormats;
using BriveVik.WindowlessComponents.Special.ImportExport;
using BriveVik.Common;
using System.Runtime.CompilerServices;
using BriveVik.WindowlessComponents;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using System.IO;
using System.Globalization;
using BriveVik.Common.EventsHandling;
using ResourcesWF = BriveVik.WindowlessComponents.Special.ImportExport.Resources;
using BriveVik.Data.Common.Scripting;
using System.Diagnostics;
using System.Threading.Tasks;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using ProgressHelper = BriveVik.Common.Interfaces.ProgressHelper;

namespace BriveVik.ImportExport.Export
{
    /// <summary>
    /// Stellt ein Dokument dar, das exportiert werden soll.
    /// </summary>
    [DebuggerDisplay("Filename = {Filename}, Type = {GetType()}")]
    [ToolboxItem(false)]
    public class GraphicsExportDocument : Component, IProgressReporter
    {
        /// <summary>
        /// Per-page settings handed to QueryExportSettings. Export creates one instance per run and
        /// resets Filename, Size, CurrentPageIndex and ImageFormat before each page, but not
        /// AppendToPreviousFile, so a value a handler writes there carries over to later pages.
        /// </summary>
        public class QueryExportSettingsEventArgs : EventArgs
        {
            public int CurrentPageIndex;
            public Size Size;
            public string Filename;
            public BaseImageFormat ImageFormat;
            /// <summary>
            /// Defaults to true, but OnSaveImage only appends when the image format also reports
            /// SupportsAppendToFile; otherwise every page is saved as a new file.
            /// </summary>
            public bool AppendToPreviousFile = true;
        }

        /// <summary>
        /// One instance is shared by all pages and all draw events of a run; CurrentGraphics is set
        /// per page and the draw bridge overwrites the other fields before each event, so a handler
        /// sees the state of the current callback only.
        /// </summary>
        public class GraphicsExportEventArgs : EventArgs
        {
            public int CurrentGraphics;
            public IGraphics Graphics;
            public BriveVik.WindowlessComponents.DrawAction DrawAction = BriveVik.WindowlessComponents.DrawAction.Draw;
            public Size Size;
            public bool AddMetafileComments;
            public Rectangle PaintableArea;
            public BaseImageFormat ImageFormat;
        }

        public class BeginExportEventArgs : EventArgs
        {
            /// <summary>
            /// A BeginExport handler sets this to the number of pages. With the default of 1 a
            /// single graphic is exported; with 0 or less the page loop does not run, but EndExport
            /// and the final progress report still fire.
            /// </summary>
            public int GraphicsCount = 1;
        }

        public class EndExportEventArgs : EventArgs
        {
        }

        public class ExportErrorEventArgs : EventArgs
        {
            /// <summary>
            /// Read back after ExportError: ContinueExport skips the failing page and goes on,
            /// CancelExport ends the export without the user-cancel message, ThrowException
            /// rethrows the original exception.
            /// </summary>
            public enum ErrorHandlingOptions
            {
                ContinueExport,
                CancelExport,
                ThrowException
            }

            public System.Exception Error;
            public GraphicsExportEventArgs GraphicsExportEventArgs;
            /// <summary>
            /// Because ThrowException is the default, an error is rethrown unless some handler
            /// changes this value.
            /// </summary>
            public ErrorHandlingOptions ErrorHandling = ErrorHandlingOptions.ThrowException;
        }

        /// <summary>
        /// Ermöglicht das indirekte Abrufen der Events einer <see cref="GraphicsExportDocument"/>.
        /// </summary>
        private class ImageDrawContext
        {
            public GraphicsExportEventArgs _geea;
            public GraphicsExportDocument _expDoc;
            public BaseImageFormat _ImageFormat;

            /// <summary>
            /// All three arguments are required because every draw callback writes into the args,
            /// reads the image format and raises events on the document.
            /// </summary>
            public ImageDrawContext(GraphicsExportEventArgs geea, GraphicsExportDocument expDoc, BaseImageFormat imageFormat)
            {
                if (geea == null) { throw new ArgumentNullException(nameof(geea)); }
                if (expDoc == null) { throw new ArgumentNullException(nameof(expDoc)); }
                if (imageFormat == null) { throw new ArgumentNullException(nameof(imageFormat)); }

                _geea = geea;
                _expDoc = expDoc;
                _ImageFormat = imageFormat;
            }

            /// <summary>
            /// Graphics, DrawAction and PaintableArea come from the draw callback, while Size and
            /// the metafile comment flag are taken from the image format at the time of the
            /// callback.
            /// </summary>
            private void Apply(DrawImageEventArgs e)
            {
                _geea.Graphics = e.Graphics;
                _geea.Size = _ImageFormat.Size;
                _geea.DrawAction = e.DrawAction;
                _geea.PaintableArea = e.PaintableArea;
                _geea.AddMetafileComments = _ImageFormat.GetUseMetafileComments();
            }

            /// <summary>
            /// Each handler calls Apply first so that the document event carries the state of this
            /// very callback rather than an earlier one.
            /// </summary>
            public void OnBeforeDraw(object sender, DrawImageEventArgs e)
            {
                Apply(e);
                _expDoc.OnBeforeExportGraphics(_geea);
            }

            public void OnDraw(object sender, DrawImageEventArgs e)
            {
                Apply(e);
                _expDoc.OnExportGraphics(_geea);
            }

            public void OnAfterDraw(object sender, DrawImageEventArgs e)
            {
                Apply(e);
                _expDoc.OnAfterExportGraphics(_geea);
            }
        }

        #region Constructors

        /// <summary>
        /// Without a container no wait dialog is shown; IgnoreFilename keeps its default of false.
        /// </summary>
        public GraphicsExportDocument()
        {
            InitializeComponent();
            UseWaitDialog = false;
            ProgressChanged = new WeakEvent<ProgressEventHandler>();
            // Both constructors create a scripting manager, which Export uses to evaluate the
            // file name.
            _ScriptingManager = new BriveVik.Data.Common.Scripting.ScriptingManager();
            _ScriptingManager.Parser.UseEscapeToken = false; // ScriptingContext kümmert sich darum, sonst bleibt nachher "und" stehen, statt "+und%".
        }

        /// <summary>
        /// Components created in a container show a wait dialog, though Export only does so when it
        /// also finds a window and the format does not report progress itself.
        /// </summary>
        public GraphicsExportDocument(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
            UseWaitDialog = true;
            ProgressChanged = new WeakEvent<ProgressEventHandler>();
            IgnoreFilename = false;
            _ScriptingManager = new BriveVik.Data.Common.Scripting.ScriptingManager();
            _ScriptingManager.Parser.UseEscapeToken = false; // ScriptingContext kümmert sich darum, sonst bleibt nachher "und" stehen, statt "+und%".
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Besides the designer components and the scripting manager, all event fields are set to
        /// null so that subscribers are no longer referenced by this component.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            _ScriptingManager?.Dispose();
            _ScriptingManager = null;

            BeginExport = null;
            QueryExportSettings = null;

            BeforeExportGraphics = null;
            ExportGraphics = null;
            AfterExportGraphics = null;

            EndExport = null;
            ExportError = null;

            base.Dispose(disposing);
        }

        #endregion

        #region InitializeComponents

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphicsExportDocument));
            this.locTextGrafikexport = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.localizedTextFmtGrafikexport = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            // 
            // locTextGrafikexport
            // 
            resources.ApplyResources(this.locTextGrafikexport, "locTextGrafikexport");
            // 
            // localizedTextFmtGrafikexport
            // 
            resources.ApplyResources(this.localizedTextFmtGrafikexport, "localizedTextFmtGrafikexport");
        }

        private IContainer components;
        private BriveVik.Common.Controls.Localization.LocalizedText locTextGrafikexport;
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextFmtGrafikexport;

        #endregion

        protected BriveVik.Data.Common.Scripting.ScriptingManager _ScriptingManager;

        /// <summary>
        /// Das Format, in dem das Bild exportiert werden soll.
        /// </summary>
        public BaseImageFormat ImageFormat
        {
            get { return m_imageFormat; }
            set { m_imageFormat = value; }
        }

        private BaseImageFormat m_imageFormat;


        /// <summary>
        /// Pfad+Dateiname als Ziel der exportierten Datei.
        /// </summary>
        public string Filename
        {
            get { return _Filename; }
            set { _Filename = value; }
        }

        private string _Filename;

        /// <summary>
        /// Pfad+Dateiname der zuletzt exportierten Datei - die KANN DURCH OVERRIDE VON QUERYEXPORTSETTINGS veändert sein,
        /// der angegebne Filename ist nur der Vorgabewert!
        /// </summary>
        public string LastProducedFilename
        { get; private set; }

        public bool UseWaitDialog
        {
            get;
            set;
        }

        /// <summary>
        /// Bei True Wird Die Filename property ignoriert und muss von den Überschriebenen werten
        /// Diese dann behandelt werden
        /// </summary>
        protected bool IgnoreFilename
        {
            get;
            set;
        }

        /// <summary>
        /// Title text for progress or wait UI. Without a Filename it is the plain localized text;
        /// otherwise the file name part is inserted into the localized format, preferring the
        /// script-evaluated name, e.g. an expression evaluating to a path ending in "chart.png"
        /// gives "chart.png".
        /// </summary>
        public string Caption
        {
            get
            {
                if (String.IsNullOrEmpty(Filename))
                { return locTextGrafikexport.Value; }
                String fixedPieces = string.Empty;
                try
                {
                    // Evaluation needs a bound context, which exists only while Export runs;
                    // outside of it the raw Filename is used.
                    if (this._ScriptingManager != null && ScriptingContext != null)
                    {
                        this._ScriptingManager.Expression = this.Filename;
                        string fileName = this._ScriptingManager.Eval(ScriptingContext);
                        fixedPieces=Path.GetFileName(fileName);
                    }
                }
                catch
                { }
                if (string.IsNullOrEmpty(fixedPieces))
                {
                    fixedPieces = Path.GetFileName(this.Filename);
                }
                return string.Format(CultureInfo.CurrentCulture, localizedTextFmtGrafikexport.Value, fixedPieces);
            }
        }

        protected bool SupportsAppend
        {
            get
            {
                // Tests a single flag bit of the format's capabilities; other bits set alongside
                // it do not matter.
                return (this.ImageFormat.ProductionCapabilities & BriveVik.Export.ImageFormats.BaseImageFormat.ProductionCapabilitiesFlags.SupportsAppendToFile) == BriveVik.Export.ImageFormats.BaseImageFormat.ProductionCapabilitiesFlags.SupportsAppendToFile;
            }
        }

        protected virtual System.IServiceProvider ServiceProvider { get { return null; } }

        /// <summary>
        /// Speichert das Bild im <see cref="GraphicsExportDocument.ImageFormat"/>.
        /// </summary>
        protected virtual void OnSaveImage(QueryExportSettingsEventArgs qes)
        {
            // Chooses between appending to the previous file and a fresh save; a fresh save uses
            // the large-image path only when the format supports it and the image is big.
            SaveImageToFileEventArgs siea = new SaveImageToFileEventArgs(qes.Filename);

            if (this.SupportsAppend && qes.AppendToPreviousFile)
            {
                this.ImageFormat.AppendToFile(siea);
            }
            else
            {
                bool needsBigSave = ((this.ImageFormat.ProductionCapabilities & BriveVik.Export.ImageFormats.BaseImageFormat.ProductionCapabilitiesFlags.SupportsSaveToFileLarge) == BriveVik.Export.ImageFormats.BaseImageFormat.ProductionCapabilitiesFlags.SupportsSaveToFileLarge);
                // Either dimension above 2500 counts, e.g. 3000x1000 takes SaveToFileLarge if
                // supported, while 2500x2500 still uses SaveToFile.
                bool printOutSize = (this.ImageFormat.Size.Width > 2500 || this.ImageFormat.Size.Height > 2500);
                if (needsBigSave && printOutSize)
                {
                    this.ImageFormat.SaveToFileLarge(siea);
                }
                else
                {
                    this.ImageFormat.SaveToFile(siea);
                }
            }
        }

        /// <summary>
        /// Entferne das vom letzten Aufruf von <see cref="OnSaveImage"/> erstellte Bild aus dem Arbeitsspeicher.
        /// </summary>
        protected virtual void OnUnproduceImage()
        {
            // Called right after a successful save so the produced image does not stay in memory
            // until the next page.
            this.ImageFormat.UnproduceImage();
        }

        #region Export-related events

        public event EventHandler<BeginExportEventArgs> BeginExport;
        public event EventHandler<QueryExportSettingsEventArgs> QueryExportSettings;

        public event EventHandler<GraphicsExportEventArgs> BeforeExportGraphics;
        public event EventHandler<GraphicsExportEventArgs> ExportGraphics;
        public event EventHandler<GraphicsExportEventArgs> AfterExportGraphics;

        public event EventHandler<EndExportEventArgs> EndExport;
        public event EventHandler<ExportErrorEventArgs> ExportError;

        protected void OnBeginExport(BeginExportEventArgs beea)
        {
            if (BeginExport != null)
            { BeginExport(this, beea); }
        }
        protected internal void OnBeforeExportGraphics(GraphicsExportEventArgs geea)
        { 
            if (this.BeforeExportGraphics != null)
            {
                BeforeExportGraphics(this, geea);
            }
        }

        /// <summary>
        /// Despite its name this overload raises QueryExportSettings; overload resolution picks it
        /// whenever a QueryExportSettingsEventArgs is passed.
        /// </summary>
        protected internal void OnExportGraphics(QueryExportSettingsEventArgs qesea)
        {
            if (this.QueryExportSettings != null)
            {
                QueryExportSettings(this, qesea);
            }
        }
        protected internal void OnExportGraphics(GraphicsExportEventArgs geea)
        {
            if (ExportGraphics != null)
            { ExportGraphics(this, geea); }
        }

        protected internal void OnAfterExportGraphics(GraphicsExportEventArgs geea)
        {
            if (AfterExportGraphics != null)
            { AfterExportGraphics(this, geea); }
        }

        /// <summary>
        /// Subscribed handlers take precedence: only when no handler exists is the file name
        /// evaluated as a script expression against the bound context, so a handler that wants
        /// evaluated names must do it itself.
        /// </summary>
        protected internal void OnQueryExportSettings(QueryExportSettingsEventArgs qsa)
        {
            if (this.QueryExportSettings != null)
            {
                this.QueryExportSettings(this, qsa);
            }
            else
            {
                if (this.ScriptingContext != null)
                {
                    _ScriptingManager.Expression = qsa.Filename;
                    qsa.Filename = _ScriptingManager.Eval(ScriptingContext);
                }
            }
        }

        protected void OnEndExport(EndExportEventArgs eeea)
        {
            if (EndExport != null)
            { EndExport(this, eeea); }
        }

        protected internal void OnExportError(ExportErrorEventArgs eeea)
        {
            if (ExportError != null)
            {
                ExportError(this, eeea);
            }
        }

        #endregion

        #region ResourceScript unterstützung
        public IScriptingContextProvider ScriptingContextProvider
        {
            get;
            set;
        }
        /// <summary>
        /// Set only between binding at the start of Export and unbinding in its cleanup; null
        /// otherwise.
        /// </summary>
        protected IScriptingContext ScriptingContext
        {
            get;
            set;
        }
        #endregion
        #region Execution members

        /// <summary>
        /// <para>Exportiert die Graphiken. Die Eigenschaft <see cref="ImageFormat"/> muss vor dem Aufruf festgelegt werden.</para>
        /// </summary>
        public virtual void Export()
        {
            // Preconditions: a format is required, and a non-empty Filename unless a subclass has
            // set IgnoreFilename.
            if (ImageFormat == null)
            { throw new InvalidOperationException("ImageFormat ist NULL. Weisen Sie vor dem Aufruf von Export() diesem Feld einen Wert zu."); }

            if (!IgnoreFilename && String.IsNullOrEmpty(Filename))
            { throw new InvalidOperationException("Filename ist NULL oder leer. Weisen Sie vor dem Aufruf von Export() diesem Feld einen Wert zu."); }
            this._ScriptingManager.Expression = this.Filename;
            // Binding happens once per Export call; every path out of Export after this point
            // unbinds the context again.
            if(this.ScriptingContextProvider!=null)
            {
                ScriptingContext = this.ScriptingContextProvider.BindScriptingContext();
                if (ScriptingContext is IShouldContextNormalizeFilenames)
                {
                    ((IShouldContextNormalizeFilenames)ScriptingContext).NormalizeFilenames = true;
                }
            }
            

            BeginExportEventArgs beea = new BeginExportEventArgs();
            GraphicsExportEventArgs geea;
            BriveVik.Common.Interfaces.ProgressEventArgs pea;
            BriveVik.Common.UIElements.IWindow w;
            // If anything before the page loop throws, the outer finally has not been entered yet,
            // so this catch unbinds the context itself before rethrowing; EndExport is not raised
            // in that case.
            try
            {
            OnBeginExport(beea);

            geea = new GraphicsExportEventArgs();

            pea = new BriveVik.Common.Interfaces.ProgressEventArgs(this, ResourcesWF.txtGrafikwirdexportiert);
            RaiseProgressChanged(pea);

            // The window is looked up only in interactive mode; the default ServiceProvider
            // returns null, in which case no window is used.
            w = GlobalConfig.UserInteractive ? ServiceProvider?.GetService<BriveVik.Common.UIElements.IWindow>() : null;
            }
            catch
            {
                IScriptingContext boundContext = ScriptingContext;
                if (boundContext != null)
                {
                    ScriptingContext = null;
                    ScriptingContextProvider.UnbindScriptingContext(boundContext);
                }
                throw;
            }
            // The wait dialog is skipped when the format reports its own progress, to avoid
            // showing two progress displays.
            bool showDlg = UseWaitDialog && !(ImageFormat is IProgressReporter) && w != null;
            bool producedFilesFlag = false;
            // A using statement accepts null, so without a dialog nothing is created or disposed.
            using (showDlg ? new PleaseWait(w) : null)
            {
                try
                {


                    QueryExportSettingsEventArgs qesea = new QueryExportSettingsEventArgs();
                    for (int i = 0; i < beea.GraphicsCount; i++)
                    {
                    // Integer percent of pages done so far, e.g. with 3 pages: 0, 33 and 66.
                    pea.Percent = i * 100 / beea.GraphicsCount;
                    // With a single page no intermediate report is raised; only the start and the
                    // final report are seen.
                    if (beea.GraphicsCount > 1)
                    {
                        RaiseProgressChanged(pea);
                    }

                    // A progress listener can set Cancel; the check runs before each page, so the
                    // current page is never interrupted here.
                    if (pea.Cancel)
                    {
                        // Benutzer hat darauf bestanden
                        producedFilesFlag = true;
                            // Leaving through return still runs the inner finally, which raises
                            // EndExport and shows the cancel message because the flag is set.
                            return;
                        }
                    geea.CurrentGraphics = i;


                    string filename = Filename;

                    qesea.Filename = filename;
                    qesea.Size = ImageFormat.Size;
                    qesea.CurrentPageIndex = i;
                    qesea.ImageFormat = ImageFormat;
                    OnQueryExportSettings(qesea);
                    // Written back so that a handler can change the image size per page.
                    ImageFormat.Size = qesea.Size;

                    // Updated even when the name is empty, so after the run it holds the last
                    // page's name as the handler left it.
                    LastProducedFilename = qesea.Filename;


                    // An empty name is only accepted when IgnoreFilename is set; then no directory
                    // is created and the format must cope without a path.
                    if (String.IsNullOrEmpty(qesea.Filename))
                    {
                        if (!IgnoreFilename)
                        { throw new Exception("190003301044: Ein Event-Empfänger von QueryExportSettings hat Filename auf NULL gesetzt."); }
                    }
                    else
                    {
                        string dirName = UrlPath.GetDirectoryName(qesea.Filename);
                        // Blocks until the target directory exists, so saving does not fail on a
                        // missing folder.
                        FileManager.Instance.CreateDirectoryAsync(new FileProviderArgs(dirName, w)).WaitModal();
                    }

                    // A new bridge per page; its handlers are attached here and removed in the
                    // finally below so they do not pile up on the format across pages or runs.
                    ImageDrawContext ctx = new ImageDrawContext(geea, this, ImageFormat);

                    ImageFormat.ServiceProvider = ServiceProvider;

                    ImageFormat.Draw += ctx.OnDraw;
                    ImageFormat.BeforeDraw += ctx.OnBeforeDraw;
                    ImageFormat.AfterDraw += ctx.OnAfterDraw;
                    ImageFormat.ImageMetaInformationRequested += ImageFormat_ImageMetaInformationRequested;

                    // Each page gets an equal slice of the overall progress, e.g. with 3 pages the
                    // second covers 33.33 to 66.67 percent.
                    float thisStart = i * 100.0F / beea.GraphicsCount;
                    float thisEnd = thisStart + 100.0F / beea.GraphicsCount;
                    ProgressHelper.ProgressDelegator pD = new ProgressHelper.ProgressDelegator(this, pea, null, new ProgressHelper.ProzentIntervall( thisStart, thisEnd));
                    pD.FixedText = ResourcesWF.txtGrafikwirdexportiert + ": {0}";
                    pD.FinishFlagBehaviour = ProgressHelper.FinishFlagBehaviours.OnlyLastChildWins;

                    // The cast yields null for formats that do not report progress.
                    pD.Attach(ImageFormat as IProgressReporter);
                    try
                    {


                        // If saving throws, OnUnproduceImage is skipped and the error handling
                        // below decides what happens next.
                        OnSaveImage(qesea);
                        OnUnproduceImage();
                    }
                    catch (OperationCanceledException)
                    {
                        producedFilesFlag = true;
                        return;
                    }
                    catch (Exception x)
                    {
                        ExportErrorEventArgs eeea = new ExportErrorEventArgs();
                        eeea.Error = x;
                        eeea.GraphicsExportEventArgs = geea;
                        OnExportError(eeea);

                        // CancelExport returns without setting the flag, so no cancel message is
                        // shown; ThrowException rethrows with the original stack trace.
                        if (eeea.ErrorHandling == ExportErrorEventArgs.ErrorHandlingOptions.CancelExport)
                        { return; }
                        else if (eeea.ErrorHandling == ExportErrorEventArgs.ErrorHandlingOptions.ThrowException)
                        { throw; }

                        // ansonsten überspringen. Das kann aber auch zum Mißerfolg führen, denn wenn das letzte Bild eine Exception warf, kommt das
                        // auch nie im weiteren Programm an.
                    }
                    finally
                    {
                        // Runs on every exit from the page, including return and rethrow, so the
                        // format never keeps handlers from this run.
                        ImageFormat.ImageMetaInformationRequested -= ImageFormat_ImageMetaInformationRequested;

                        this.ImageFormat.Draw -= ctx.OnDraw;
                        this.ImageFormat.BeforeDraw -= ctx.OnBeforeDraw;
                        this.ImageFormat.AfterDraw -= ctx.OnAfterDraw;
                        pD.Detach(ImageFormat as IProgressReporter);
                    }
                }
                }
                finally
                {
                    // Mit Hilfe von try...finally: nach Exceptions den EndExport-Event auslösen.
                    EndExportEventArgs eeea = new EndExportEventArgs();
                    // Raised exactly once for every run that reached the page loop, whether it
                    // ended normally, by cancellation or by an exception.
                    OnEndExport(eeea);
                    // The context is cleared before unbinding so that Caption and script
                    // evaluation no longer use it.
                    IScriptingContext scriptingContext = ScriptingContext;
                    if (scriptingContext != null)
                    {
                        ScriptingContext = null;
                        ScriptingContextProvider.UnbindScriptingContext(scriptingContext);
                    }                    
                    if (producedFilesFlag)
                    {
                        // Suspends any wait dialog while the message is shown so that it is not
                        // hidden behind it.
                        using (new PleaseWaitSuspend())
                        {
                            TraceHelper.DisplayHarmlessError(w, DocumentFormat.DocumentFormat_Resources.GrafikexportWurdeDurchDenBenutzerAbgebrochen);
                        }
                    }
                    // The final report always says finished at 100 percent, also after a
                    // cancellation or an error.
                    pea.Percent = 100;
                    pea.Finished = true;
                    RaiseProgressChanged(pea);
                }
            }
        }

        /// <summary>
        /// Lets the image format ask for metadata while saving; subclasses change the answers by
        /// overriding GetImageMetaInformation.
        /// </summary>
        private void ImageFormat_ImageMetaInformationRequested(object sender, ImageMetaInformationEventArgs e)
        {
            e.Value = this.GetImageMetaInformation(e.ImageMetaInformationType);
        }

        /// <summary>
        /// Producer gives application name and version; Comment gives the producer followed by the
        /// format's type name in parentheses, e.g. "Name Version (TypeName)"; any other type yields
        /// null.
        /// </summary>
        protected virtual object GetImageMetaInformation(ImageMetaInformationEventArgs.ImageMetaInformationTypes type)
        {
            if (type == ImageMetaInformationEventArgs.ImageMetaInformationTypes.Producer)
            {
                return String.Format("{0} {1}", Application.ProductName, Application.ProductVersion);
            }
            else if (type == ImageMetaInformationEventArgs.ImageMetaInformationTypes.Comment)
            {
                return String.Format("{0} ({1})", GetImageMetaInformation(ImageMetaInformationEventArgs.ImageMetaInformationTypes.Producer), ImageFormat?.GetType().Name);
            }

            return null;
        }

        protected void RaiseProgressChanged(ProgressEventArgs e)
        {
            if (ProgressChanged != null)
            {
                ProgressChanged.Fire(this, e);
            }
        }
        /// <summary>
        /// Unlike RaiseProgressChanged, this forwards the original sender, so inner reporters
        /// appear as the source of the event.
        /// </summary>
        protected void OnInnerProgressChanged(Object sender, ProgressEventArgs e)
        {
            if(ProgressChanged!=null)
            {
                ProgressChanged.Fire(sender, e);
            }
        }
        public WeakEvent<ProgressEventHandler> ProgressChanged
        { get; set; }
        /// <summary>
        /// The ServiceProvider answers first; only when it returns null does the base component
        /// lookup run.
        /// </summary>
        protected override object GetService(Type serviceType)
        {
            object svc = ServiceProvider?.GetService(serviceType);
            if (svc != null)
            {
                return svc;
            }
            else
            {
                return base.GetService(serviceType);
            }
        }
        #endregion
    }
}
