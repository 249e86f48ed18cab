/*
 * Prints several map views, a single print area or the pages of a report as one print job. Each
 * source's paper goes to a SingleMapViewPrintDocument, which may split it over several sheets. The
 * framework raises QueryPageSettings and PrintPage in turn for each sheet. InitializePage picks
 * the current view, skips sheets outside a SomePages range and prepares the per-view document, and
 * the PrintPage handler draws through that document and advances the counters. CurrentPage counts
 * sheets across the whole job, CurrentViewPage counts sheets within the current view, and the
 * prepared document passes from one handler to the other through fields that PrintPage clears.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;

using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;

using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.Printing;
using BriveVik.Easymap.Controls.Dialogs.PageSetup;

using System.Drawing;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Common.ComponentModel;
using System.Management;
using BriveVik.Common.Printing;
using BriveVik.Common.EventsHandling;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common;
using BriveVik.Easymap.App.Reporting;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using ProgressEventArgs = BriveVik.Common.Interfaces.ProgressEventArgs;
using ProgressEventHandler = BriveVik.Common.Interfaces.ProgressEventHandler;
using GraphicsExtensions = System.Drawing.GraphicsExtensions;


namespace BriveVik.Easymap.App.Printing
{
    public class MultiMapViewPrintDocument : PrintDocument, System.ICloneable, IProgressReporter
    {
        public int PageCount = 0;
        public int CurrentPage = 0;
        #region Properties
        public bool m_StretchIntoOnePage = false;
        public bool StretchIntoOnePage
        {
            set
            {
                m_StretchIntoOnePage = value;
            }
            get
            {
                return m_StretchIntoOnePage;
            }
        }
        #endregion                 
        #region Fields

        /// <summary>
        /// Supplies report pages when the range is PrintReport. Its Document follows the Document
        /// property; it is started in OnBeginPrint and ended in OnEndPrint.
        /// </summary>
        private EMReportGenerator reportGenerator = new EMReportGenerator();

        // wird benötigt, damit in OnStartPage auf die analog in OnBeginPrint gesetzten Member zuegriffen werden kann
        protected int CurrentView = 0;
        /// <summary>
        /// Zero-based page within the current view. It and CurrentPage advance once per PrintPage
        /// and once per sheet skipped in InitializePage.
        /// </summary>
        protected int CurrentViewPage = 0;
        protected int CurrentViewFirstPage = 0;
        public bool ClipAtPhysicalBounds = false;
        private EMDocument m_doc = null;
        /// <summary>
        /// Set from e.Cancel at the end of a page, or from a Cancel flag returned by a progress
        /// listener; the next PrintPage then stops the job.
        /// </summary>
        public bool bCancelled = false;
        private EMPrintRange m_printRange = EMPrintRange.AllViews;
        private string m_printAreaName = null;
        private string m_reportName = null;

        /// <summary>
        /// Paper of the view being printed. It is kept across sheets while CurrentView equals
        /// m_lastCurrentView, and it is released when the view changes, on error and in OnEndPrint.
        /// </summary>
        private BriveVik.WindowlessComponents.Special.Predefined.Paper m_currentZeichenflaeche = null;
        /// <summary>
        /// Prepared in InitializePage for the next sheet, then used and cleared by the PrintPage
        /// handler.
        /// </summary>
        private SingleMapViewPrintDocument m_CurrentPageDocument = null;
        /// <summary>
        /// The paper's own physical page settings, saved before InitializePage replaces them with
        /// the printer's settings, so that PrintPage can put them back.
        /// </summary>
        private BriveVik.Common.Printing.DeviceIndependentPageSettings m_CurrentPageSettings = null;
        #endregion

        #region Constructor
        public MultiMapViewPrintDocument()
        {
            this.PrinterSettings = this.DefaultPageSettings.PrinterSettings;
            PrintPage += new PrintPageEventHandler(MultiMapViewPrintDocument_PrintPage);
            BeginPrint += new PrintEventHandler(MultiMapViewPrintDocument_BeginPrint);
            QueryPageSettings += new QueryPageSettingsEventHandler(MultiMapViewPrintDocument_QueryPageSettings);

            // EMPrintController reports when each page's end step begins and ends, and these
            // events drive the intermediate progress values.
            EMPrintController emPrintController = new EMPrintController();
            emPrintController.BeginEndPage += new EventHandler(emPrintController_BeginEndPage);
            emPrintController.EndEndPage += new EventHandler(emPrintController_EndEndPage);
            this.PrintController = emPrintController;

            // StrechIntoOnePage auf true setzen,d amit hier jede Seite gezeichnet wird.
            // Der eigentliche Schalter StretchIntoOnePage kommt erst auf der zweiten Ebene zum Tragen
            // um bei der Entscheidung "normale Zeichenfläche oder Information" die richtige Entscheidung treffen zu koennen
            StretchIntoOnePage = true;
            AutoDetectOrientation = true;
            ProgressChanged = new WeakEvent<ProgressEventHandler>();
        }

        #endregion

        public EMDocument Document
        {
            get
            {
                return m_doc;
            }
            set
            {
                m_doc = value;
                // Keeps the report generator on the same document; setting null clears both
                // references.
                this.reportGenerator.Document = m_doc;
            }
        }

        public bool Cancelled
        {
            get
            {
                return this.bCancelled;
            }
        }

        public EMPrintRange EMPrintRange
        {
            get
            {
                return m_printRange;
            }
            set
            {
                m_printRange = value;
            }
        }


        public bool AutoDetectOrientation { get; set; }

        public string PrintAreaName
        {
            get
            {
                return m_printAreaName;
            }
            set
            {
                m_printAreaName = value;
            }
        }


        public string ReportName
        {
            get
            {
                return m_reportName;
            }
            set
            {
                m_reportName = value;
            }
        }

        #region Standard .NET PrintDocument Callbacks

        protected override void Dispose(bool disposing)
        {
            // Detaches the page handlers before the base class disposes, then drops the document
            // reference from this object and from the report generator.
            PrintPage -= new PrintPageEventHandler(MultiMapViewPrintDocument_PrintPage);
            QueryPageSettings -= new QueryPageSettingsEventHandler(MultiMapViewPrintDocument_QueryPageSettings);
            base.Dispose(disposing);

            this.Document = null;
        }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            // Raises BeginPrint, whose handler zeroes all view counters. The FirstView assignment
            // below must come after this call, or the job would start at view 0.
            base.OnBeginPrint(e);
            // Clearing the report stops a report from an earlier job being reused. FirstView below
            // looks it up again by name, when ReportName is set, before Start runs.
            this.reportGenerator.Report = null;

            CurrentPage = 0;
            CurrentView = FirstView;
			 
            bCancelled = false;

            if (m_printRange == EMPrintRange.PrintReport)
                this.reportGenerator.Start();
        }

        /// <summary>
        /// Zeroes the counters. OnBeginPrint then moves CurrentView to FirstView, so the 0 set for
        /// CurrentView here is overwritten.
        /// </summary>
        void MultiMapViewPrintDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            CurrentPage = 0;
            CurrentView = 0;
            CurrentViewPage = 0;
            CurrentViewFirstPage = 0;
        }

        /// <summary>
        /// Tab index of the map view whose container hosts the component named PrintAreaName, found
        /// by comparing each MapView's MapContainer with the component's host. The result is -1
        /// when the name, its host or a matching tab is missing.
        /// </summary>
        private int PrintAreasView
        {
            get
            {
                WindowlessComponent pa = m_doc.FindNamedObject(m_printAreaName) as WindowlessComponent;
                if (pa == null)
                    return -1;

                IWindowlessHost host = pa.Control;
                if (host == null)
                    return -1;

                // welche Karte ist für diesen printbereich vorgesehen ?
                for (int i = 0; i < m_doc.MainForm.TabControl.TabPages.Count; i++)
                {
                    MapView mv = m_doc.MainForm.TabControl.TabPages[i].Control as MapView;
                    if (mv.MapContainer == host)
                        return i;
                }

                return -1;
            }
        }

        /// <summary>
        /// Resolves ReportName to a ReportComponent on the generator; with no name the current
        /// Report stays as it is. This runs on every read of FirstView, LastView or
        /// GetZeichenflaeche in report mode.
        /// </summary>
        private void InitReport()
        {
            if (string.IsNullOrEmpty(this.ReportName))
                return;

            this.reportGenerator.Report = m_doc.FindNamedObject(m_reportName) as ReportComponent;
        }

        /// <summary>
        /// Index of the first view to print for m_printRange. AllViews and PrintReport start at 0,
        /// PrintArea starts at the print area's tab (or -1), and any other range starts at the
        /// selected tab.
        /// </summary>
        private int FirstView
        {
            get
            {
                if (m_printRange == EMPrintRange.AllViews)
                    return 0;
                else if (m_printRange == EMPrintRange.PrintArea)
                    return PrintAreasView;
                else if (m_printRange == EMPrintRange.PrintReport)
                {
                    this.InitReport();
                    return 0;
                }
                else
                    return m_doc.MainForm.TabControl.SelectedIndex;
            }
        }

        /// <summary>
        /// Exclusive end bound that CurrentView is compared with after a view completes. For
        /// PrintArea and the selected tab it equals FirstView, so the job ends after that one view.
        /// For AllViews it is the tab count, so 3 tabs print views 0, 1 and 2. For reports it is
        /// the generator's page count.
        /// </summary>
        private int LastView
        {
            get
            {
                if (m_printRange == EMPrintRange.AllViews)
                    return m_doc.MainForm.TabControl.TabPages.Count;
                else if (m_printRange == EMPrintRange.PrintArea)
                    return PrintAreasView;
                else if (m_printRange == EMPrintRange.PrintReport)
                {
                    this.InitReport();
                    return this.reportGenerator.PageCount;
                }
                else
                    return m_doc.MainForm.TabControl.SelectedIndex;
            }
        }

		/// <summary>
		/// Returns the paper for view nView. In report mode this is the generator's page nView, or,
		/// for a skipped sheet, an EmptyPaper built from the report's Master instead of a generator
		/// page. In other modes it is the Zeichenflaeche of the tab's MapView container.
		/// </summary>
		private BriveVik.WindowlessComponents.Special.Predefined.Paper GetZeichenflaeche(bool bSkip, int nView)
		{
            if (m_printRange == EMPrintRange.PrintReport)
            {
                this.InitReport();
				if(bSkip)
					return EmptyPaper.CreateFor(this.reportGenerator.Report.Master as BriveVik.WindowlessComponents.Special.Predefined.Paper);

                var page = this.reportGenerator.GetPage(nView) as ILTContainer;

                return page as BriveVik.WindowlessComponents.Special.Predefined.Paper;
            }
            else
            {
                MapView mv = (MapView)m_doc.MainForm.TabControl.TabPages[nView].Control;
                return ((PaperBasedContainerCtrl)mv.MapContainer).Zeichenflaeche;
            }
		}

        /// <summary>
        /// Report pages go back to the generator; EmptyPaper instances and map view papers are not
        /// released.
        /// </summary>
        private void ReleaseZeichenflaeche(BriveVik.WindowlessComponents.Special.Predefined.Paper p)
        {
            if (m_printRange == EMPrintRange.PrintReport && !(p is EmptyPaper))
                this.reportGenerator.ReleasePage(p);
        }

        /// <summary>
        /// True while the 1-based sheet number CurrentPage + 1 lies outside FromPage..ToPage of a
        /// SomePages job. For example, with pages 3 to 5, CurrentPage 1 means sheet 2, which is
        /// skipped.
        /// </summary>
        private bool SkipThisPage
        {
            get
            {
                return 
                    // PrinterSettings.PrintRange==PrintRange.SomePages ist zwar impliziert bei jedem 
                    // Wert von PageQuerySettings.PageSettings.PrinterResolution.Kind
                    // aber nicht, wenn man nur auf PrintRange prüft, da ich mit invalidateQueryPageSettings arbeite
                    PrinterSettings.PrintRange == PrintRange.SomePages && 
                    (CurrentPage + 1 < PrinterSettings.FromPage || CurrentPage + 1 > PrinterSettings.ToPage);
            }
        }
        /// <summary>
        /// Page count of the last per-view document printed. PrintPage updates it, and it scales
        /// EstimatedPageCount.
        /// </summary>
        private int AveragePagesPerSingleMapView = 1;

        /// <summary>
        /// View whose paper is held in m_currentZeichenflaeche. A value of -1 makes InitializePage
        /// fetch a paper again; it is set after a skipped sheet and after errors.
        /// </summary>
        private int m_lastCurrentView = -1;

        /// <summary>
        /// This is only an estimate for the progress bar. For SomePages it is the inclusive count
        /// ToPage - FromPage + 1, for example 5 - 3 + 1 = 3, and RaiseProgressChanged raises a
        /// result below 1 to 1.
        /// </summary>
        private int EstimatedPageCount
        {
            get
            {
                if (PrinterSettings.PrintRange == PrintRange.SomePages)
                {
                    return PrinterSettings.ToPage - PrinterSettings.FromPage + 1;
                }

                // Outside SomePages the estimate is views times pages per view. AllViews with 4
                // tabs and 2 pages per view gives 8. A print area or the selected tab gives
                // LastView - FirstView = 0, which is raised to 1.
                int views = 0;
                if (PrinterSettings.PrintRange != PrintRange.CurrentPage)
                {
                    views = Math.Max(1, LastView - FirstView);
                }
                else
                {
                    views = 1;
                }

                return views * this.AveragePagesPerSingleMapView;
            }
        }

        /// <summary>
        /// Prepares the next sheet. It loops past skipped sheets and finished views until a sheet
        /// to print is found, or it sets e.Cancel to stop the job.
        /// </summary>
        private void InitializePage(object sender, QueryPageSettingsEventArgs e)
        {
            bool bViewComplete = false;

            try
            {
                do
                {
                    bool bSkip = this.SkipThisPage;

                    // A new paper is fetched when the view has changed or no paper is held; the
                    // old paper is released first.
                    if (this.CurrentView != m_lastCurrentView || m_currentZeichenflaeche == null)
                    {
                        if (m_currentZeichenflaeche != null)
                        {
                            this.ReleaseZeichenflaeche(m_currentZeichenflaeche);
                            m_currentZeichenflaeche = null;
                        }

                        // A negative view, such as -1 from a print area that was not found, stops
                        // the job here.
                        if (CurrentView < 0)
                        {
                            throw new System.InvalidOperationException("Nothing selected");
                        }

                        // CurrentView == -1 -> Fall Report + Leerseite, wird auf der nächsten Ebene für jede Seite behandelt
                        m_currentZeichenflaeche = this.GetZeichenflaeche(bSkip, CurrentView);
                        // After a skipped sheet the view is recorded as -1, so on the next call
                        // the EmptyPaper is replaced by a real page.
                        m_lastCurrentView = (bSkip) ? -1 : CurrentView;
                    }

                    if (m_currentZeichenflaeche == null)
                        throw new System.Exception("7597027394");

                    SingleMapViewPrintDocument d = new SingleMapViewPrintDocument();
                    // The paper's own physical settings are kept in m_CurrentPageSettings and
                    // replaced by the printer's default page settings, in millimetres, while the
                    // per-view document lays out its pages. They are restored below when the view
                    // is finished, and by PrintPage otherwise.
                    var savedPhysicalPageSettings = m_currentZeichenflaeche.PhysicalPageSettings;
                    m_CurrentPageSettings = savedPhysicalPageSettings;
                    m_currentZeichenflaeche.PhysicalPageSettings = new DeviceIndependentPageSettings(this.PrinterSettings.DefaultPageSettings, DeviceIndependentPageSettings.MeasurementUnit.Millimeter);
                    d.Zeichenflaeche = m_currentZeichenflaeche;
                    // The per-view document gets a clone of the printer settings but shares this
                    // document's print controller.
                    d.PrinterSettings = (System.Drawing.Printing.PrinterSettings)this.PrinterSettings.Clone();
                    d.StretchIntoOnePage = StretchIntoOnePage;
                    d.ClipAtPhysicalBounds = ClipAtPhysicalBounds;

                    d.UsePrintArea = this.EMPrintRange == EMPrintRange.PrintArea;
                    d.PrintAreaName = PrintAreaName;

                    d.PaintComponentCallback = PaintComponentCallback;

                    d.OriginAtMargins = this.OriginAtMargins;
                    d.PrintController = this.PrintController;
                    d.AutoDetectOrientation = AutoDetectOrientation;
                    m_CurrentPageDocument = d;

                    // die folgende Routine muss auf d aufgerufen werden,
                    // damit d.SettingsInitialized = true gesetzt wird
                    d.DoQueryPageSettings(sender, e);
                    d.CurrentPage = CurrentViewPage;

                    // Leezeilen
                    while (CurrentViewPage < d.PageCount && this.SkipThisPage)
                    {
                        CurrentViewPage++;
                        CurrentPage++;
                    }

                    bViewComplete = CurrentViewPage >= d.PageCount;
                    if (bViewComplete)
                    {
                        m_currentZeichenflaeche.PhysicalPageSettings = savedPhysicalPageSettings;
                    }

                    // Past ToPage nothing more is printed, so the job is cancelled from the query
                    // step.
                    bool bLastView = (this.PrinterSettings.PrintRange == PrintRange.SomePages && CurrentPage + 1 > this.PrinterSettings.ToPage);
                    if (bLastView)
                    {
                        e.Cancel = true;
                        return;
                    }

                    // View ist fertig
                    if (bViewComplete)
                    {
                        CurrentView++;
                        CurrentViewPage = 0;
                        CurrentViewFirstPage = this.CurrentPage;

                        // Past the last view the job ends; otherwise the loop repeats with the
                        // next view.
                        if (CurrentView >= this.LastView)
                        {
                            e.Cancel = true;
                            return;
                        }
                    }
                }
                while (bViewComplete);
            }
            catch (System.Exception e1)
            {
                // On any failure the held paper is released and the view marker reset, then the
                // error is rethrown with the same message.
                if (m_currentZeichenflaeche != null)
                {
                    m_lastCurrentView = -1;
                    ReleaseZeichenflaeche(m_currentZeichenflaeche);
                    m_currentZeichenflaeche = null;
                }
                throw new System.Exception(e1.Message, e1);
            }

        }

        /// <summary>
        /// Vorbereitung für einzelne Seite, in dieser Routine wird festgestellt, welches was gedruckt wird, es ist noch nicht bekannt,
        /// ob gedruckt wird.
        /// Diese Routine wird mit PrintPage abwechselnd aufgerufen
        /// Exceptions kann man in einer PagePrint-Routine nicht wirklich auswerten
        /// </summary>
        private void MultiMapViewPrintDocument_QueryPageSettings(object sender, QueryPageSettingsEventArgs e)
        {
            this.InitializePage(sender, e);
        }

        /// <summary>
        /// Diese Routine wird mit QueryPageSettings abwechselnd aufgerufen
        /// ohne Exceptions kann man in einer PagePrint-Routine nicht wirklich auswerten
        /// </summary>
        private void MultiMapViewPrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            bool bViewComplete = false;

            // The GDI graphics is wrapped and registered with device info from the printer
            // settings for the length of this sheet; the finally block unregisters it.
            IGraphics graphics = BriveVik.Drawing.Winforms.Extensions.FromGDI(e.Graphics);
            GraphicsAdditionalInfo.Instance.SetDeviceInfo(graphics, e.PageSettings.PrinterSettings);

            TraceHelper.Assert(e.Graphics.DpiX == GraphicsExtensions.DpiXSpecified(e.Graphics), false);
			// Progress at the start of the sheet. On the first sheet CurrentPage - 1 is -1, which
			// RaiseProgressChanged shows without a percentage.
			RaiseProgressChanged(CurrentPage - 1, false, null);

            // A cancel requested through progress, or by an earlier page, ends the job before
            // drawing, and the progress args are marked cancelled as well.
            if (bCancelled)
            {
                m_args.Cancel = true;
                e.HasMorePages = false;
                return;
            }
            try
            {
                do
                {
                    // Report + Leerseiten: Wenn wir einen Report machen und jede Seite komplett Leer ist, dann wird gar nicht der PopulatePage-Callback aufgerufen
                    // wir müssen also eine fiktive leere ReportSeite generieren
                    bool bSkip = this.SkipThisPage;

                    System.Drawing.Drawing2D.GraphicsState state = null;
                    PerformanceMonitor.IPerformanceMonitorActionContext perfActionContext = PerformanceMonitor.BeginGlobalPerformanceAction(string.Format("Zeichnen der Grafik, Seite {0}", CurrentPage + 1));

	                try
	                {
		                // Uses the document that InitializePage prepared for this sheet; each
		                // sheet runs its own begin, print and end cycle on it.
		                SingleMapViewPrintDocument d = m_CurrentPageDocument;

		                d.DoBeginPrint(sender, new PrintEventArgs());

		                d.CurrentPage = CurrentViewPage;
		                int nPages = d.PageCount; // PageCount ist nicht verkehrt, dient zum späteren auswerten der Daten, es ist aber durchaus möglich, dass wir den PageRange verschieben, dieser Eventaufruf sollte u.U. vermieden werden
		                // A view with no pages is treated like a skipped sheet.
		                bSkip |= nPages == 0;
                        this.AveragePagesPerSingleMapView = nPages;

		                state = e.Graphics.Save();
                        // Skipped sheets still go through DoPrintPage, but with an empty clip
                        // region so nothing reaches the page.
                        if (bSkip)
                        {
                            using (Region backup = new Region())
                            {
                                backup.MakeEmpty();
                                e.Graphics.Clip = backup;
                            }
                        }

                        // A skipped sheet does not end this PrintPage call: the loop runs again
                        // and draws the next sheet onto the same Graphics.
                        bViewComplete = bSkip;
		                d.DoPrintPage(sender, e);
		                d.DoEndPrint(sender, new PrintEventArgs());

		                // Wir müssen nur zurücksetzen da beim zweiten durchlauf der folgenden Methode eine weitere Prüfung stattfindet
		                // "if(savedPhysicalPageSettings!=null)" - savedPhysicalPageSettings würde hier !=null, würde aber nicht sein, was wir früher bei Druckbeginn ausgelesen haben.
		                m_currentZeichenflaeche.PhysicalPageSettings = m_CurrentPageSettings;
	                }
	                finally
	                {
						// The counters advance in finally, so a sheet that throws is still counted
						// before the error is rethrown.
						CurrentViewPage++;
						CurrentPage++;
                        if (state != null)
                        {
                            e.Graphics.Restore(state);
                        }
                        state = null;

		                PerformanceMonitor.EndGlobalPerformanceAction(perfActionContext);
	                }

                    // The job ends here when it is past ToPage or was cancelled during drawing:
                    // HasMorePages false stops it, and a cancel is kept in bCancelled.
                    bool bLastView = (this.PrinterSettings.PrintRange == PrintRange.SomePages && CurrentPage + 1 > this.PrinterSettings.ToPage) || e.Cancel;
                    if (bLastView)
                    {
                        e.HasMorePages = false;
                        bCancelled = e.Cancel;
                        return;
                    }

                    // View ist fertig ?
                    if (!e.HasMorePages)
                    {
                        // Reaching here with HasMorePages false means the per-view document
                        // finished its view. The next view starts at its page 0, and unless it is
                        // past LastView, HasMorePages is set so the framework asks for another
                        // sheet.
                        CurrentView++;
                        CurrentViewPage = 0;
                        CurrentViewFirstPage = this.CurrentPage;

                        if (CurrentView >= this.LastView)
                            return;
                        else
                            e.HasMorePages = true;
                    }
                }
                while (bViewComplete);

            }
            catch (System.Exception e1)
            {
                if (m_currentZeichenflaeche != null)
                {
                    m_lastCurrentView = -1;
                    ReleaseZeichenflaeche(m_currentZeichenflaeche);
                    m_currentZeichenflaeche = null;
                }
                throw new System.Exception(e1.Message, e1);
            }
			finally
			{
                GraphicsAdditionalInfo.Instance.RemoveDeviceInfo(graphics, e.PageSettings.PrinterSettings);

				// Cleared after every sheet, so each PrintPage depends on the QueryPageSettings
				// call before it.
				m_CurrentPageDocument = null;
				m_CurrentPageSettings = null;
			}
        }

        protected override void OnEndPrint(PrintEventArgs e)
        {
            // Releases a report page still held when the job ends or is cancelled.
            if (m_currentZeichenflaeche != null)
            {
                m_lastCurrentView = -1;
                ReleaseZeichenflaeche(m_currentZeichenflaeche);
                m_currentZeichenflaeche = null;
            }
			// Final progress report with Finished set; the percentage is capped at 100.
			RaiseProgressChanged(CurrentPage, true, null);

            if (m_printRange == EMPrintRange.PrintReport)
                this.reportGenerator.End();

            base.OnEndPrint(e);
        }


        #endregion

        #region Zusätzliche Methoden

        /// <summary>
        /// Copies the printer and page settings, document, name, range, print area, controller and
        /// stretch flag; other members keep the constructor's values. The clone and this instance
        /// share the same Document and PrintController references.
        /// </summary>
        public object Clone()
        {
            MultiMapViewPrintDocument d = new MultiMapViewPrintDocument();

            d.PrinterSettings = (System.Drawing.Printing.PrinterSettings)this.PrinterSettings.Clone();

            d.DefaultPageSettings = (PageSettings)this.DefaultPageSettings.Clone();
            d.Document = this.Document;
            d.DocumentName = this.DocumentName;
            d.EMPrintRange = this.EMPrintRange;
            d.PrintAreaName = this.PrintAreaName;
            d.PrintController = this.PrintController;
            d.StretchIntoOnePage = this.StretchIntoOnePage;

            return (object)d;
        }

        public PaintComponentCallback PaintComponentCallback
        {
            get
            {
                return m_paintComponentCallback;
            }
            set
            {
                m_paintComponentCallback = value;
            }
        }

        private PaintComponentCallback m_paintComponentCallback = null;
		#endregion

		#region Print-Progress Anzeige
		void emPrintController_EndEndPage(object sender, EventArgs e)
		{
			// Raised when a page's end step finishes. CurrentPage was already advanced in
			// PrintPage, so CurrentPage - 1 + 0.95 is 95 percent of the way through the sheet just
			// drawn.
			RaiseProgressChanged(CurrentPage - 1 + .95f, false, null);
		}

		void emPrintController_BeginEndPage(object sender, EventArgs e)
		{
			// Raised when a page's end step begins, marking 30 percent through the sheet, with the
			// end-page text. After the first of 4 estimated sheets this gives 0.3 * 100 / 4 = 7.5
			// percent.
			RaiseProgressChanged(CurrentPage - 1 + .3f, false, Printing_Resources.Printing_EndPage_Fmt);
		}

		#region IProgressReporter Members

        public WeakEvent<ProgressEventHandler> ProgressChanged { get; set; }

        private ProgressEventArgs m_args = null;
        /// <summary>
        /// Fills and fires one reused ProgressEventArgs. The text is the format aktion, or the
        /// default, filled with the printer name. Percent is fPage * 100 / estimated count, capped
        /// at 100, or null for a negative fPage; fPage 1.95 with 3 sheets gives 65. A Cancel set by
        /// a listener marks the job cancelled for the next PrintPage.
        /// </summary>
        private void RaiseProgressChanged(float fPage, bool bFinished, string aktion)
        {
            if (ProgressChanged == null)
                return;
			
			if(string.IsNullOrEmpty(aktion))
				aktion = Printing_Resources.Printing_To_Fmt;

            if (m_args == null)
                m_args = new ProgressEventArgs(this, null);

            int pageCount = Math.Max(1, this.EstimatedPageCount);
			m_args.Text = string.Format(aktion, this.PrinterSettings.PrinterName);
            m_args.Percent = null;
            if (fPage >= 0)
                m_args.Percent = Math.Min(100, (fPage * 100) / pageCount);
            m_args.Finished = bFinished;
            ProgressChanged.Fire(this, m_args);
            if (m_args.Cancel)
                bCancelled = true;
        }

		#endregion
		#endregion
	}
}
