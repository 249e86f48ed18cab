/*
 * MainForm is the application's main window. The constructor picks the icon by editing mode,
 * themes the menu, tool and status strips, subscribes to global setting events, builds the docking
 * manager and then the menu support, and registers itself as the current form and window. The
 * counter _LockRef pairs Lock and Unlock so that only the first Lock and its balancing Unlock
 * reach EMApplication; the form starts locked until a document arrives. Docking events are routed
 * to the document: ContentHiding records the control that ContentHidden then removes from the
 * DockingConfigManager, and auto-hide events go to each docking control UI. Closing either hides
 * the form in insertable mode, saves and registers a restart for non-user shutdowns, or closes the
 * document, which can cancel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Input;
using System.Windows.Media;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Menus;
using BriveVik.Classify;
using BriveVik.Classify.WinForms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.Configuration;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Forms;
using BriveVik.Common.Controls.HighDPI;
using BriveVik.Common.Graphics;
using BriveVik.Common.Help;
using BriveVik.Common.Serialization;
using BriveVik.Common.Strings;
using BriveVik.Common.Winforms.ComponentModel;
using BriveVik.Cloud.Providers;
using BriveVik.Data.Common;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Data;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.MainFormCommands;
using BriveVik.Easymap.App.MainFormCommands.Insert;
using BriveVik.Easymap.App.MenuSupport;
using BriveVik.Easymap.App.Printing;
using BriveVik.Easymap.App.Properties;
using BriveVik.Easymap.App.Theming;
using BriveVik.Easymap.App.Theming.Crownwood;
using BriveVik.Easymap.App.Theming.EMColorScheme;
using BriveVik.Easymap.Controls.Controls;
using BriveVik.Easymap.Controls.Docking;
using BriveVik.Geometry;
using BriveVik.Maps.Layout;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Services;
using BriveVik.Maps.Layout.Winforms;
using BriveVik.Maps.Providers.Properties;
using BriveVik.Printing;
using BriveVik.Services;
using BriveVik.Theming;
using BriveVik.Theming.Winforms;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special;
using Microsoft.Win32;
using AssemblyGlobalProperties = BriveVik.Maps.Providers.AssemblyGlobalProperties;
using ILTMenuStripSupport = BriveVik.Common.Winforms.ComponentModel.ILTMenuStripSupport;
using ILTStatusStripSupport = BriveVik.Common.Winforms.ComponentModel.ILTStatusStripSupport;
using ILTToolStripSupport = BriveVik.Common.Winforms.ComponentModel.ILTToolStripSupport;
using Resources = BriveVik.Easymap.App.Properties.Resources;
using SizeF = System.Drawing.SizeF;
using BriveVik.Theming.Defaults;
namespace BriveVik.Easymap.App
{
	internal sealed partial class MainForm : MetroForm, IEMMainForm, IEMForm, ILTMenuStripSupport, ILTToolStripSupport, ILTStatusStripSupport, ICommandSupport, IHelpHandler
	{
		/// <summary>
		/// Print document for multi map views, created with the form and disposed in Dispose.
		/// </summary>
		private MultiMapViewPrintDocument m_mmpd = new MultiMapViewPrintDocument();

		/// <summary>
		/// isLoadingDefaultDoc is only stored in IsLoadingDefaultDoc here. InitializeComponent must
		/// run before any designer field is touched. Theming must be initialised before the
		/// renderer is applied to the strips, and the constructor ends with the form locked and the
		/// current colour scheme applied.
		/// </summary>
		internal MainForm(bool isLoadingDefaultDoc)
		{
			bool extendedEditing = AssemblyGlobalProperties.AllowExtendedEditing();

			if (extendedEditing)
			{
				Icon = GetGeoEditorIcon();
			}
			else
			{
				Icon = Resources.AppIco;
			}

			IsLoadingDefaultDoc = isLoadingDefaultDoc;

			// The factor is copied only when it is above 1, so on standard borders the helper
			// keeps its own default.
			if (SystemInformation.BorderMultiplierFactor > 1)
			{
				HighDPIExtensionMethods.BorderMultiplierFactor = SystemInformation.BorderMultiplierFactor;
			}

			InitializeComponent();

			InitXamlDefs();

			InitMenuShortcuts();

			windowStateFrm.MaximizeOnDefault = true;

			// These handlers attach to the wrapper that the TabControl getter returns at this
			// point; the getter creates it around tabPages on first access.
			TabControl.SelectionChanged += OnTabPagesSelectionChanged;
			TabControl.AddTabRequested += OnAddTabRequested;


			ThemingHelper.InitCrownwoodTheming();
			BriveVik.Easymap.App.Theming.Flexgrid.FlexgridStyleHelper.InitC1Theming();

			ThemedToolstripRenderer renderer = ThemedToolstripRenderer.Instance(ToolstripModes.Default);

			HidePreexistingToolbarItems();

			// Each strip is prepared for theming first and then given the shared renderer
			// instance, so toolbar, status bar and menu render alike.
			ThemedToolstripRenderer.InitToolstrip(toolStripSymbolleiste);
			toolStripSymbolleiste.Renderer = renderer;

			ThemedToolstripRenderer.InitStatusstrip(statusStrip);
			ToolstripHelper.ApplyRenderer(renderer, statusStrip, true);

			ThemedToolstripRenderer.InitMenustrip(menuStrip);
			ToolstripHelper.ApplyRenderer(renderer, menuStrip, true);

			SetDocTitle();

			// These three items are hidden unconditionally, while the debug tool windows follow
			// GlobalConfig.DebugFeatures.
			mnuExtrasDebugSeparator.Visible = false;
			mnuReports.Visible = false;
			mnuHelpShowWelcomeScreen.Visible = false;
			if (!GlobalConfig.DebugFeatures)
			{
				toolWindowDebug1.Visible = false;
				toolWindowDebug2.Visible = false;
				toolWindowDebug3.Visible = false;
			}
			else
			{
				toolWindowDebug1.Visible = true;
				toolWindowDebug2.Visible = true;
				toolWindowDebug3.Visible = true;
			}



			WindowStateChanged += MainForm_WindowStateChanged;

			GlobalSettings.VisualStyleChanged += MainForm_VisualStyleChanged;
			GlobalSettings.MultilineTabsChanged += Current_MultilineTabsChanged;
			UIInputSettings.Instance.UIInputModeChanged += UIInputModeChanged;

			// The status bar helper lives as long as the form and is disposed in Dispose.
			m_StatusBarHelper = new StatusBarHelper(this);

			CreateDockingManager();


			// Must be created lacer, because soem toolbars require components from the CUI (which is created after the docking manager)
			m_MenuSupport = new MenuSupport.MenuSupport(this);


			CloudFileEnumerators.Register();
			// Both globals point at this form; Activated sets them again, and Closed clears them
			// only if they still refer to this form.
			EMApplication.CurrentForm = this;
			Desktop.CurrentWindow = this;

			// insert disabled items from Xcore to fake drop down arrows
			InsertDummyChildItem(exportToolStripMenuItem);

			// Standardmässig sperren, da das Dokument nicht geladen ist!
			// Die Sperre löst auch einen UpdateUI aus!
			Lock();

			// The branding colour is set and copied into both title bar schemes before the visual
			// style is applied below.
			if (extendedEditing)
			{
				EMBranding.MainColor = System.Drawing.Color.FromArgb(18, 21, 139);
				OfficeDunkelColorScheme.TitleBarColor = EMBranding.MainColor;
				OfficeSchwarzColorScheme.TitleBarColor = EMBranding.MainColor;
			}

			// Called with null arguments to apply the current scheme once; with e null the handler
			// skips Invalidate, since nothing has been painted yet.
			MainForm_VisualStyleChanged(null, null);

			InitializeWelcomeScreen();
		}

		/// <summary>
		/// Assigns menu images, link URLs and the samples folder from resources, and removes the
		/// help item's shortcut by setting Keys.None.
		/// </summary>
		private void InitXamlDefs()
		{
			mnuExtrasDiagnose.XamlImageDefinition = MainFormCommands_Resources.Diagnose;
			mnuHelpSamplesXplorer.XamlImageDefinition = MainFormCommands_Resources.AnwendungsbeispieleXplorer;
			aPIReferenceToolStripMenuItem.XamlImageDefinition = Properties.Resources.API_Referenz;
			cmdOpenEasymapSoftware.URL = Resources.LnkWebsite2;
			cmdOpenWebsiteSchulung.URL = Resources.LnkWebsiteSchulungen;
			mnuHelpKontakt.XamlImageDefinition = Properties.Resources.Kontakt_Hotline;
			mnuHelpQuickstart.XamlImageDefinition = Properties.Resources.ErsteSchritte;
			mnuHelpWhatsNew.XamlImageDefinition = Properties.Resources.WasIstNeu;
			cmdOpenSamplesDirectory.FolderName = Resources.SamplesPDFPath;
			mnuShowHelp.ShortcutKeys = Keys.None;
			mnuHelpBeispiele.XamlImageDefinition = Properties.Resources.EMPX1;
		}

		/// <summary>
		/// The display strings come from the shortcut keys through KeysConverter, so Control|Z
		/// shows in the usual form, such as Ctrl+Z, and text and key cannot drift apart.
		/// </summary>
		private void InitMenuShortcuts()
		{
			KeysConverter keysConverter = new KeysConverter();

			mnuEditUndo.ShortcutKeys = Keys.Control | Keys.Z;
			mnuEditUndo.ShortcutKeyDisplayString = keysConverter.ConvertToString(mnuEditUndo.ShortcutKeys);

			mnuEditRedo.ShortcutKeys = Keys.Control | Keys.Y;
			mnuEditRedo.ShortcutKeyDisplayString = keysConverter.ConvertToString(mnuEditRedo.ShortcutKeys);
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl(factor, specified);
		}

		/// <summary>
		/// Runs only while _FirstStartDialogShown is true and clears it at once, so later calls
		/// return immediately. If the Win32 library or entry point cannot be loaded, the foreground
		/// request is skipped and the form opens anyway.
		/// </summary>
		internal void FirstStart()
		{
			if (!EMApplication.Current._FirstStartDialogShown)
				return;
			EMApplication.Current._FirstStartDialogShown = false;
			try
			{
				BriveVik.WinApi.Win32.SetForegroundWindow(Handle);
			}
			catch (DllNotFoundException) { }
			catch (EntryPointNotFoundException) { }
		}

		/// <summary>
		/// Builds the docking manager, first tearing down an existing one. Each content loses its
		/// control, its hosting window is emptied, and it is removed. The loop runs over
		/// Contents.Copy() because removing from the live collection while enumerating it would
		/// fail. The factory and manager are disposed, and errors during teardown are swallowed so
		/// the rebuild always proceeds.
		/// </summary>
		void CreateDockingManager()
		{
			if (dockingManager != null)
			{
				// Contents säubern

				foreach (IDockingContent content in DockingManager.Contents.Copy())
				{
					content.Control = null;
					if (content.ParentWindowContent != null)
					{
						content.ParentWindowContent.Control.Controls.Clear();
					}
					try
					{
						DockingManager.Contents.Remove(content);
					}
					catch { }
				}

				try
				{
					if (this.dockingManager.Factory is IDisposable)
					{
						((IDisposable)this.dockingManager.Factory).Dispose();
					}
					this.dockingManager.Dispose();
				}
				catch { }
			}

			VisualStyle style = VisualStyle.IDE;
			// The factory is created first because the manager's constructor needs it; the
			// back-reference to the manager can only be set afterwards.
			MainFormDockingFactory factory = new MainFormDockingFactory(this);
			dockingManager = new DockingManager(contentContainerControl, style, factory);
			factory.DockingManager = dockingManager;
			// Docked windows are arranged inside panelDockingDummy around the tabPages control,
			// which holds the main pages.
			dockingManager.OuterControl = panelDockingDummy;
			dockingManager.InnerControl = tabPages;
			dockingManager.FeedbackStyle = DragFeedbackStyle.HollowFill;
			dockingManager.StubsShowAll = true;
			dockingManager.ContextMenu += dockingManager_ContextMenu;
			dockingManager.DockingManualChanged += DockingManager_DockingManualChanged;
			// These subscriptions go through the IDockingManager wrapper, which the DockingManager
			// getter creates on first access from the field set above.
			DockingManager.WindowActivated += dockingManager_WindowActivated;
			DockingManager.ContentHiding += dockingManager_ContentHiding;
			DockingManager.ContentHidden += dockingManager_ContentHidden;
			DockingManager.ContentAutoHideOpening += dockingManager_ContentAutoHideOpening;
			DockingManager.ContentAutoHideClosed += dockingManager_ContentAutoHideClosed;

			// Kann nicht im EMMainForm.Designer.cs gemacht werden,
			// da ansonsten die Pages nach klappen eines Contents nach dem anderen gelöscht werden!
			tabPages.TabPages.Clear();
		}

		/// <summary>
		/// The menu item's Tag carries the docking content. Component controls are activated
		/// through ActivateComponent so the document's notion of the active component follows;
		/// other contents are only brought to front, and items without a Content tag do nothing.
		/// </summary>
		private void dockingManager_ContextMenu_itm_Click(object sender, EventArgs e)
		{
			ToolStripItem itm = (ToolStripItem)sender;
			if (itm.Tag is Content content)
			{
				if (content.Control is ILTComponent)
				{
					ActivateComponent((ILTComponent)content.Control);
				}
				else
				{
					content.BringToFront();
				}
			}
		}

		/// <summary>
		/// Applies the multiline-tab setting to the tab control of every content hosted in a tabbed
		/// window; before a docking manager exists there is nothing to update.
		/// </summary>
		void Current_MultilineTabsChanged(object sender, EventArgs e)
		{
			if (DockingManager == null)
				return;

			foreach (Content c in DockingManager.Contents)
			{
				if (c.ParentWindowContent is WindowContentTabbed)
				{
					MainForm.MainFormDockingFactory.SetTabControlMultiline(((WindowContentTabbed)c.ParentWindowContent).TabControl, GlobalSettings.Current.MultilineTabs);
				}
			}
		}

		/// <summary>
		/// A relayout is done only when the input mode actually changed.
		/// </summary>
		void UIInputModeChanged(object sender, UIInputModeChangedEventArgs e)
		{
			if (e.OldMode == e.NewMode)
				return;

			PerformLayout();
		}

		/// <summary>
		/// Reapplies the current colour scheme. It copies the focused and inactive title bar
		/// colours and decides XamlImage auto-inversion from the toolbar background brightness. It
		/// then themes the form, the toolbar context menu and each docking control UI of the open
		/// document, and patches the Crownwood styles. The style name is recorded in telemetry when
		/// a client exists.
		/// </summary>
		private void MainForm_VisualStyleChanged(object sender, System.EventArgs e)
		{
			TitleBarBackColor = GlobalColorScheme.Current.TitleBar.Focused.Background;
			TitleBarForeColor = GlobalColorScheme.Current.TitleBar.Focused.Foreground;

			InactiveTitleBarBackColor = GlobalColorScheme.Current.TitleBar.Default.Background;
			InactiveTitleBarForeColor = GlobalColorScheme.Current.TitleBar.Default.Foreground;

			XamlImage.DefaultAutoInvert = GlobalColorScheme.Current.ToolBar.Default.Background.FromGDI().ShouldInvert();
			XamlImage.ColorInversion = SmartColorConversion;

			var cmdArgs = ApplyColorSchemeArgs.ThemedControlDefault(this);

			AmbientColorTheming.ApplyColorScheme(this, cmdArgs);

			AmbientColorTheming.ApplyColorScheme(contextMenuStripToolbar, cmdArgs);

			if (this.Document != null)
			{
				foreach (DockingControlUI dockUI in Document.ControlUIManager.Items.FindByTypeLocal<DockingControlUI>())
					dockUI.ApplyControlUIColorScheme(cmdArgs);
			}

			// Quick search
			toolStripTextBoxQuickSearch.ForeColor = GlobalColorScheme.Current.ToolBar.Focused.Foreground;
			toolStripTextBoxQuickSearch.BackColor = GlobalColorScheme.Current.ToolBar.Default.Background.Extremize(10f);

			ThemingHelper.PatchCrownwoodDockingManager(dockingManager);
			ThemingHelper.PatchCrownwoodOfficeColorTable(dockingManager.Style);

			// e is null only for the constructor call, where no repaint is needed.
			if (e != null)
				Invalidate(true);

			if (AiTelemetryHandler.Current != null && AiTelemetryHandler.Current.Client != null)
				AiTelemetryHandler.Current.Client.Context.GlobalProperties["VisualStyle"] = GlobalSettings.Current.VisualStyle.ToString();
		}

		/// <summary>
		/// Saturation f in 0..1 blends both targets linearly. For f = 0 desaturateTo is 80/255
		/// (about 0.314) and lightness 250/255 (about 0.980); for f = 1 they are 100/255 (about
		/// 0.392) and 150/255 (about 0.588). For f = 0.5 the values are about 0.353 and 0.784,
		/// which are passed to InvertLightnessPreserve.
		/// </summary>
		static BriveVik.Drawing.Color SmartColorConversion(BriveVik.Drawing.Color c)
		{
			// We can desaturate linearly but we have to lightness invert additonaly.
			// This provents saturated colors to easily become inverted by the hue invert.

			float f = c.GetSaturation();
			float desaturateTo = 80f / 255f * (1 - f) + 100f / 255f * f;
			float lightnessAfterConversion = 250f / 255f * (1 - f) + 150f / 255f * f;

			return c.InvertLightnessPreserve(desaturateTo, lightnessAfterConversion);
		}

		/// <summary>
		/// Lock calls nest: only the increment from 0 to 1 locks the application, and further calls
		/// just raise the count. The constructor takes one lock, which Closed or Dispose releases.
		/// </summary>
		public void Lock()
		{
			int cnt = Interlocked.Increment(ref _LockRef);
			if (cnt == 1)
				EMApplication.Current.Lock();
		}

		public void Unlock()
		{
			// Only the call that brings the count back to 0 unlocks the application. A surplus
			// Unlock is undone below, so the counter does not stay below zero and the next Lock
			// still reaches 1 and locks.
			int cnt = Interlocked.Decrement(ref _LockRef);
			if (cnt == 0)
				EMApplication.Current.UnLock();
			if (cnt < 0)
				Interlocked.Increment(ref _LockRef);
		}

		/// <summary>
		/// Marks the printer settings as changed, releases the form's lock and clears the
		/// ActivePageChanged and WelcomeScreenClosed subscribers before any managed teardown.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			PrinterSettingsChanged = true;
			Unlock();

			ActivePageChanged = null;
			WelcomeScreenClosed = null;

			if (disposing)
			{
				// ToolstripFactory löscht bei Dispose die ToolStripeLayoutServices, was für offene
				// MenuStrip-Menüs beim Docking-Manager unser WinForm zum crashen bringt.
				// Deshalb nur aufrufen, wenn wir und nicht der Docking-Manager schließt.
				if (m_MenuSupport != null)
				{
					// Handlers on the static GlobalSettings and UIInputSettings events are removed
					// here, since those static events would otherwise keep referencing this form.
					GlobalSettings.VisualStyleChanged -= MainForm_VisualStyleChanged;
					GlobalSettings.MultilineTabsChanged -= Current_MultilineTabsChanged;
					UIInputSettings.Instance.UIInputModeChanged -= UIInputModeChanged;
					m_MenuSupport.Dispose();
				}
				m_MenuSupport = null;

				(this.m_docMgrWrapper as IDisposable)?.Dispose();

				// Handlers and the outer and inner controls are detached before the manager is
				// disposed, so no callbacks reach the form afterwards.
				if (dockingManager != null)
				{
					DockingManager.WindowActivated -= dockingManager_WindowActivated;
					DockingManager.ContentHiding -= dockingManager_ContentHiding;
					DockingManager.ContentHidden -= dockingManager_ContentHidden;
					DockingManager.ContentAutoHideOpening -= dockingManager_ContentAutoHideOpening;
					DockingManager.ContentAutoHideClosed -= dockingManager_ContentAutoHideClosed;
					dockingManager.ContextMenu -= dockingManager_ContextMenu;
					dockingManager.OuterControl = null;
					dockingManager.InnerControl = null;
					dockingManager.Dispose();
				}
				dockingManager = null;

				if (m_StatusBarHelper != null)
				{
					m_StatusBarHelper.Dispose();
					m_StatusBarHelper = null;
				}

				if (m_mmpd != null)
				{
					m_mmpd.Dispose();
					m_mmpd = null;
				}

			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Strip support members: nothing is embedded, and toolStripSymbolleiste is both the main
		/// toolbar and the only entry of ToolStrips, which is a new array on each call.
		/// </summary>
		public bool EmbedMenuStrip => false;

		public MenuStrip MenuStrip => menuStrip;

		public ToolStrip MainToolStrip => toolStripSymbolleiste;

		public bool EmbedToolStrips => false;

		public ToolStrip[] ToolStrips
		{
			get { return new ToolStrip[] { toolStripSymbolleiste }; }
		}

		public bool EmbedStatusStrip => false;

		public StatusStrip StatusStrip => statusStrip;

		public MenuSupport.MenuSupport MenuSupport => m_MenuSupport;

		public StatusBarHelper StatusBar => m_StatusBarHelper;

		/// <summary>
		/// Wraps the Crownwood manager on first access and caches the wrapper; while dockingManager
		/// is null the getter returns null.
		/// </summary>
		public IDockingManager DockingManager
		{
			get
			{
				if (m_docMgrWrapper == null && dockingManager != null)
				{
					m_docMgrWrapper = new CrownwoodDockingManager(dockingManager);
				}
				return m_docMgrWrapper;
			}
		}

		/// <summary>
		/// Returns null without tabPages, and builds a new wrapper whenever the cached one wraps a
		/// different control than the current tabPages.
		/// </summary>
		public Easymap.Controls.Controls.ITabControl TabControl
		{
			get
			{
				if (tabPages == null)
					return null;

				if (m_crownwoodTabControlWrapper == null || m_crownwoodTabControlWrapper.CrownwoodTabControl != tabPages)
				{
					m_crownwoodTabControlWrapper = new CrownwoodTabControlWrapper(tabPages);
				}
				return m_crownwoodTabControlWrapper;
			}
		}


		/// <summary>
		/// Exposes the closing flag, which makes the content hide handlers skip their work while
		/// the form closes.
		/// </summary>
		public bool IgnoreContentClose
		{
			get { return closing; }
			set { closing = value; }
		}

		public bool InsertableMode { get; set; }

		/// <summary>
		/// Logs every close reason, at warning level when the user did not initiate it.
		/// </summary>
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (e.CloseReason != CloseReason.UserClosing)
			{
				Trace.TraceWarning($"FormClosing CloseReason: {e.CloseReason}");
			}
			else
			{
				Trace.TraceInformation($"FormClosing CloseReason: {e.CloseReason}");
			}

			// Wird von Tekla im Hintergrund verwendet. Hier nur verstecken
			if (InsertableMode && e.CloseReason == CloseReason.UserClosing)
			{
				// In insertable mode a user close only hides the form. Closing is cancelled only
				// while a document is open; without one the form closes after hiding.
				if (Document != null)
					e.Cancel = true;
				Hide();
				return;
			}

			// For shutdowns not started by the user, the document is saved through
			// SaveAndRegisterRestart and restart is prepared; the handler returns without closing
			// the document or setting closing.
			if (e.CloseReason != CloseReason.UserClosing)
			{
				EMApplication.Current.SaveAndRegisterRestart();
				EMApplication.Current.PrepareRestartManagerRestart();
				return;
			}

			// closing is set before Document.Close so that contents hidden during the close are
			// not treated as user deletions. It is reset when the close is refused, so hide
			// handling works again.
			closing = true;

			StatusBar.SetText(Resources.KartenmappeSchliessen);

			if (Document != null)
			{
				// Dokument kommt von uns: können alle Fragen in EMApplication.Current.CloseDocument
				// direkt beantwortet werden!
				if (Document.Close())
				{
					Document = null;
					e.Cancel = false;
				}
				else
				{
					e.Cancel = true;
					closing = false;
				}
			}
		}

		/// <summary>
		/// An insertable user close only resets the mode and keeps the form. Otherwise the globals
		/// are cleared only when they still point to this form, so a newer form that became current
		/// stays registered.
		/// </summary>
		private void MainForm_Closed(object sender, FormClosedEventArgs e)
		{
			// Wird von Tekla im Hintergrund verwendet. Das WinForm hier nur ausblenden
			if (InsertableMode && e.CloseReason == CloseReason.UserClosing)
			{
				InsertableMode = false;
				return;
			}
			InsertableMode = false;

			// Dokument nil, die EMApplication macht den Rest
			if (Desktop.CurrentWindow == this)
				Desktop.CurrentWindow = null;
			if (EMApplication.CurrentForm == this)
				EMApplication.CurrentForm = null;

			DEBUGFormClosed = true;
			// Releases the lock taken in the constructor.
			Unlock();
		}

		/// <summary>
		/// Activation makes this form current again and refreshes the UI state.
		/// </summary>
		private void MainForm_Activated(object sender, System.EventArgs e)
		{
			Desktop.CurrentWindow = this;
			EMApplication.CurrentForm = this;

			UpdateUI();
		}

		private void MainForm_Deactivate(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Removes the docking configuration only for the control recorded by ContentHiding, so
		/// hides that were refused or not recorded remove nothing. The record is cleared after each
		/// hide.
		/// </summary>
		void dockingManager_ContentHidden(object sender, DockingContentEventArgs e)
		{
			if (closing)
				return;


			IDockingContent dockingContent = e.DockingContent;

			if ((dockingContent.Control is ILTComponent) && (m_DockHidingCurrentControl == dockingContent.Control))
			{
				var control = dockingContent.Control as ILTComponent;
				this.Document.DockingConfigManager.RemoveDockingControl(control);
			}

			m_DockHidingCurrentControl = null;
		}

		/// <summary>
		/// doCancel actually means "allowed to hide". For a component content CanDeleteComponent
		/// decides. When allowed and no earlier handler set Cancel, the control is remembered for
		/// ContentHidden and the action is logged. Non-component contents keep the value true, so
		/// Cancel ends up false for them.
		/// </summary>
		void dockingManager_ContentHiding(object sender, DockingContentCancelEventArgs e)
		{
			if (closing)
				return;


			IDockingContent dockingContent = e.DockingContent;
			bool doCancel = true; // erst zulassen, wenn alle Tests durchgelaufen sind (z.B. Delete Element)

			if (dockingContent.Control is ILTComponent)
			{
				var control = dockingContent.Control as ILTComponent;
				doCancel = DocumentHelper.CanDeleteComponent(Document, dockingContent.Control as ILTComponent, MainForm_Resources.DasFenster);
				if (doCancel && !e.Cancel)
				{
					m_DockHidingCurrentControl = control;
					BriveVik.Services.Telemetry.LogAction("MainForm.ContentHiding");
				}
			}

			e.Cancel = !doCancel;
		}

		/// <summary>
		/// Forwards the auto-hide opening to every docking control UI of the document; without a
		/// document it does nothing.
		/// </summary>
		void dockingManager_ContentAutoHideOpening(object sender, DockingContentEventArgs e)
		{
			if (Document == null) return;
			foreach (DockingControlUI docUI in Document.GetDockingControlUIs())
			{
				docUI.NotifyAutoHideOpening(e.DockingContent);
			}
		}

		/// <summary>
		/// Same forwarding for a closed auto-hide window.
		/// </summary>
		void dockingManager_ContentAutoHideClosed(object sender, DockingContentEventArgs e)
		{
			if (Document == null) return;
			foreach (DockingControlUI docUI in Document.GetDockingControlUIs())
			{
				docUI.NotifyAutoHideClosed(e.DockingContent);
			}
		}

		/// <summary>
		/// Any manual docking change means the layout no longer matches the standard arrangement,
		/// so the flag is cleared and the toolbar refreshed.
		/// </summary>
		void DockingManager_DockingManualChanged(object sender, EventArgs e)
		{
			if (Document != null)
			{
				Document.IsInStandardAnordnung = false;
				UpdateToolbar();
			}
		}

		/// <summary>
		/// The close button does nothing without a selected tab, when only one tab remains, or when
		/// the active page is read-only. Otherwise it asks CanDeleteComponent using the component's
		/// caption and deletes under a wait cursor.
		/// </summary>
		private void tabPages_ClosePressed(object sender, System.EventArgs e)
		{
			if (tabPages.SelectedTab == null)
				return;
			if (tabPages.TabPages.Count <= 1)
				return;
			if (ActivePage != null && ActivePage.ReadOnly)
				return;

			ILTComponent component = tabPages.SelectedTab.Control as ILTComponent;
			if (!DocumentHelper.CanDeleteComponent(Document, component, component.Caption))
				return;

			using (new PleaseWait(this))
			{
				DocumentHelper.DeleteComponent(Document, component);
			}
		}

		/// <summary>
		/// Fills the analysis menu once. The flag is set only when at least one command was added,
		/// so an empty result is retried on the next call. On success the menu is cleared and
		/// rebuilt from index 0 with the commands in m_commands.
		/// </summary>
		private void InsertAddAnalysisCommands(CommandCollection cmd)
		{
			if (m_bInsertedAddAnalysisCommands)
				return;

			AnalyseAuswahlmenue analyseItems = new AnalyseAuswahlmenue();

			analyseItems.Analyseninformation = Analyseninformation.Default;

			if (analyseItems.FillAnalyseInsertCommands(m_commands, this, components) > 0)
			{


				m_bInsertedAddAnalysisCommands = true;
				mnuAnalyse.DropDownItems.Clear();
				analyseItems.InsertMenuItems(m_commands, 0, mnuAnalyse);
			}
		}

		#region Insert Properties (ansonsten in MainForm_Resources.Designer.cs)

		/// <summary>
		/// The flag is set before any work, so later calls return at once. Categories go directly
		/// after toolStripSeparatorElements. For example, with the separator at index 4 the first
		/// category lands at 5 and the next at 6, keeping dictionary order.
		/// </summary>
		private void InsertAddElementsCommands(CommandCollection commands)
		{
			// Properites nur einmal erzeugen
			if (m_ElementlisteInitialisiert)
				return;
			m_ElementlisteInitialisiert = true;

			int insertPos = mnuInsert.DropDownItems.IndexOf(toolStripSeparatorElements) + 1;

			// Hier nur Liste mit Sonderobjekten (LayoutItems, s. cLayoutViewEDIT)
			var list = new Dictionary<string, Dictionary<string, BriveVik.WindowlessComponents.Special.Special.ElementFactory>>();
			ToolBoxControlUI.FillFactoryList(list, Document);

			IconProviderArgs providerArgs = new IconProviderArgs(
				menuStrip.ImageScalingSize.FromGDI(), ((ToolStrip)menuStrip).BackColor.FromGDI(),
				WinformsFactory.Default);

			foreach (var category in list)
			{
				var itm = new ToolStripMenuItem(category.Key);
				foreach (var objectFactory in category.Value)
				{
					// One command per element factory, bound to the form and carrying category and
					// caption. Update sets its initial state before it is added to the collection
					// and bound to a menu item.
					InsertObjectCommand cmd = new InsertObjectCommand(components);
					cmd.Form = this;
					cmd.ElementFactory = objectFactory.Value;
					cmd.ObjectCategory = category.Key;
					cmd.ObjectCaption = objectFactory.Key;
					cmd.Update(this);

					commands.Add(cmd);
					CommandBoundToolStripMenuItem cmdItm = new CommandBoundToolStripMenuItem(cmd);
					itm.DropDownItems.Add(cmdItm);
				}

				// The category caption is translated first and then passed through
				// MenueStringHelper against the existing insert menu items.
				itm.Text = Common.Configuration.Translator.Current.Value.Translate(itm.Text);
				itm.Text = BriveVik.Common.Strings.MenueStringHelper.GetMenueString(mnuInsert.DropDownItems, itm.Text);

				mnuInsert.DropDownItems.Insert(insertPos, itm);
				insertPos++;
			}

			mnuInsert.Update();
		}
		#endregion
	}
}
