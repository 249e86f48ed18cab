/*
 * Drives printing of an easymap document and keeps its map views in step with the chosen printer.
 * The interactive Print loads the settings stored in the document's properties onto the shared
 * print document and shows EMPrintDialog. It then pushes the dialog's printer settings to every
 * MapView and stores the settings back. Only on OK does it print, while PaintComponentCallback
 * writes per-component progress into the status of the document held in a static field. The second
 * Print overload prints without a dialog. EMPrintController shows a wait dialog for the whole job
 * and raises events around each page end, and ApplySavedPrinterSettingsToMapViews replays stored
 * settings onto map views, optionally from a thread-pool thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.ComponentModel;
using System.Windows.Forms;

using BriveVik.Common.Xml;
using BriveVik.Common.Logging;
using BriveVik.Common.Strings;
using BriveVik.Common.Printing;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.ComponentModel;

using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;

using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.WindowlessComponents;

using BriveVik.Easymap.App.Printing.Dialogs;
using BriveVik.Easymap.App.Doc;
using System.Threading;
using System.Security;
using System.Runtime.ExceptionServices;

namespace BriveVik.Easymap.App.Printing
{
	/// <summary>
	/// Cancellation is read from the global Progress state; AllowCancel starts as false and is set
	/// per job by AllowCancelPrint.
	/// </summary>
	internal class EMPrintController : PrintControllerWithCancellation
	{
		/// <summary>
		/// Owner for the wait dialog; assigned by SetPrintControllerOwner before each print.
		/// </summary>
		private IWin32Window m_Owner = null;

        internal EMPrintController()
            : base()
        {
            this.AllowCancel = false;
        }

        public IWin32Window Owner
        {
            get
            {
                return this.m_Owner;
            }
            set
            {
                this.m_Owner = value;
            }
        }

        private PleaseWait _WaitDialog;
        /// <summary>
        /// The wait dialog is created in finally, so it exists even when the base start throws.
        /// OnEndPrint disposes it and clears the field, so each start/end pair owns one dialog.
        /// </summary>
        public override void OnStartPrint(PrintDocument document, PrintEventArgs e)
        {
            try
            {
                base.OnStartPrint(document, e);
            }
            finally
            {
                _WaitDialog = new PleaseWait(this.m_Owner);
            }
        }

        /// <summary>
        /// Errors from the base end are traced rather than rethrown, so the wait dialog is always
        /// disposed.
        /// </summary>
        public override void OnEndPrint(PrintDocument document, PrintEventArgs e)
        {
            try
            {
                base.OnEndPrint(document, e);
            }
            catch (Exception x)
            {
                TraceHelper.TraceError("OnEndPrint", x, true);
            }
            finally
            {
                if (_WaitDialog != null)
                {
                    ((IDisposable)_WaitDialog).Dispose();
                    _WaitDialog = null;
                }
            }
        }

        protected override bool ShouldCancel()
        {
            return System.Windows.Forms.Progress.CancelRequested;
        }

        /// <summary>
        /// Raised directly before and after the base page end. EndEndPage is raised in finally, so
        /// handlers paired with BeginEndPage still run when ending the page throws.
        /// </summary>
        public event EventHandler BeginEndPage;
        public event EventHandler EndEndPage;

        public override void OnEndPage(PrintDocument document, PrintPageEventArgs e)
        {
            if (this.BeginEndPage != null)
            {
                this.BeginEndPage(this, EventArgs.Empty);
            }

            try
            {
                base.OnEndPage(document, e);
            }
            finally
            {
                if (this.EndEndPage != null)
                {
                    this.EndEndPage(this, EventArgs.Empty);
                }
            }
        }
    }

    static internal class EMPrintProcess
	{
		/// <summary>
		/// Receives progress text from PaintComponentCallback. It is set only while the interactive
		/// Print is printing and cleared in its finally; outside that window the callback changes
		/// no status.
		/// </summary>
		private static Doc.EMDocument m_CurrentDoc;

		private static void SetPrintDocToDefaults()
		{
		}

	    private static EMPrintDialog GetPrintDlg()
	    {
	        EMPrintDialog pd = new EMPrintDialog();
	        return pd;
	    }

        /// <summary>
        /// Applies the settings stored under "PrinterSettings" to the print document and returns
        /// them, or returns null when none are stored. Any exception, including a failed cast, is
        /// reported and also yields null.
        /// </summary>
        private static EMPrintSettings LoadSettings(Doc.EMDocument Document, MultiMapViewPrintDocument m_mmpd)
		{
			try
			{
				EMPrintSettings settings = (EMPrintSettings)Document.DocumentProperties[ "PrinterSettings" ];
				if( settings != null )
				{
					settings.SaveToPrintDocument( m_mmpd );
				}

				return settings;
			}
			catch( Exception x )
			{
				TraceHelper.TraceAndReportError( "Print.LoadSettings", x, true, true );
			}

			return null;
		}

		/// <summary>
		/// Refreshes the given settings object, or a new one when null, from the print document and
		/// stores it under the key LoadSettings reads.
		/// </summary>
		private static void SaveSettings( Doc.EMDocument Document, MultiMapViewPrintDocument m_mmpd, EMPrintSettings settings )
		{
			try
			{
				if( settings == null )
				{
					settings = new EMPrintSettings();
				}

				settings.LoadFromPrintDocument( m_mmpd );

				// settings wird von Document verwaltet
				Document.DocumentProperties[ "PrinterSettings" ] = settings;
			}
			catch (Exception x)
			{
				TraceHelper.TraceAndReportError("Print.SaveSettings", x, true, true);
			}
		}


		/// <summary>
		/// Builds the job name. For example, document "Plan" printing the current view of page
		/// "Blatt 1" gives "easymap - Plan - Blatt 1". For PrintArea the area's caption is added
		/// only if the named object is found and has a non-empty caption. Characters invalid in
		/// file names become "_".
		/// </summary>
		private static string GetPrintDocumentName( Doc.EMDocument Document, MultiMapViewPrintDocument mmpd )
		{
			StringBuilder sb = new StringBuilder();

			sb.Append( "easymap - " );
			sb.Append( Document.Caption ); // Dateiname

			// Ggf. Blattname		
			if( EMPrintRange.CurrentView == mmpd.EMPrintRange )
			{
				sb.Append( " - " );
				sb.Append( ( (LTComponentUserControl)Document.ActivePage ).Caption );
			}

			// Ggf. Druckbereich Caption
			if( mmpd.EMPrintRange == EMPrintRange.PrintArea )
			{
			    ILTComponent pa = Document.FindNamedObject(mmpd.PrintAreaName);

                if (pa != null && !string.IsNullOrEmpty(pa.Caption))
				{
					sb.Append( " - " );
					sb.Append( pa.Caption );
				}
			}

			string printDocumentName = FilenameHelper.ReplaceInvalidCharactersFilenameWithoutPathOnly( sb.ToString(), "_" );

			return printDocumentName;
		}

        /// <summary>
        /// Cancelling is allowed only when the printer name equals "Microsoft XPS Document Writer"
        /// exactly; any other printer, or no PrinterSettings, sets AllowCancel to false. Does
        /// nothing when the document uses another controller type.
        /// </summary>
        private static void AllowCancelPrint(MultiMapViewPrintDocument mmpd)
        {
            EMPrintController pc = mmpd.PrintController as EMPrintController;
            if (pc == null)
            {
                return;
            }

            pc.AllowCancel = mmpd.PrinterSettings != null && mmpd.PrinterSettings.PrinterName == "Microsoft XPS Document Writer";
        }

        #region MainSection

        /// <summary>
        /// Read once at type initialisation from the registry value SetPrinterSettingsThreaded
        /// under Settings, defaulting to true. It selects the thread-pool path in
        /// ApplySavedPrinterSettingsToMapViews.
        /// </summary>
        public static bool UseThreadedApplyPrinterSettings = BriveVik.Common.Registry.Registry.Default.ReadValue("Settings", "SetPrinterSettingsThreaded", true);

        private static void SetPrintControllerOwner(PrintController printController, IWin32Window owner)
        {
            EMPrintController epc = printController as EMPrintController;
            
            if (epc != null)
            {
                epc.Owner = owner;
            }
        }

        /// <summary>
        /// Lets the catch below receive AccessViolationException, which the .NET Framework
        /// otherwise does not deliver to managed catch blocks.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public static DialogResult Print(Doc.EMDocument Document, MultiMapViewPrintDocument mmpd)
        {
            #region Check
            // Without a valid printer the user sees a message and Abort is returned before any
            // settings are loaded or saved.
            if(!mmpd.PrinterSettings.IsValid)
			{
                TraceHelper.DisplayHarmlessError(Document.Form.ToIWindow(), (Exception)null, MainForm_Resources.EsIstKeinDruckerInstalliert );
                
                return DialogResult.Abort;
			}
            #endregion Check

			// Named here and again before printing, because the dialog can change the print range
			// and print area that the name depends on.
			mmpd.DocumentName = GetPrintDocumentName( Document, mmpd );
			mmpd.Document = Document;

			EMPrintSettings settingsSaved = LoadSettings( Document, mmpd );

            EMPrintDialog pd = GetPrintDlg();

            pd.AvailablePrintAreas = Document.FindTypedObject(typeof(EMDruckbereich), false);
            pd.AvailableReports = LTComponentHelper.FindByType(Document.ReportsManager, typeof(IReport), false);
            pd.Document = mmpd;

			DialogResult pdResult = DialogResult.Cancel;
            try
            {
                pdResult = pd.ShowDialog(Document.Form);
            }
            catch (AccessViolationException ex)
            {
                TraceHelper.DisplayError(Document.Form.ToIWindow(), ex);
                
                BriveVik.Common.Logging.ErrorDialog.NofifyTerminateAndFailFast(pd, EventArgs.Empty, ex);
            }

			// Auch Abbruchs-Einstellungen speichern!
            ApplyPrinterSettingsToMapViews(Document, pd.PrinterSettings);
            // Disposed only after its PrinterSettings have been pushed to the map views.
            pd.Dispose();
			
            // Runs for OK and Cancel alike, so dialog changes are stored in the document either
            // way; the object returned by LoadSettings is reused when there was one.
            SaveSettings( Document, mmpd, settingsSaved );

			if( pdResult == DialogResult.OK )
			{
                AllowCancelPrint(mmpd);
                
                DoTelemetry(mmpd);

                // Monitor, progress handler, static document and paint callback are installed only
                // around Print() and removed in finally. A failed print therefore leaves no
                // handler attached to the shared print document.
                PerformanceMonitor.Current = Document.PerformanceMonitor;
                PerformanceMonitor.IPerformanceMonitorActionContext ctx = PerformanceMonitor.BeginGlobalPerformanceAction("Drucken");
                try
                {
                    mmpd.DocumentName = GetPrintDocumentName(Document, mmpd);
                    mmpd.ProgressChanged += Document.SomeProgressChanged;
                    m_CurrentDoc = Document;
                    mmpd.PaintComponentCallback = new PaintComponentCallback(PaintComponentCallback);

                    SetPrintControllerOwner(mmpd.PrintController, Document.Form);
                    mmpd.Print();
                }
                catch (Exception ex)
                {
                    // Print errors are shown and written to the status, not rethrown; the method
                    // still returns OK.
                    Document.SetStatus(MainForm_Resources.FehlerBeimDruckenDesDokuments);

                    TraceHelper.DisplayError(Document.Form.ToIWindow(), ex, MainForm_Resources.DerDruckWurdeAbgebrochenBzwKonnteNichtFertiggestelltWerden, true);
                }
                finally
                {
                    mmpd.PaintComponentCallback = null;
                    m_CurrentDoc = null;

                    mmpd.ProgressChanged -= Document.SomeProgressChanged;

                    PerformanceMonitor.EndGlobalPerformanceAction(ctx);
                    PerformanceMonitor.Current = null;
                }
			}
            
            SetPrintDocToDefaults();

            return pdResult;
		}

		/// <summary>
		/// Converts the page settings to millimetres once; if that throws, a default
		/// DeviceIndependentPageSettings is used. Each MapView then receives its own clone.
		/// </summary>
		public static void ApplyPrinterSettingsToMapViews(Doc.EMDocument Document, PrinterSettings printerSettings)
		{
			DeviceIndependentPageSettings dips = new DeviceIndependentPageSettings();
			try
			{
				dips = new DeviceIndependentPageSettings( printerSettings.DefaultPageSettings, DeviceIndependentPageSettings.MeasurementUnit.Millimeter );
			}
			catch(Exception x)
			{
				TraceHelper.TraceAndReportError(x, true, true);
			}

			foreach( MapView mv in Document.FindTypedObject( typeof(MapView), false ) )
			{
				ApplyPrinterSettingsToMapView( mv, printerSettings, dips );
			}
		}
		#endregion MainSection

		#region Last Used

		/// <summary>
		/// Returns the MainForm's shared print document. When there is no document, form, MainForm
		/// or print document, it returns a new instance that is not stored here.
		/// </summary>
		public static MultiMapViewPrintDocument GetPrintDocument( Doc.EMDocument Document )
		{
			if( Document == null || Document.Form == null )
			{
				return new MultiMapViewPrintDocument();
			}

			MainForm mf = Document.Form as MainForm;
			if( mf == null || mf.PrintDocument == null )
			{
				return new MultiMapViewPrintDocument();
			}

			return mf.PrintDocument;
		}

		public static MultiMapViewPrintDocument GetLastUsedPrintDocument( Doc.EMDocument Document )
		{
			MultiMapViewPrintDocument mmpd = GetPrintDocument( Document );

			if( mmpd != null )
			{
				LoadSettings( Document, mmpd );
			}

			return mmpd;
		}

		/// <summary>
		/// With the threaded option and a form whose handle exists, the print document and page
		/// conversion are prepared on a thread-pool thread and the map views are updated later on
		/// the UI thread. Otherwise everything runs synchronously on the caller's thread.
		/// </summary>
		public static void ApplySavedPrinterSettingsToMapViews( Doc.EMDocument Document )
		{
			if( Document == null )
			{
				throw new ArgumentNullException( "Document" );
			}
            
            Control con = Document.Form as Control;
			bool canSynchronize = con != null && con.IsHandleCreated;

			if( UseThreadedApplyPrinterSettings && canSynchronize )
			{
                ApplyPrinterSettingsToMapViewThreaded at = new ApplyPrinterSettingsToMapViewThreaded() { Document = Document, ControlForSynchronization = con };
                if (at.ControlForSynchronization != null)
                {
                    ThreadPool.QueueUserWorkItem(at.DoIt);
                }
			}
			else
			{
				MultiMapViewPrintDocument mmpd = GetLastUsedPrintDocument( Document );
				DeviceIndependentPageSettings dips = new DeviceIndependentPageSettings( mmpd.PrinterSettings.DefaultPageSettings, DeviceIndependentPageSettings.MeasurementUnit.Millimeter );

				ApplySavedPrinterSettingsToMapViews( Document, dips, mmpd );
			}
		}

	    /// <summary>
	    /// Carries state from DoIt, which runs on a thread-pool thread, to ApplySynchronized, which
	    /// BeginInvoke later runs on the control's thread.
	    /// </summary>
	    class ApplyPrinterSettingsToMapViewThreaded
	    {
            public Doc.EMDocument Document { get; set; }

            public ISynchronizeInvoke ControlForSynchronization { get; set; }

            MultiMapViewPrintDocument PrintDocument;
            DeviceIndependentPageSettings Dips;

	        public void DoIt(object state)
	        {
	            try
	            {
	                PrintDocument = GetLastUsedPrintDocument(this.Document);
	                Dips = new DeviceIndependentPageSettings(PrintDocument.PrinterSettings.DefaultPageSettings, DeviceIndependentPageSettings.MeasurementUnit.Millimeter);
                    
	                ISynchronizeInvoke syncKon = this.ControlForSynchronization;
                    if (syncKon != null)
                    {
	                    Control ctl = syncKon as Control;
                        // An ISynchronizeInvoke that is not a Control counts as usable; a Control
                        // must be neither disposed nor without a handle. A disposed control is
                        // skipped silently, while a live control without a handle raises an
                        // assertion.
                        bool canSynchronize = ctl?.IsDisposed != true && (ctl?.IsHandleCreated ?? true);
                        if( canSynchronize )
                        {
                            syncKon.BeginInvoke(new Action(ApplySynchronized), null);
                        }
                        else if (ctl?.IsDisposed != true)
                        {
                            TraceHelper.Assert(false, "ApplySynchronized übersprungen, da das Steuerelement kein Handle mehr besitzt und daher nicht als Synchronisationskontext verwendet werden kann.", false);
                        }
	                }
	            }
	            catch (Exception ex)
	            {
	                TraceHelper.TraceAndReportError(ex, true, true);
	            }    
	        }

	        /// <summary>
	        /// True with no document, or when the MainForm reports PrinterSettingsChanged. This
	        /// keeps settings changed after the background work started from being overwritten with
	        /// the saved ones.
	        /// </summary>
	        bool SkipApply
	        {
	            get
	            {
	                if (this.Document == null)
	                {
	                    return true;
	                }
                    MainForm mf = this.Document.MainForm as MainForm;
                    return (mf != null && mf.PrinterSettingsChanged);
                }
	        }

	        void ApplySynchronized()
            {
                var doc = this.Document;

                // The document may have been closed between queueing and execution, so it is
                // checked again on the UI thread.
                if (SkipApply || doc == null || doc.IsDisposed)
				{
					return;
				}
                
                ApplySavedPrinterSettingsToMapViews(this.Document, Dips, PrintDocument);
			}
        }

	    static void ApplySavedPrinterSettingsToMapViews( Doc.EMDocument Document, DeviceIndependentPageSettings dips, MultiMapViewPrintDocument mmpd )
		{
			if( Document.IsDisposed )
			{
				return;
			}

			foreach( MapView mv in Document.FindTypedObject( typeof(MapView), false ) )
			{
				ApplyPrinterSettingsToMapView( mv, mmpd.PrinterSettings, dips );
			}
		}

		/// <summary>
		/// A null dips is computed from printerSettings; otherwise a clone is passed, so map views
		/// do not share one page-settings object. The map view's print document gets the same
		/// PrinterSettings object.
		/// </summary>
		public static void ApplyPrinterSettingsToMapView( MapView MapView, PrinterSettings printerSettings, DeviceIndependentPageSettings dips )
		{
			if( dips == null )
			{
				dips = new DeviceIndependentPageSettings( printerSettings.DefaultPageSettings, DeviceIndependentPageSettings.MeasurementUnit.Millimeter );
			}
			else
			{
				dips = (DeviceIndependentPageSettings)dips.Clone();
			}

			((PaperBasedContainerCtrl)MapView.MapContainer).Zeichenflaeche.PhysicalPageSettings = dips;

			MapView.CurrentPrintDocument.PrinterSettings = printerSettings;
			MapView.CurrentPrintDocument.DefaultPageSettings = printerSettings.DefaultPageSettings;
		}
		#endregion Last Used

		#region PaintComponentCallback
		/// <summary>
		/// Unknown durations are ignored. End clears the status and Start shows the component
		/// caption. Values 1000 to 1100 add (value - 1000) * 10 as second argument, e.g. 1025 gives
		/// 250. Any other value clears the status.
		/// </summary>
		private static void PaintComponentCallback(WindowlessComponent wc, EstimatedPaintDuration epd, PaintComponentEvent pce)
		{
			if( epd == EstimatedPaintDuration.Unknown )
			{
				return;
			}

			string status;
			if( pce == PaintComponentEvent.End )
			{
				status = String.Empty;
			}
			else if( pce == PaintComponentEvent.Start )
			{
				status = string.Format( MainForm_Resources.Drucke0ESCDruckAbbrechen, wc.Caption );
			}
			else if( (int)pce >= 1000 && (int)pce <= 1100 )
			{
				status = string.Format( MainForm_Resources.Drucke01ESCDruckAbbrechen, wc.Caption, (int)( (int)pce - 1000 ) * 10 );
			}
			else
			{
				status = "";
			}

			// see Print!
			if( m_CurrentDoc != null )
			{
				m_CurrentDoc.SetStatus( status );
			}
		}
		#endregion PaintComponentCallback

		/// <summary>
		/// Prints without a dialog through the MainForm's print document. A null mv prints all
		/// views; otherwise a report wins over a print area, and a null print area means
		/// CurrentView. In those three cases mv becomes the active page. Stored settings are
		/// neither loaded nor saved, and errors reach the caller.
		/// </summary>
		public static void Print( Doc.EMDocument doc, string printerName, MapView mv, EMDruckbereich druckbereich, ReportComponent report )
		{
			MainForm mf = ( MainForm )doc.Form;

			if(!string.IsNullOrEmpty( printerName ) )
			{
			    mf.PrintDocument.PrinterSettings.PrinterName = printerName;
			}

            #region Check
			if(!mf.PrintDocument.PrinterSettings.IsValid )
			{
				throw new Exception( BriveVik.Easymap.App.Document.Document_Resources.EsIstKeinDruckerInstalliert );
			}
            #endregion Check

			mf.PrintDocument.DocumentName = string.Format( "easymap - {0}", doc.Caption );
			mf.PrintDocument.Document = doc;

			if( mv == null )
			{
				mf.PrintDocument.EMPrintRange = EMPrintRange.AllViews;
			}
			else if(report != null)
			{
				mf.PrintDocument.EMPrintRange = EMPrintRange.PrintReport;
				mf.ActivePage = mv;
				mf.PrintDocument.ReportName = report.Name;
			}
			else if(druckbereich == null)
			{
				mf.PrintDocument.EMPrintRange = EMPrintRange.CurrentView;
				mf.ActivePage = mv;
			}
			else
			{
				mf.PrintDocument.EMPrintRange = EMPrintRange.PrintArea;
				mf.ActivePage = mv;
				mf.PrintDocument.PrintAreaName = druckbereich.Name;
			}

			// Every map view gets a fresh millimetre conversion of the chosen printer's page
			// settings and the same PrinterSettings object.
			foreach( MapView mapView in doc.FindTypedObject( typeof(MapView), false ) )
			{
				((PaperBasedContainerCtrl)mapView.MapContainer).Zeichenflaeche.PhysicalPageSettings = new DeviceIndependentPageSettings( mf.PrintDocument.PrinterSettings.DefaultPageSettings, DeviceIndependentPageSettings.MeasurementUnit.Millimeter );

				mapView.CurrentPrintDocument.PrinterSettings = mf.PrintDocument.PrinterSettings;
				mapView.CurrentPrintDocument.DefaultPageSettings = mf.PrintDocument.PrinterSettings.DefaultPageSettings;
			}

			mf.PrintDocument.DocumentName = string.Format( "easymap - {0}", doc.Caption );
            
            SetPrintControllerOwner(mf.PrintDocument.PrintController, mf);

			try
			{
				mf.PrintDocument.Print();
			}
			finally
			{
				SetPrintDocToDefaults();
			}
		}

        /// <summary>
        /// Sends one Drucken action. XpsPrinter is "true" when the lowercased printer name contains
        /// "xps" or "pdf", null otherwise. Exceptions are reported and not rethrown.
        /// </summary>
        private static void DoTelemetry(MultiMapViewPrintDocument mmpd)
        {
            if (mmpd == null)
            {
                return;
            }

            try
            {
                {
                    string xpsPrinter = null;
                    if (mmpd.PrinterSettings != null)
                    {
                        string printerName = mmpd.PrinterSettings.PrinterName;
                        if (printerName != null)
                        {
                            printerName = printerName.ToLower();
                            if (printerName.Contains("xps") || printerName.Contains("pdf"))
                            {
                                xpsPrinter = "true";
                            }
                        }
                    }

                    string bereich = null;
                    if (mmpd.DefaultPageSettings != null)
                    {
                        var b = mmpd.DefaultPageSettings.Bounds;

                        const int format_A4 = 1100;
                        var minDimension = Math.Min(b.Width, b.Height);

                        // Compares the shorter side of Bounds with 1100. Bounds of 1169 by 1654
                        // give 1169, so Grossformat; 827 by 1169 give 827, so Kleinformat.
                        if (minDimension > format_A4)
                        {
                            bereich = "Grossformat";
                        }
                        else
                        {
                            bereich = "Kleinformat";
                        }
                    }

                    Services.Telemetry.LogAction(
                        "Drucken",
                        new Dictionary<string, string>()
                            {
                                {"Bereich", mmpd.EMPrintRange.ToString()},
                                {"Seitenskalierung", mmpd.StretchIntoOnePage.ToString()},
                                {"Druckbereich", mmpd.PrintAreaName},
                                {"Report", mmpd.ReportName},
                                {"XpsPrinter", xpsPrinter},
                                {"Format", bereich}
                            },
                        null);
                }
            }
            catch (Exception ex)
            {   
                TraceHelper.TraceAndReportError(ex, true, true);
            }
        }

    }
}
