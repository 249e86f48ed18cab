/*
 * Drives the main window from load to shutdown: the load handler, the deferred startup sequence,
 * UI refresh, the window title, the recent-files menu, drag and drop of document files, keyboard
 * routing and session-end messages. MainForm_Load prepares toolbar, insertable mode and search
 * box, and StartDelayedInitializeTimer queues the rest of startup on the Deferrer so it runs after
 * the form is shown. Refreshes go through UpdateUI, which queues _UpdateUIDeferred. That re-checks
 * the same guards and runs InternalUpdateUIAsync, which updates title, undo items, commands,
 * toolbars and the GDI health check. Most paths read the shared Document, and the welcome screen
 * and the m_nInShowInitialUI counter are kept across calls.
 */
using Crownwood.DotNetMagic.Docking;
using BriveVik.Common;
using BriveVik.Common.Controls.Forms;
using BriveVik.Common.Controls.Touch;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Common.Utilities;
using BriveVik.Drawing;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.Diagnostics.Commands;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.UIDescriptors;
using BriveVik.Easymap.Controls;
using BriveVik.Services;
using System;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BriveVik.Easymap.App
{
	internal sealed partial class MainForm : MetroForm, IEMMainForm
	{
        #region Methoden

        /// <summary>
        /// Handles the insert-object menu entries: when the clicked item's Tag is an element
        /// factory, the active page switches into insert mode with it and the status bar asks the
        /// user to click into the sheet.
        /// </summary>
        private void ElementListe_Item_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = sender as ToolStripMenuItem;
			if (tsmi.Tag is BriveVik.WindowlessComponents.Special.Special.ElementFactory ef)
			{
				// Factories implementing IEMDocumentProperty receive the current document before
				// the map view gets them.
				if (ef is IEMDocumentProperty documentAwareFactory)
					documentAwareFactory.Document = this.Document;

				MapView tmpmapview = this.Document.Form.ActivePage;
				tmpmapview.SwitchToInsertObject( ef );

				// The telemetry name is built from the Tag's runtime type, so a factory of type X
				// logs "MainForm.InsertObject_X".
				Telemetry.LogAction( "MainForm.InsertObject_" + tsmi.Tag.GetType().Name );

				StatusBar.SetText( MainForm_Resources.KlickenSieInDasBlattUmDasObjektEinzufuegen );
			}
        }

        /// <summary>
        /// Does nothing unless InsertableMode is set; otherwise it disables Close, New and Exit and
        /// marks the active page's map container dirty.
        /// </summary>
        private void InitializeInsertableMode()
        {
            if (this.InsertableMode)
            {
                this.mnuFileClose.Enabled = false;
                this.mnuFileNew.Enabled = false;
                this.mnuFileExit.Enabled = false;
				// Both the document and its active page are checked, since either can still be
				// null while the form loads.
				if( m_Document != null && m_Document.ActivePage != null )
				{
					m_Document.ActivePage.MapContainer.SetDirty();
				}
            }
        }

        /// <summary>
        /// Load order: selection descriptor, taskbar progress, insertable mode, deferred on-screen
        /// keyboard, then search box options.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
			// associate UIDescriptor with toolbar combobox
	        this.toolStripComboBoxSelectionTarget.Descriptor = new CompoundLayerUiDescriptor();

			// The progress setup runs only on Windows 7 or later, the same check that guards the
			// keyboard setup below.
			if( OSVersionCheck.IsWin7OrAbove )
			{
				Win7Helper.InitialInitProgress(this);
			}

            this.InitializeInsertableMode();

            if (OSVersionCheck.IsWin7OrAbove)
            {
                //Das laden des Touch-Keyboards über eine Deferred Action eingebaut, 
                //da das "höhere" Programm-Fenster ProjektControl inaktiv geschaltet wird, wenn das Keyboard angezeigt wird.
                BriveVik.Common.Deferrer.EnqueueDeferredAction(this.EnableOnscreenKeyboardForTextBoxes, unchecked((Deferrer.Priority)(-1000000)));
            }

            // Hands over CreateSearchDropDownOptions as a delegate, so the options are built when
            // the connector asks for them, not here.
            this.InitializeSearchboxConnector();
        }

		private void InitializeSearchboxConnector()
		{
			this.textboxQuickSearchConnector1.OptionsHandler = this.CreateSearchDropDownOptions;
		}


        /// <summary>
        /// Runs from the Deferrer, possibly after the form was closed; the IsDisposed check keeps
        /// Handle from being read on a disposed form, which would throw.
        /// </summary>
        private void EnableOnscreenKeyboardForTextBoxes()
        {
            if (this.IsDisposed) return;

			OnscreenKeyboardHelper.EnableOnscreenKeyboardForTextBoxes(this.Handle);
        }

        /// <summary>
        /// Marks the active page's map container dirty and requests a repaint; without an active
        /// page or container nothing happens.
        /// </summary>
        private void InvalidateCurrentMapView()
        {
            EasyMapContainerCtrl mapContainer = ActivePage?.MapContainer;

            if (mapContainer == null)
                return;

            mapContainer.SetDirty();
            mapContainer.Invalidate();
        }

        /// <summary>
        /// Enqueues the delayed initialization.  This is usually used to initialize
        /// the formobject after the form is completely shown.
        /// </summary>
        public void StartDelayedInitializeTimer()
        {
            // Queues the startup steps after the form is shown: map repaint and
            // EMApplication.InitDelayed share priority -1000000, the same value UpdateUI uses.
            BriveVik.Common.Deferrer.EnqueueDeferredAction((Action)this.InvalidateCurrentMapView, unchecked((BriveVik.Common.Deferrer.Priority)(-1000000)));
            BriveVik.Common.Deferrer.EnqueueDeferredAction((Action)(() =>
            {
                EMApplication.Current.InitDelayed(this);
            }), unchecked((BriveVik.Common.Deferrer.Priority)(-1000000)));
            // Called directly rather than queued, so the threaded part of delayed initialization
            // starts before any of the queued actions run.
            EMApplication.Current.InitDelayedThreaded();
            // Queued as Func<Task> so the Deferrer can await it; load errors are handled before
            // the initial UI is shown.
            BriveVik.Common.Deferrer.EnqueueDeferredAction((Func<Task>)(async () =>
            {
                this.ShowHandleLoadErrorDialog();
                await this.ShowInitialUIAsync();
            }), (BriveVik.Common.Deferrer.Priority)1000001);
            // Clearing the XAML image cache is queued with its own priority, -2000000.
            BriveVik.Common.Deferrer.EnqueueDeferredAction((Action)(() =>
            {
                XamlImageCache.Instance.ClearXamlImages();
            }), unchecked((BriveVik.Common.Deferrer.Priority)(-2000000)));
        }

        private void InitializeWelcomeScreen()
        {
            // The welcome screen is shown only while the default document is being loaded.
            if (IsLoadingDefaultDoc)
            {
                ShowWelcomeScreen(false);
            }
        }

		/// <summary>
        /// Occurs when the title bar changes.  We overrode this to refresh the welcome
        /// screen when it is shown.
        /// </summary>
        protected override void OnTitleBarChanged(EventArgs e)
        {
            // Passes the event to the welcome screen when one is open; without one the call does
            // nothing.
            m_WelcomeScreen?.OnTitleBarChanged(e);
        }

        /// <summary>
        /// True only if a document exists, the form is visible and not minimized, the document is
        /// not IsCreatedFormObjectmodel, and the session is interactive; e.g. minimizing the form
        /// makes UpdateUI and ShowInitialUIAsync return early.
        /// </summary>
        public bool CanDisplayUI
        {
            get
            {
                return
                    this.Document != null
                    &&
                    this.Visible
                    &&
                    this.WindowState != FormWindowState.Minimized
                    &&
                    !this.Document.IsCreatedFormObjectmodel
                    &&
                    GlobalConfig.UserInteractive
                ;
            }
        }

        /// <summary>
        /// Called after all initialization is done, if an error has been found during document loading-
        /// </summary>
        private void ShowHandleLoadErrorDialog()
        {
            // The UI refresh depends on CanDisplayUI, but Document.HandleErrors(false) runs in
            // either case.
            if (CanDisplayUI)
            // Only do this if the screen is not destroyed
            {
                UpdateUI();
            }
            Document.HandleErrors(false);
        }

        /// <summary>
        /// Called after all initialization is done to do anything that is needed to 'start'.
        /// </summary>
        private async Task ShowInitialUIAsync()
        {
            // Only do this if the screen is not destroyed.
            if (!CanDisplayUI || Document.Form != this)
                return;

            // Avoid reentrancy.
            if (m_nInShowInitialUI > 0)
                return;

            // The counter stops a second call that arrives while Document.ShowInitialUIAsync is
            // awaited; finally lowers it again even if that call throws, so later calls are not
            // blocked for good.
            try
            {
                m_nInShowInitialUI++;
                await Document.ShowInitialUIAsync();
            }
            finally
            {
                m_nInShowInitialUI--;
            }
        }

        /// <summary>
        /// sets the toolbar
        /// </summary>
        public void UpdateToolbar()
        {
            // Goes through UpdateUI, so toolbar refreshes are deferred and subject to the same
            // disposal and display guards.
            UpdateUI();
        }

		/// <summary>
		/// Steps run in order inside one try, so an exception in e.g. SetDocTitle skips the rest;
		/// every exception, including one from the awaited health check, is traced and swallowed.
		/// </summary>
		private async Task InternalUpdateUIAsync()
		{
			// Set the title
			try
			{
				SetDocTitle();

				// Update undo menu
				UpdateUndoItems();

				// Update commands.
				this.Commands.DoUpdateCommands();
				this.toolbarTriggeredUpdater1.Update();
				this.toolbarTriggeredUpdater2.Update();

				await CheckHealthyAsync();
			}
			catch (Exception ex)
			{
				TraceHelper.TraceError(ex, true);
			}
		}

		/// <summary>
		/// Refresh the UI based on the current doc.
		/// </summary>
		private void UpdateUI()
		{
			// Guard before queuing: no work is queued for a disposed form, a missing or disposed
			// document, or a form that cannot show UI.
			if (this.IsDisposed || (this.Document == null) || this.Document.IsDisposed || !this.CanDisplayUI)
				return;

			// The refresh runs later on the Deferrer, not in the caller's stack.
			Deferrer.EnqueueDeferredAction(this._UpdateUIDeferred, unchecked((Deferrer.Priority)(-1000000)));
		}

		private async Task _UpdateUIDeferred()
		{

            BriveVik.Common.Logging.TraceHelper.TraceVerbose("MainForm.UpdateUI");

			// Same guard again, because between queuing and running the form may have been
			// disposed, minimized or given another document.
			if (this.IsDisposed || this.Document == null || this.Document.IsDisposed || !this.CanDisplayUI)
				return;

			await InternalUpdateUIAsync();            
		}

		/// <summary>
		/// Loads the Geo-Editor icon from resources on first call and keeps it in the static
		/// _GEIcon, so later calls return the same instance.
		/// </summary>
		private static System.Drawing.Icon GetGeoEditorIcon()
		{
			if( _GEIcon == null )
			{
				_GEIcon = BriveVik.Easymap.App.Properties.Resources.GeoEditor;
			}
			return _GEIcon;
		}


		/// <summary>
		/// Sets the document title.
		/// </summary>
		private void SetDocTitle()
		{
			EMDocument doc = this.Document;
			string prerelease = "";
			if( GlobalConfig.DebugFeatures )
			{
                // Format indices put the architecture first: with DebugFeatures in a 64-bit
                // process the suffix reads " ---PRERELEASE x64 <version>, <date>---".
                prerelease = string.Format( " ---PRERELEASE {2} {0}, {1}---", EMApplication.AppVersion, EMApplication.VersionDate.ToShortDateString(), Environment.Is64BitProcess ? "x64" : "x86" );
			}

            // Extended editing appends " Geo-Editor-Modus" after any prerelease text.
            bool bGevNomos = BriveVik.Maps.Providers.AssemblyGlobalProperties.AllowExtendedEditing();
			if(bGevNomos)
			{
				prerelease += " Geo-Editor-Modus";
			}

            if (doc != null)
			{
				// E.g. product name plus suffixes, " - ", then the document title; " *", the
				// read-only text and the restored text are appended in that order when they apply.
				string docTitle = string.Format( "{0} - {1}", EMApplication.GetProductNameLong( doc ) + prerelease, doc.Title);

                if (doc.Modified)
					docTitle += " *";
				if (doc.ReadOnly)
					docTitle += " " + BriveVik.Easymap.App.Properties.Resources.ReadOnlyWindowTitleText;

				if( doc.IsRestored )
				{
					docTitle += " " + BriveVik.Easymap.App.Properties.Resources.RestoredDocWindowTitleText;
				}
				
				// A "DocTitle" value under "Settings" in the registry replaces the whole built
				// title; the built title is passed as the default.
				docTitle = Registry.Default.ReadValue("Settings", "DocTitle", docTitle);

				this.Text = docTitle;
			}
			else
			{
                // Without a document the title is only the product name plus suffixes;
                // GetProductNameLong receives null here.
                this.Text = EMApplication.GetProductNameLong( doc ) + prerelease;
            }
		}

		private void statusStrip_ItemsChanged( object sender, ToolStripItemEventArgs e)
		{
			// Forces the item reported by the event to be visible.
			e.Item.Visible = true;
		}

		#region MRU-List
		/// <summary>
		/// Gets the MRU list for easymap documents.
		/// </summary>
		internal static BriveVik.Common.Utilities.UI_Helper.MRUList.MRUList GetMRUList()
		{
			// Builds a new list on each call, keyed to the "empx" extension, capped at the
			// configured MRU count and filled by Load.
			BriveVik.Common.Utilities.UI_Helper.MRUList.MRUList l = new BriveVik.Common.Utilities.UI_Helper.MRUList.MRUList();
			l.SubKey = BriveVik.Common.Utilities.UI_Helper.MRUList.MRUList.GetMRUSubkeyForExtension( "empx" );
            l.MaxItems = GlobalSettings.Current.MRUListCount;
			l.Load();

			return l;
		}

        #endregion
        #region Event-Handlers
        private void mnuRecentFiles_DropDownOpening(object sender, EventArgs e)
        {
            // The menu is rebuilt from the registry-backed list on every opening, so it reflects
            // files opened elsewhere.
            // All entries share one image, so the items are taken out before it is disposed.
            ToolStripItem[] oldItems = new ToolStripItem[this.mnuRecentFiles.DropDownItems.Count];
            // The items are copied to an array first so the collection can be cleared before each
            // item and its image are disposed.
            this.mnuRecentFiles.DropDownItems.CopyTo(oldItems, 0);
            this.mnuRecentFiles.DropDownItems.Clear();
            foreach (ToolStripItem oldItem in oldItems)
            {
                // The image is read before the item is disposed; items without an image are
                // handled by the null check.
                System.Drawing.Image oldImage = oldItem.Image;
                oldItem.Dispose();
                oldImage?.Dispose();
            }

            ToolStripMenuItem mnu = null;

			// get MRU list
			var l = GetMRUList();
			// The 24x24 icon size is scaled by the form's DPI factor, e.g. 1.5 gives 36x36.
			var cascadeScaleFactor = HighDPIExtensionMethods.GetAutoScaleFactor(this);
            var scaledIconSize = new BriveVik.Drawing.Size( 24, 24 ).Scale( cascadeScaleFactor.FromGDI() );

            var icon = GetDocIcon(scaledIconSize, menuStrip.BackColor.FromGDI()); // detect icon for docName

            // Build the menu
            foreach (IMRUItem item in l.Items)
            {
                mnu = new ToolStripMenuItem();
                // The Tag keeps the file name that MRUitm_Click works with, while the shown text
                // is the normalized form.
                mnu.Text = item.GetNormalized(); // Füllt die Menüeinträge
                mnu.Tag = ((IMRUItem)item).Filename;
                mnu.Click += MRUitm_Click;
				mnu.Image = icon.ToGDI();

				this.mnuRecentFiles.DropDownItems.Add(mnu);
            }


        }

		protected override void OnCursorChanged(EventArgs e)
		{
			base.OnCursorChanged (e);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);
		}

        private void MainForm_DragDrop( object sender, DragEventArgs e )
        {
            // Only drops that are DataObject instances carrying a file list are handled; other
            // data is ignored.
            if( e.Data is DataObject && ( (DataObject)e.Data ).ContainsFileDropList() )
            {
                StringCollection files = ((DataObject)e.Data).GetFileDropList();
                bool bTookControl = false;
                foreach( string filename in files )
                {
                    // Files are matched by lower-cased extension against DefaultExtension; other
                    // files are skipped.
                    if( Path.GetExtension( filename ).ToLowerInvariant() == BriveVik.Easymap.App.Properties.Resources.DefaultExtension )
                    {
						// avoid CheckLicense when file is already open
						if (EMApplication.Current.IsOpenDocument(filename, true, false) != null)
							continue;

						try
                        {
                            // A license exception is reported and the loop goes on with the next
                            // file; other exceptions leave the handler.
                            var doc = EMApplication.Current.CreateDoc( new CreateEMDocumentArgs( EMDocument.CreateFileMoniker( filename, filename), true ), false );
                            if( doc != null )
                            {
                                bTookControl = true;
                            }
                        }
                        catch( BriveVik.Easymap.App.Doc.Licenses.InvalidLicXLicenseException licEx )
                        {
                            TraceHelper.TraceAndReportError( licEx, true, true );
                        }
                    }
                }

                // close actual document
                if( bTookControl )
                {
                    // A missing document counts as modified through "?? true", so the current
                    // document is force-closed only if it exists, is unmodified and at least one
                    // dropped file produced a document.
                    if( !( this.Document?.Modified ?? true ) )
                    {
                        this.CloseDocForced();
                    }
                }
            }
        }

        private void MainForm_DragOver( object sender, DragEventArgs e )
        {
            if( e.Data is DataObject )
            {
                DataObject doe = e.Data as DataObject;
                if( doe.ContainsFileDropList() )
                {
                    // Any file list gets the Link effect regardless of extension; the extension
                    // filter is applied only on drop.
                    e.Effect = DragDropEffects.Link;
                    return;
                }
            }
            e.Effect = DragDropEffects.None;
        }
        #endregion

        /// <summary>
        /// Static, so the setting is shared by all MainForm instances.
        /// </summary>
        public static bool UseThumbnailsForChildDialogs
		{
			get
			{
				return m_bUseThumbnailsForChildDialogs;
			}
			set
			{
				m_bUseThumbnailsForChildDialogs = value;
			}
		}

		protected override void WndProc( ref System.Windows.Forms.Message m )
		{
			const Int32 WM_QUERYENDSESSION = 0x0011;
			const Int32 WM_ENDSESSION = 0x0016;
			const Int32 WM_PARENTNOTIFY = 0x0210;
			const long ENDSESSION_CLOSEAPP = 0x1;

			#region WM_QUERYENDSESSION
			if( m.Msg == WM_QUERYENDSESSION )
			{
				// Only a query with the ENDSESSION_CLOSEAPP bit prepares a restart and answers 1
				// without calling the base handler; other end-session queries fall through.
				if( ( m.LParam.ToInt64() & ENDSESSION_CLOSEAPP ) == ENDSESSION_CLOSEAPP )
				{
					Trace.TraceWarning( "WM_QUERYENDSESSION, ENDSESSION_CLOSEAPP" );
					EMApplication.Current.PrepareRestartManagerRestart();
					m.Result = (IntPtr)1;
					return;
				}
			}
			#endregion

			#region WM_ENDSESSION
			if( m.Msg == WM_ENDSESSION )
			{
				if( ( m.LParam.ToInt64() & ENDSESSION_CLOSEAPP ) == ENDSESSION_CLOSEAPP )
				{
					Trace.TraceWarning( "WM_ENDSESSION, ENDSESSION_CLOSEAPP, RestartManagerShutdown" );
					// Answers 0 if saving and registering the restart succeeded, 1 otherwise; the
					// base handler is skipped in both cases.
					bool bWasRestartInstalled = EMApplication.Current.SaveAndRegisterRestart();
					if( bWasRestartInstalled )
					{
						m.Result = (IntPtr)0;
						return;
					}
					else
					{
						m.Result = (IntPtr)1;
						return;
					}
				}
			}

			#endregion

			// With DebugFeatures, each WM_PARENTNOTIFY shows a message box for an open undo
			// container and runs the batch-update check.
			if( GlobalConfig.DebugFeatures && m.Msg == WM_PARENTNOTIFY )
			{
				if( Document != null && Document.UndoManager != null && Document.UndoManager.CurrentUndoContainer != null && !Document.UndoManager.CurrentUndoContainer.Closed )
				{
					MessageBox.Show( this, "DEBUG: UndoContainer nicht geschlossen!", Application.ProductName, MessageBoxButtons.OK );
				}

                Document?.DbgCheckBatchUpdateRunning();
			}

			// In all builds an undo container still open at WM_PARENTNOTIFY is closed and an error
			// traced, so debug builds first show the box and then close it.
			if( m.Msg == WM_PARENTNOTIFY && Document != null && Document.UndoManager != null && Document.UndoManager.CurrentUndoContainer != null && !Document.UndoManager.CurrentUndoContainer.Closed )
			{
				Document.UndoManager.CurrentUndoContainer.Closed = true;
				Trace.TraceError("UndoContainer nicht geschlossen!");
			}

			const int WM_SETTINGCHANGE = 0x001A;

            // WM_SETTINGCHANGE goes to SystemState first and then still reaches the base handler
            // below.
            if (m.Msg == WM_SETTINGCHANGE)
            {
                SystemState.Handle_WM_SETTINGCHANGE(ref m);
            }

			base.WndProc(ref m);
		}

		void MainForm_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.Handled) return;

			// Escape closes an open welcome screen and ends handling.
			if(e.KeyCode == Keys.Escape && m_WelcomeScreen != null)
			{
				e.Handled = true;
				CloseWelcomeScreen();
				return;
			}

			// Unmodified F5 and F9 reach the active page before the docking-window and text-box
			// checks, so they work even while a text box has focus.
			if( e.KeyCode == Keys.F5 || e.KeyCode == Keys.F9)
			{
				if( ( e.Modifiers == Keys.None ) && ( this.ActivePage != null ) && ( this.ActivePage.MapContainer != null ) )
				{
					this.ActivePage.PerformKeyDown( this, e );
					e.Handled = true;
					return;
				}
			}

			// Ctrl+Shift+F5 refreshes the tables synchronously; the key is not marked handled, so
			// the checks below still run.
			if( e.KeyCode == Keys.F5 && e.Modifiers == ( Keys.Shift | Keys.Control ) )
			{
				var cmd = new CommandRefreshTables() { Document = this.Document };
				cmd.ExecuteAsync( this, false ).AssertCompleted();
			}

			// Keys stay with a docking window while one is active.
			if( IsDockingWindowActive( this ) ) return;  // avoid conflict with Cancel key on dockingwindows

			Control activeControl = base.ActiveControl;

			if( activeControl is TextBox ) return; // Wenn in einem Textfeld
           
			if(ActivePage != null)
			{
				// A map view that already has focus gets the key itself and is not sent it a
				// second time.
				if(ActivePage.Focused || ActivePage.ContainsFocus)
					return;
			}

            // Otherwise the key is forwarded to the active page and marked handled.
            if( ActivePage?.MapContainer != null)
			{
				ActivePage.PerformKeyDown(this, e);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Checks to see if a docking window is active.
		/// </summary>
		private static bool IsDockingWindowActive(IContainerControl cc)
		{
			// Follows the ActiveControl chain through nested containers and returns true at the
			// first WindowContent; it ends when a control is not a container or has no active
			// control.
			Control c = cc.ActiveControl;

			while(c != null)
			{
				if(c is WindowContent)
					return true;

				if(c is IContainerControl)
					c = ((IContainerControl) c).ActiveControl;
				else
					c = null;
			}

			return false;
		}

		/// <summary>
		/// Checks to see if a mapview is active.
		/// </summary>
		private static bool IsMapviewActive(IContainerControl cc)
		{
			// mapview is child now hence use the innermost to be sure
			Control c = GetMostInnerActiveControl(cc);

			return 
				(c is MapView) ||
				(c is EasyMapContainerCtrl);
		}

		/// <summary>
		/// Recurses down the ActiveControl chain; a container without an active control returns
		/// itself.
		/// </summary>
		private static Control GetMostInnerActiveControl(IContainerControl cc)
		{
			Control activecontrol = cc.ActiveControl;

			if (activecontrol == null)
				return (Control)cc;

			if (activecontrol is IContainerControl)
				return GetMostInnerActiveControl((IContainerControl)activecontrol);

			if (activecontrol is UserControl)
				return ((UserControl)activecontrol).ActiveControl;

			return activecontrol;
		}

		/// <summary>
		/// Called after an error during main form initialization to gracefully exit the app
		/// </summary>
		internal void DisposeAfterError()
		{
			// Errors during Dispose are reported instead of thrown, so the exit after a failed
			// initialization goes on.
			try
			{
				Dispose();
			}
			catch( Exception ex )
			{
				BriveVik.Common.Logging.TraceHelper.TraceAndReportError( ex, true, true );
			}
		}

		
		private void MainForm_WindowStateChanged( object sender, EventArgs e )
		{
			if( ( statusStrip != null ) && ( !statusStrip.IsDisposed ) )
			{
				// Status bar tooltips are shown only when the form is not maximized.
				statusStrip.ShowItemToolTips = ( this.WindowState != FormWindowState.Maximized );
			}
		}

		private Task CheckHealthyAsync()
		{
			// The health check is the GDI leakage check.
			return WarnForGdiLeakageAsync();
		}

		/// <summary>
		/// Runs the GDI leakage check when it is enabled and the form is visible to the user.
		/// </summary>
		private async Task WarnForGdiLeakageAsync()
		{
			// Skipped in non-interactive sessions or while the form is hidden.
			if( !GlobalConfig.UserInteractive || !this.Visible )
				return;

			var cmd = new CommandCheckForGdiLeakage();
			// Update sets the command's Enabled state, which decides whether the check runs at
			// all.
			cmd.Update( this );
			if( cmd.Enabled )
			{
				await cmd.ExecuteAsync( this, false );
			}
		}
		#endregion
	}
}
