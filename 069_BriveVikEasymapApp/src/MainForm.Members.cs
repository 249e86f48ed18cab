/*
 * Holds the main window's designer fields and per-window state, plus the handlers that tie the
 * current document, the page tabs, the docking manager, the menus, the toolbar and the welcome
 * screen together. Setting Document moves the event subscriptions from the old document to the new
 * one, reactivates the page UI, rebuilds the Diagnose menu and refreshes title and commands. The
 * ActivePage setter, document page changes and tab selection all keep m_ActivePage, the selected
 * tab and the document's active page in step, and they raise ActivePageChanged. Opening a menu
 * first wraps any new plugin-registered commands into window commands and then updates the state
 * of every command. BeginInitWindow and EndInitWindow nest through a counter and must be called in
 * pairs; while the outermost pair is open, layout is suspended and tab selection changes are
 * ignored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Menus;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.CommandSupport.Controls.CommandUpdater;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.Dialogs.WelcomeScreen;
using BriveVik.Common.Controls.PrintDialogs;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Graphics;
using BriveVik.Common.Help;
using BriveVik.Common.Logging;
using BriveVik.Common.Utilities.UI_Helper;
using BriveVik.Common.Utilities.UI_Helper.MRUList;
using BriveVik.Drawing;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Feed;
using BriveVik.Easymap.App.MainFormCommands.Data;
using BriveVik.Easymap.App.MainFormCommands.Edit;
using BriveVik.Easymap.App.MainFormCommands.Extras;
using BriveVik.Easymap.App.MainFormCommands.Extras.Toolbar;
using BriveVik.Easymap.App.MainFormCommands.File;
using BriveVik.Easymap.App.MainFormCommands.Help;
using BriveVik.Easymap.App.MainFormCommands.Info;
using BriveVik.Easymap.App.MainFormCommands.Insert;
using BriveVik.Easymap.App.MainFormCommands.Pro;
using BriveVik.Easymap.App.MainFormCommands.Window;
using BriveVik.Easymap.App.MainFormCommands.Window.Steuerungsfenster;
using BriveVik.Easymap.App.MenuSupport;
using BriveVik.Easymap.App.Theming.Crownwood;
using BriveVik.Easymap.Controls;
using BriveVik.Easymap.Controls.Controls;
using BriveVik.Easymap.Controls.Docking;
using BriveVik.Easymap.Controls.Suche;
using BriveVik.Easymap.Controls.Toolstrips;
using BriveVik.Drawing.Winforms;
using WinFormsApplication = System.Windows.Forms.Application;
using BriveVik.Easymap.App.Printing;

namespace BriveVik.Easymap.App
{
    /// <summary>
    /// The main window's members: the designer fields, the window state and the members the
    /// other parts and the designer use.
    /// </summary>
    internal sealed partial class MainForm
    {
        #region Designer fields
        /// <summary>
        /// Container that owns the designer components; InsertRegisteredCommands also passes it to
        /// each wrapper command it creates for a plugin command.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ContainerControl contentContainerControl;
        private EMTabControl tabPages;
        private System.Windows.Forms.Panel panelDockingDummy;
        private EMContextMenuStrip contextMenuStripToolbar;
        private CommandBoundToolStripMenuItem toolStripMenuItemToolbarAnpassen;
        private ExtrasToolbarEditCommand cmdWindowToolbarEditCommand;
        private CommandBoundToolStripMenuItem zurücksetzenToolStripMenuItem;
        private ExtrasToolbarResetCommand cmdWindowToolbarResetCommand;
        private WindowState windowStateFrm;
        private EMMenuStrip menuStrip;
        private ToolStripMenuItem mnuFile;
        private XamlToolStripMenuItem mnuFileNewDropDown;
        private CommandBoundToolStripMenuItem mnuFileNew;
        private FileNewCommand cmdFileNew;
        private CommandBoundToolStripMenuItem mnuFileNewWindow;
        private FileNewWindowCommand cmdFileNewWindow;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator19;
        private CommandBoundToolStripMenuItem mnuFileOpen;
        private FileOpenCommand cmdFileOpen;
        private CommandBoundToolStripMenuItem mnuFileSave;
        private FileSaveCommand cmdFileSave;
        private CommandBoundToolStripMenuItem mnuFileSaveAs;
        private FileSaveAsCommand cmdFileSaveAs;
        private CommandBoundToolStripMenuItem mnuFileSaveTemplate;
        private FileSaveTemplateCommand cmdFileSaveTemplate;
        private CommandBoundToolStripMenuItem mnuFileClose;
        private FileCloseCommand cmdFileClose;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        /// <summary>
        /// Export submenu of the File menu. It receives registered commands that have a category,
        /// and it is the anchor after which registered File commands are inserted.
        /// </summary>
        private ToolStripMenuItem exportToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator11;
        private CommandBoundToolStripMenuItem mnuFileDocumentProperties;
        private FileShowDocumentProperties cmdFileShowDocProperties;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator20;
        private CommandBoundToolStripMenuItem mnuAppMapViewsPageSetup;
        private FilePageSetupCommand cmdFileShowPageSetup;
        private CommandBoundToolStripMenuItem seitenansichtToolStripMenuItem;
        private FilePrintPreviewCommand cmdFilePrintPreview;
        private CommandBoundToolStripMenuItem mnuPrintMapviews;
        private FilePrintCommand cmdFilePrint;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private ToolStripMenuItem mnuRecentFiles;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private CommandBoundToolStripMenuItem mnuFileExit;
        private FileExitCommand cmdFileExit;
        private ToolStripMenuItem mnuEdit;
        private XamlToolStripMenuItem mnuEditUndo;
        private XamlToolStripMenuItem mnuEditRedo;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem mnuView;
        private ToolStripMenuItem mnuInsert;
        private CommandBoundToolStripMenuItem mnuInsertPage;
        private InsertPageCommand cmdInsertPage;
        private CommandBoundToolStripMenuItem mnuInsertNewMap;
        private InsertMapCommand cmdInsertMap;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorElements;
        private ToolStripMenuItem mnuData;
        private CommandBoundToolStripMenuItem mnuDataImport;
        private DataImportCommand cmdDataImport;
        private CommandBoundToolStripMenuItem mnuDataLinkTable;
        private DataLinkCommand cmdDataLink;
        private CommandBoundToolStripMenuItem mnuDataNewView;
        private DataCreateViewCommand cmdDataCreateView;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparatorData;
        private CommandBoundToolStripMenuItem mnuDataCatalog;
        private DataCatalogCommand cmdDataCatalogCommand;
        private CommandBoundToolStripMenuItem mnuDataManage;
        private DataManageTablesCommand cmdDataManageTables;
        private CommandBoundToolStripMenuItem mnuDataRefresh;
        private DataRefreshCommand cmdDataRefresh;
        private ToolStripMenuItem mnuAnalyse;
        private ToolStripMenuItem diesesMenüWirdZurLaufzeitGefülltToolStripMenuItem;
        private ToolStripMenuItem extrasToolStripMenuItem;
        private CommandBoundToolStripMenuItem mnuExtrasInstallMaps;
        private ExtrasInstallMaps cmdExtrasInstallMaps;
        private CommandBoundToolStripMenuItem mnuChangeMapSource;
        private ExtrasChangeMapSourceCommand cmdExtrasKartengrundlagenWechseln;
        private ToolStripMenuItem mnuDocAufZoomautomatikUmstellen;
        private CommandBoundToolStripMenuItem mnuKoppeln;
        private ExtrasShowKopplungenCommand cmdExtrasKopplungen;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private CommandBoundToolStripMenuItem mnuProShowCredits;
        private ShowProCredits cmdShowProCredits;
        private CommandBoundToolStripMenuItem mnuProBuyCredits;
        private ProBuyCredits cmdProBuyCredits;
        private CommandBoundToolStripMenuItem mnuProProductInfo;
        private ProProductInfo cmdProProductInfo;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator12;
        private CommandBoundToolStripMenuItem mnuExtrasAddIns;
        private ExtrasShowAddInsDialogs cmdExtrasShowAddInsDialogs;
        private CommandBoundToolStripMenuItem mnuExtraSettings;
        private ExtrasEditGlobalSettingsCommand cmdExtrasEditGlobalSettingsCommand;
        /// <summary>
        /// Separator shown above the debug entries of the Extras menu.
        /// </summary>
        private System.Windows.Forms.ToolStripSeparator mnuExtrasDebugSeparator;
        private ToolStripMenuItem mnuReports;
        /// <summary>
        /// Diagnose submenu; the Document setter clears it and refills it from the current document
        /// each time the document changes.
        /// </summary>
        private XamlToolStripMenuItem mnuExtrasDiagnose;
        private ToolStripMenuItem mnuWindow;
        private CommandBoundToolStripMenuItem mnuWindowArrangeNormal;
        private ArrangeNormalCommand cmdArrangeNormal;
        private CommandBoundToolStripMenuItem mnuWindowArrangeNormal2;
        private ArrangeNormalCommand2 cmdArrangeNormal2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator15;
        private CommandBoundToolStripMenuItem mnuWindowArrangeAutoHideLeft;
        private ArrangeAutoHideLeftCommand cmdArrangeAutoHideLeft;
        private CommandBoundToolStripMenuItem mnuWindowArrangeAutoHideRight;
        private ArrangeAutoHideRightCommand cmdArrangeAutoHideRight;
        private CommandBoundToolStripMenuItem mnuWindowArrangeAutoHideAll;
        private ArrangeAutoHideAllCommand cmdArrangeAutoHideAll;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator23;
        private ToolStripMenuItem mnuWindowFensteranordnungen;
        /// <summary>
        /// Divider in the window-arrangement menu: saved arrangements are inserted above it, and
        /// the fixed save/manage entries stay below it.
        /// </summary>
        private System.Windows.Forms.ToolStripSeparator mnuWindowFensteranordungenSep;
        private ToolStripMenuItem mnuWindowFensteranordnungenSpeichern;
        private ToolStripMenuItem mnuWindowFensteranordnungenVerwalten;
        private ToolStripMenuItem mnuSymbolleisteSubmenu;
        private CommandBoundToolStripMenuItem mnuWindowEditToolbar;
        private CommandBoundToolStripMenuItem mnuWindowResetToolbar;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator21;
        private CommandBoundToolStripMenuItem mnuWindowShowKartengrundlagen;
        private ShowKartengrundlagenCommand cmdShowKartengrundlagen;
        private CommandBoundToolStripMenuItem mnuWindowShowInhalt;
        private ShowInhaltCommand cmdShowInhalt;
        private CommandBoundToolStripMenuItem mnuWindowShowAnalysen;
        private ShowAnalysefensterCommand cmdShowAnalysefenster;
        private CommandBoundToolStripMenuItem mnuWindowShowObjekte;
        private ShowObjektfensterCommand cmdShowObjektfenster;
        private CommandBoundToolStripMenuItem mnuWindowTables;
        private ShowTabellenCommand cmdShowTabellen;
        private CommandBoundToolStripMenuItem mnuWindowEigenschaften;
        private ShowEigenschaftenfensterCommand cmdShowEigenschaften;
        private CommandBoundToolStripMenuItem toolWindowMaßstabsbereiche;
        private ShowMassstabsbereicheCommand cmdShowMassstabsbereiche;
        private System.Windows.Forms.ToolStripSeparator toolWindowDebug1;
        private ToolStripMenuItem toolWindowDebug2;
        private ToolStripMenuItem toolWindowDebug3;
        private ToolStripMenuItem mnuHelp;
        private ToolStripMenuItem mnuHelpShowWelcomeScreen;
        private XamlToolStripMenuItem mnuShowHelp;
        private XamlToolStripMenuItem aPIReferenceToolStripMenuItem;
        private XamlToolStripMenuItem mnuHelpKontakt;
        private CommandBoundToolStripMenuItem mnuHelpSchulungen;
        private InfoOpenWebsiteCommand cmdOpenWebsiteSchulung;
        private CommandBoundToolStripMenuItem mnuHelpLink2;
        private InfoOpenWebsiteCommand cmdOpenEasymapSoftware;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private XamlToolStripMenuItem mnuHelpQuickstart;
        private XamlToolStripMenuItem mnuHelpVideoTutorials;
        private XamlToolStripMenuItem mnuHelpWhatsNew;
        private XamlToolStripMenuItem mnuHelpBeispiele;
        private ToolStripMenuItem mnuHelpBeispieleNo;
        private System.Windows.Forms.ToolStripSeparator mnuHelpSamplesSeperator;
        private XamlToolStripMenuItem mnuHelpSamplesXplorer;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator18;
        private CommandBoundToolStripMenuItem mnuHelpFindUpdates;
        private InfoUpdatesPruefenCommand cmdUpdatesPruefen;
        private CommandBoundToolStripMenuItem mnuHelpInfo;
        private HelpShowAppInfosCommand cmdShowAppInfos;
        private EMStatusStrip statusStrip;
        private ToolStripProgressBar toolProgress;
        private ToolStripStatusLabel toolStatusText;
        private ToolStripProgressBar toolProgressBackground;
        private ToolStripStatusLabel toolStatusTextBackground;
        private ToolStripStatusLabel toolStripStatusSpacer;
        private ToolStripStatusLabel toolStatusMouseInfo;
        private CommandBoundToolstripButton statusBarButtonArrangeNormal;
        private CommandBoundToolstripButton statusBarButtonArrangeNormal2;
        private CommandBoundToolstripButton statusBarButtonArrangeAutoHideAll;
        private CommandBoundToolstripButton statusBarButtonArrangeAutoHideLeft;
        private CommandBoundToolstripButton statusBarButtonArrangeAutoHideRight;
        private HoverDropdownMenu hoverDropDown;
        private TextboxSearchDropDownConnector textboxQuickSearchConnector1;
        private ToolStripPlaceholderTextBox toolStripTextBoxQuickSearch;
        private MenuCommandAutoUpdater menuCommandAutoUpdater1;
        private ToolbarTriggeredUpdater toolbarTriggeredUpdater2;
        private MainFormToolbar toolStripSymbolleiste;
        /// <summary>
        /// The undo and redo split buttons share toolUndo_DropDownOpening, which tells them apart
        /// by comparing the sender with toolEditRedo.
        /// </summary>
        private XamlToolStripSplitButton toolEditUndo;
        private XamlToolStripSplitButton toolEditRedo;
        /// <summary>
        /// Selection-target box that ActivatePageUI hands to the active page as its marking-layer
        /// combo box and takes back from the page that was active before.
        /// </summary>
        private TypeDescriptionToolStripComboBox toolStripComboBoxSelectionTarget;
        private ShowFeedToolStripItem toolFeed;
        private EditCopyCommand cmdEditCopy;
        private EditPasteCommand cmdEditPaste;
        private EditPasteContentsCommand cmdEditPasteContents;
        private ToolbarTriggeredUpdater toolbarTriggeredUpdater1;
        /// <summary>
        /// Command that opens the samples folder.
        /// </summary>
        private InfoOpenFolderCommand cmdOpenSamplesDirectory;
        #endregion

        #region State
        private static System.Drawing.Icon _GEIcon;
        private static bool m_bUseThumbnailsForChildDialogs;

        /// <summary>
        /// Docking manager of this window; CloseDoc has a new one created before the replacement
        /// empty document is bound.
        /// </summary>
        private DockingManager dockingManager;
        private IDockingManager m_docMgrWrapper;
        private CrownwoodTabControlWrapper m_crownwoodTabControlWrapper;
        private MenuSupport.MenuSupport m_MenuSupport;
        private StatusBarHelper m_StatusBarHelper;
        /// <summary>
        /// Backing field of Document; change it only through the property so the event
        /// subscriptions stay balanced.
        /// </summary>
        private EMDocument m_Document;
        /// <summary>
        /// Backing field of ActivePage; OnTabPagesSelectionChanged also writes it directly so that
        /// the tab control is not reselected.
        /// </summary>
        private MapView m_ActivePage;
        private ILTComponent m_DockHidingCurrentControl;
        private WelcomeScreenControl m_WelcomeScreen;
        /// <summary>
        /// Every command of this window. DoUpdateCommands refreshes them when a menu opens, and the
        /// toolbar dialog uses Contains to tell window commands from a plugin's own commands.
        /// </summary>
        private readonly CommandCollection m_commands = new CommandCollection();
        /// <summary>
        /// True only while CloseDoc waits for the document to close; the finally block resets it
        /// even if Close throws.
        /// </summary>
        private bool closing;
        private bool m_bInsertedAddAnalysisCommands;
        private bool m_ElementlisteInitialisiert;
        /// <summary>
        /// Plugin commands that have already been wrapped. HashSet.Add returning false makes
        /// InsertRegisteredCommands skip them, so it can run again on every menu opening without
        /// creating duplicates.
        /// </summary>
        private readonly HashSet<EMRegisteredCommand> m_InsertedRegisteredCommands = new HashSet<EMRegisteredCommand>();
        private int m_nInShowInitialUI;
        /// <summary>
        /// Nesting depth of BeginInitWindow calls. Only the transition from 0 to 1 suspends layout,
        /// and only the transition back to 0 resumes it.
        /// </summary>
        private int m_nInitWindow;
        /// <summary>
        /// Nesting count for IHelpHandler suspend/resume calls; ResumeHandleHelpRequests never lets
        /// it drop below zero.
        /// </summary>
        private int m_nHelpRequestsSuspended;
        private int _LockRef;
        /// <summary>
        /// True between the outermost BeginInitWindow and EndInitWindow; while it is set,
        /// OnTabPagesSelectionChanged returns at once.
        /// </summary>
        private bool m_LockedDockingLayout;

        /// <summary>
        /// Set when the window has been closed (debug aid for dangling references).
        /// </summary>
        internal bool DEBUGFormClosed;

        /// <summary>
        /// Set when the page setup may have changed and the print document must be set up again.
        /// </summary>
        internal bool PrinterSettingsChanged;
        #endregion

        #region Events
        /// <summary>
        /// Raised by the ActivePage setter, by Document_ActivePageChanged and by a tab selection
        /// that switches to another map view.
        /// </summary>
        public event EventHandler ActivePageChanged;

        /// <summary>
        /// Raised when the welcome screen of this window has been closed.
        /// </summary>
        public event EventHandler WelcomeScreenClosed;
        #endregion

        #region Properties
        /// <summary>
        /// The window was created for the start document (default template).
        /// </summary>
        internal bool IsLoadingDefaultDoc { get; private set; }

        /// <summary>
        /// Assigning the same document again returns early, so handlers are never attached twice.
        /// Null is allowed and leaves the window without a document, as CloseDoc does before it
        /// creates a new one.
        /// </summary>
        public EMDocument Document
        {
            get => m_Document;
            set
            {
                if (m_Document == value)
                    return;
                // The old document is unhooked before the swap so that its page and modified
                // events no longer reach this window.
                if (m_Document != null)
                {
                    m_Document.ActivePageChanged -= Document_ActivePageChanged;
                    m_Document.ModifiedChanged -= Document_ModifiedChanged;
                }
                m_Document = value;
                if (m_Document != null)
                {
                    m_Document.ActivePageChanged += Document_ActivePageChanged;
                    m_Document.ModifiedChanged += Document_ModifiedChanged;
                }
                // The page was selected while the document was being made, before the window knew it.
                ActivatePageUI(null, m_ActivePage);
                // The menu is cleared even when the new value is null, so none of the old
                // document's diagnostic entries stay behind.
                mnuExtrasDiagnose.DropDownItems.Clear();
                if (m_Document != null)
                    BriveVik.Easymap.App.Diagnostics.InitDiagnostics.InsertMenuItems(m_Document, mnuExtrasDiagnose);
                SetDocTitle();
                UpdateUI();
            }
        }

        /// <summary>
        /// The setter activates the new page's control UI, selects its tab, raises
        /// ActivePageChanged and refreshes commands; assigning the current page again does nothing.
        /// </summary>
        public MapView ActivePage
        {
            get => m_ActivePage;
            set
            {
                if (m_ActivePage == value)
                    return;
                // This call runs before the field is assigned because it needs the outgoing page
                // to deactivate its UI and release the selection-target box.
                ActivatePageUI(m_ActivePage, value);
                m_ActivePage = value;
                if (value != null && tabPages != null)
                {
                    // Looks for the tab whose control is this view; if no tab holds it, the
                    // selection stays as it is. If the tab control raises its selection event
                    // here, OnTabPagesSelectionChanged finds m_ActivePage already equal and does
                    // not raise ActivePageChanged a second time.
                    foreach (Crownwood.DotNetMagic.Controls.TabPage page in tabPages.TabPages)
                    {
                        if (page.Control == value)
                        {
                            tabPages.SelectedTab = page;
                            break;
                        }
                    }
                }
                ActivePageChanged?.Invoke(this, EventArgs.Empty);
                UpdateUI();
            }
        }

        public CommandCollection Commands => m_commands;

        /// <summary>
        /// Stored in the global settings rather than on this window, so a value set in one window
        /// is seen by all of them.
        /// </summary>
        public string InitialOpenFileDirectory
        {
            get => GlobalSettings.Current.InitialOpenFileDirectory;
            set => GlobalSettings.Current.InitialOpenFileDirectory = value;
        }
        #endregion

        #region Document and window
        /// <summary>
        /// A page becoming the active one activates its control UI (its menus are merged into the main window's);
        /// the page that was active before is deactivated.
        /// </summary>
        private void ActivatePageUI(MapView oldPage, MapView newPage)
        {
            // Without a document there is no control UI manager, so nothing is activated and the
            // selection box is not moved.
            if (Document == null)
                return;
            // Control UIs are looked up by the page's Name. A UI is deactivated only if it is
            // active, and activated only if it is inactive and not deleted, so repeated calls do
            // no harm.
            if (oldPage != null && Document.ControlUIManager.FindByBoundControl(oldPage.Name) is BriveVik.Easymap.App.ControlUI.BaseControlUI oldUI && oldUI.Activated)
                oldUI.Deactivate();
            if (newPage != null && Document.ControlUIManager.FindByBoundControl(newPage.Name) is BriveVik.Easymap.App.ControlUI.BaseControlUI newUI && !newUI.Activated && !newUI.Deleted)
                newUI.Activate();
            // The toolbar's "Auswahl" box lists the active page's layers and sets its marking layer.
            if (oldPage != null && oldPage.ComboBoxMarkierungsebene == toolStripComboBoxSelectionTarget)
                oldPage.ComboBoxMarkierungsebene = null;
            if (newPage != null)
                newPage.ComboBoxMarkierungsebene = toolStripComboBoxSelectionTarget;
        }

        /// <summary>
        /// Passes null as the old page, so only the activation side runs; the page that stored
        /// m_ActivePage is activated now that the document can resolve its UI.
        /// </summary>
        private void Document_ActivePageChanged(object sender, EventArgs e)
        {
            // A new page is selected while its control UI is being bound, before the document holds the UI.
            ActivatePageUI(null, m_ActivePage);
            ActivePageChanged?.Invoke(this, EventArgs.Empty);
            UpdateUI();
        }

        /// <summary>
        /// The title shows the "*" of a modified document; a save clears it and names the saved file.
        /// </summary>
        private void Document_ModifiedChanged(object sender, EventArgs e)
        {
            SetDocTitle();
        }

        /// <summary>
        /// Called before a document is read into this window: layout and docking stay still until
        /// <see cref="EndInitWindow"/>.
        /// </summary>
        internal void BeginInitWindow()
        {
            // Post-increment test: only the outermost call, which moves the count from 0 to 1,
            // suspends the content layout and locks docking.
            if (m_nInitWindow++ == 0)
            {
                contentContainerControl.SuspendLayout();
                m_LockedDockingLayout = true;
            }
        }

        internal void EndInitWindow()
        {
            // An EndInitWindow with no matching Begin returns here, so the counter never goes
            // negative.
            if (m_nInitWindow == 0)
                return;
            // Only the last End, which brings the count back to 0, unlocks docking and resumes
            // layout with an immediate relayout. It then refreshes the title and commands that
            // were left untouched during loading.
            if (--m_nInitWindow == 0)
            {
                m_LockedDockingLayout = false;
                contentContainerControl.ResumeLayout(true);
                SetDocTitle();
                UpdateUI();
            }
        }

        /// <summary>
        /// Activates a component: a map view becomes the active page, a docked control is brought
        /// to the front.
        /// </summary>
        public void ActivateComponent(ILTComponent component)
        {
            // Map views go through the ActivePage setter. Other controls are brought to the front
            // if one of the docking contents hosts them; a component that is neither is ignored.
            if (component == null)
                return;
            if (component is MapView mapView)
            {
                ActivePage = mapView;
                return;
            }
            if (component is Control control && DockingManager != null)
            {
                foreach (IDockingContent content in DockingManager.Contents)
                {
                    if (content.Control == control)
                    {
                        content.BringToFront();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns false when there is no type, no document or no matching object; otherwise the
        /// first object the document finds is activated and true is returned.
        /// </summary>
        public bool ActivateComponentByType(Type t)
        {
            if (t == null || Document == null)
                return false;
            List<ILTComponent> list = Document.FindTypedObject(t, false);
            if (list == null || list.Count == 0)
                return false;
            ActivateComponent(list[0]);
            return true;
        }

        /// <summary>
        /// Opens a new, empty document in a new window.
        /// </summary>
        internal void OpenNewDoc()
        {
            // The PleaseWait object is active only while the document is being created; the using
            // block ends it even if creation throws.
            using (new PleaseWait(this))
            {
                EMApplication.Current.CreateEmptyDoc(true, true);
            }
        }

        /// <summary>
        /// Closes the window without asking about unsaved changes.
        /// </summary>
        internal void CloseDocForced()
        {
            // With a document, closing goes through the application with false as its second
            // argument; a window without a document simply closes itself.
            EMDocument doc = Document;
            if (doc != null)
                EMApplication.Current.CloseDocument(doc, false);
            else
                Close();
        }

        /// <summary>
        /// Shows the print preview of the active page.
        /// </summary>
        internal Task ShowPrintPreviewAsync()
        {
            // With no active page there is nothing to preview, and a completed task is returned
            // without showing the dialog.
            if (ActivePage == null)
                return Task.CompletedTask;
            bool print;
            using (ExtendedPrintPreviewDialog dlg = new ExtendedPrintPreviewDialog())
            {
                m_mmpd.Document = Document;
                // Mono's preview leaves its preview controller on the shared print document (.NET puts the old one
                // back), and Drucken would then print into a preview.
                System.Drawing.Printing.PrintController controller = m_mmpd.PrintController;
                dlg.Document = m_mmpd;
                dlg.ShowDialog(this);
                m_mmpd.PrintController = controller;
                // The choice is read before the dialog is disposed; printing starts only after the
                // preview has closed.
                print = dlg.ShouldContinueWithPrint;
            }
            // The preview's print button goes on to print as Datei > Drucken does.
            return print ? cmdFilePrint.ExecuteAsync() : Task.CompletedTask;
        }

        /// <summary>
        /// Adds a saved file to the list of recently used documents.
        /// </summary>
        internal static void AddFilenameToMruList(EMDocument doc, string filename)
        {
            // A null or empty name is ignored. A real name is added both to the program's
            // recent-files list and to the system's recent-documents list.
            if (string.IsNullOrEmpty(filename))
                return;
            MRUList l = GetMRUList();
            l.AddFile(filename);
            Win7Helper.AddToRecent(filename);
        }

        private void MRUitm_Click(object sender, EventArgs e)
        {
            // The file name comes from the clicked item's Tag; an item without a string Tag does
            // nothing.
            string filename = (sender as ToolStripItem)?.Tag as string;
            if (string.IsNullOrEmpty(filename))
                return;
            EMDocument doc = EMApplication.Current.CreateDoc(new CreateEMDocumentArgs(EMDocument.CreateFileMoniker(filename, filename), true), false);
            // The file opens as a document of its own. If this window holds only the untouched
            // start document, that document is closed so the window is not left with an empty
            // document. A modified or non-default document stays open.
            if (doc != null && Document != null && !Document.Modified && Document.IsDefaultDoc)
                CloseDocForced();
        }

        private IImage GetDocIcon(Size size, Color backColor)
        {
            // Renders the application icon at the requested size against the given background
            // colour.
            return Properties.Resources.AppIco.ToBitmap(new IconProviderArgs(size, backColor, WinformsFactory.Default));
        }
        #endregion

        #region Toolbar and menus
        /// <summary>
        /// Hides the items the designer placed on the toolbar that the customizable toolbar
        /// provides itself.
        /// </summary>
        private void HidePreexistingToolbarItems()
        {
            // Separators are skipped; every other item gets its Visible value from its Available
            // state.
            foreach (ToolStripItem item in toolStripSymbolleiste.Items)
            {
                if (item is ToolStripSeparator)
                    continue;
                item.Visible = item.Available;
            }
        }

        /// <summary>
        /// Adds a disabled dummy entry, so the menu item shows its drop-down arrow before it is
        /// filled on opening.
        /// </summary>
        private static void InsertDummyChildItem(ToolStripMenuItem item)
        {
            // The dummy is added only to an empty menu. It carries DummyChildItemName so that
            // InsertRegisteredCommands can remove it by key before the first real entry goes in.
            if (item.DropDownItems.Count == 0)
                item.DropDownItems.Add(new ToolStripMenuItem("...") { Name = DummyChildItemName, Enabled = false });
        }

        private const string DummyChildItemName = "DummyChildItem";

        /// <summary>
        /// Wraps each command the plugins registered (also those of plugins loaded later) once into
        /// a main-window command, so the toolbar dialog offers it, and lists it in the menu of its
        /// place (<see cref="EMRegisteredCommandType"/>).
        /// </summary>
        private void InsertRegisteredCommands()
        {
            EMApplication app = EMApplication.Current;
            // Without a running application there are no plugins to read, so nothing is inserted.
            if (app == null)
                return;
            foreach (EMRegisteredCommand regCmd in app.Plugins.RegisteredCommands)
            {
                // Set membership makes this idempotent: a command that was wrapped on an earlier
                // call is skipped, while commands of plugins loaded since then are picked up.
                if (!m_InsertedRegisteredCommands.Add(regCmd))
                    continue;
                var cmd = new MainFormCommands.RegisteredCommand(components, regCmd) { Form = this };
                // The wrapper's state is updated before it joins m_commands, so a menu opened
                // right now shows it correctly.
                cmd.Update(this);
                m_commands.Add(cmd);
                ToolStripMenuItem menu = GetRegisteredCommandMenu(regCmd.Type);
                // A command of a kind without a menu of its own stands at the place its category names: the places
                // ("10" to "40", add-ins "90") are the groups of the export menu, as the export commands' own.
                if (menu == null && !string.IsNullOrEmpty(regCmd.Category))
                    menu = exportToolStripMenuItem;
                if (menu == null)
                    continue;
                // RemoveByKey matches the item Name, so the placeholder from InsertDummyChildItem
                // is gone before the first real entry appears; if there is none, nothing is
                // removed.
                menu.DropDownItems.RemoveByKey(DummyChildItemName);
                var item = new CommandBoundToolStripMenuItem(cmd);
                // File commands stand with the export entries of the File menu.
                if (menu == mnuFile)
                    menu.DropDownItems.Insert(menu.DropDownItems.IndexOf(exportToolStripMenuItem) + 1, item);
                // In the export menu the commands stand by category, then ordinal.
                else if (menu == exportToolStripMenuItem)
                    menu.DropDownItems.Insert(menu.DropDownItems.Cast<ToolStripItem>().TakeWhile(i => !(i is CommandBoundToolStripMenuItem b
                        && b.Command is MainFormCommands.RegisteredCommand r && ComparePlace(r.InnerCommand, regCmd) > 0)).Count(), item);
                else
                    menu.DropDownItems.Add(item);
            }
        }

        private static int ComparePlace(EMRegisteredCommand a, EMRegisteredCommand b)
        {
            // A null category counts as empty and sorts first. The comparison is ordinal character
            // by character, so "10" comes before "20" and "90", and within a category the ordinal
            // decides.
            int c = string.CompareOrdinal(a.Category ?? "", b.Category ?? "");
            return c != 0 ? c : a.Ordinal.CompareTo(b.Ordinal);
        }

        private ToolStripMenuItem GetRegisteredCommandMenu(EMRegisteredCommandType type)
        {
            // Steuerungsfenster, CheckBox and Window all fall through to the window menu.
            switch (type)
            {
                case EMRegisteredCommandType.Extras: return extrasToolStripMenuItem;
                case EMRegisteredCommandType.Export: return exportToolStripMenuItem;
                case EMRegisteredCommandType.Ansicht: return mnuView;
                case EMRegisteredCommandType.Steuerungsfenster:
                // A plug-in's check command shows or hides its panel (the district plug-in's, its Gebietsplanung
                // panel), as the panel commands of the window menu do.
                case EMRegisteredCommandType.CheckBox:
                case EMRegisteredCommandType.Window: return mnuWindow;
                case EMRegisteredCommandType.File: return mnuFile;
                case EMRegisteredCommandType.Edit: return mnuEdit;
                case EMRegisteredCommandType.Insert: return mnuInsert;
                case EMRegisteredCommandType.Data: return mnuData;
                case EMRegisteredCommandType.Analysis: return mnuAnalyse;
                case EMRegisteredCommandType.Help: return mnuHelp;
                // The map's context menu and the other plugin command kinds have no main menu of their own; the
                // toolbar dialog offers them, and one with a category stands in the export menu.
                default: return null;
            }
        }

        private void UpdateUndoItems()
        {
            // Without a document or undo manager, both undo and redo are disabled in the menu and
            // on the toolbar at once.
            var undo = Document?.UndoManager;
            bool canUndo = undo != null && undo.CanUndo;
            bool canRedo = undo != null && undo.CanRedo;
            mnuEditUndo.Enabled = toolEditUndo.Enabled = canUndo;
            mnuEditRedo.Enabled = toolEditRedo.Enabled = canRedo;
        }

        private void UpdateMenuCommands(object sender, EventArgs e)
        {
            // New plugin commands are wrapped first, so they are included in the update that
            // follows.
            InsertRegisteredCommands();
            Commands.DoUpdateCommands();
        }

        private void mnuFile_DropDownOpening(object sender, EventArgs e) => UpdateMenuCommands(sender, e);
        private void mnuFileNewDropDown_DropDownOpening(object sender, EventArgs e) => UpdateMenuCommands(sender, e);
        /// <summary>
        /// The Edit menu also refreshes the undo and redo entries, which are not among the bound
        /// commands.
        /// </summary>
        private void mnuEdit_DropDownOpening(object sender, EventArgs e) { UpdateUndoItems(); UpdateMenuCommands(sender, e); }
        private void mnuView_DropDownOpening(object sender, EventArgs e) => UpdateMenuCommands(sender, e);
        private void mnuData_DropDownOpening(object sender, EventArgs e) => UpdateMenuCommands(sender, e);
        private void mnuWindow_DropDownOpening(object sender, EventArgs e) => UpdateMenuCommands(sender, e);
        private void mnuHelp_DropDownOpening(object sender, EventArgs e) => UpdateMenuCommands(sender, e);
        private void mnuHelpBeispiele_DropDownOpening(object sender, EventArgs e) => UpdateMenuCommands(sender, e);
        private void extrasToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            UpdateMenuCommands(sender, e);
            // The Diagnose menu's commands are the document's, made with its menu, not among the window's commands.
            mnuExtrasDiagnose.UpdateCommandState(this, true);
        }
        private void exportToolStripMenuItem_DropDownOpening(object sender, EventArgs e) => UpdateMenuCommands(sender, e);
        private void mnuWindowFensteranordnungen_DropDownOpening(object sender, EventArgs e)
        {
            // The saved arrangements stand before the separator; choosing one applies it.
            while (mnuWindowFensteranordnungen.DropDownItems.IndexOf(mnuWindowFensteranordungenSep) > 0)
                mnuWindowFensteranordnungen.DropDownItems.RemoveAt(0);
            if (Document != null)
            {
                foreach (BriveVik.Easymap.App.Doc.Docking.DockingConfigEntry config in Document.DockingConfigManager.Configurations)
                {
                    // Each config is inserted just above the divider, so the list keeps the
                    // document's order. The lambda captures the loop variable of that pass, so
                    // each item applies its own arrangement.
                    var item = new ToolStripMenuItem(config.Caption, null, (s, a) => Document.DockingConfigManager.Apply(this, config));
                    mnuWindowFensteranordnungen.DropDownItems.Insert(mnuWindowFensteranordnungen.DropDownItems.IndexOf(mnuWindowFensteranordungenSep), item);
                }
            }
            // The divider is shown only when at least one arrangement stands above it.
            mnuWindowFensteranordungenSep.Visible = mnuWindowFensteranordnungen.DropDownItems.IndexOf(mnuWindowFensteranordungenSep) > 0;
            UpdateMenuCommands(sender, e);
        }

        private void mnuInsert_DropDownOpening(object sender, EventArgs e)
        {
            // The window's command collection is passed in before the update, so commands it gains
            // are updated in the same pass.
            InsertAddElementsCommands(m_commands);
            UpdateMenuCommands(sender, e);
        }

        private void mnuAnalyse_DropDownOpening(object sender, EventArgs e)
        {
            InsertAddAnalysisCommands(m_commands);
            UpdateMenuCommands(sender, e);
        }

        /// <summary>
        /// The drop-down lists the undo (redo) entries by name, newest first; choosing one takes back
        /// (brings back) the steps down to it.
        /// </summary>
        private void toolUndo_DropDownOpening(object sender, EventArgs e)
        {
            UpdateUndoItems();
            // Either split button can be the sender; redo is chosen by identity with toolEditRedo.
            // The list is rebuilt on every opening from the containers the undo manager currently
            // holds.
            var button = (ToolStripDropDownItem)sender;
            button.DropDownItems.Clear();
            var undo = Document?.UndoManager;
            if (undo == null)
                return;
            bool redo = button == toolEditRedo;
            int steps = 0;
            foreach (var container in redo ? undo.RedoContainers : undo.UndoContainers)
            {
                // count is copied on each pass because the lambda would otherwise see the final
                // value of steps. The first entry undoes 1 step and the third undoes 3, which
                // means all steps down to and including the chosen one.
                int count = ++steps;
                button.DropDownItems.Add(container.Name, null, (s, a) => UndoSteps(redo, count));
            }
        }

        private void UndoSteps(bool redo, int count)
        {
            // Performs the steps one at a time under a single wait indicator and refreshes the UI
            // once at the end, not once per step.
            using (new PleaseWait(this))
                for (int i = 0; i < count; i++)
                {
                    if (redo)
                        Document.UndoManager.Redo();
                    else
                        Document.UndoManager.Undo();
                }
            UpdateUI();
        }

        private void mnuEditUndo_Click(object sender, EventArgs e)
        {
            // Without a document or undo manager the click does nothing.
            if (Document?.UndoManager == null)
                return;
            using (new PleaseWait(this))
                Document.UndoManager.Undo();
            UpdateUI();
        }

        private void mnuEditRedo_Click(object sender, EventArgs e)
        {
            if (Document?.UndoManager == null)
                return;
            using (new PleaseWait(this))
                Document.UndoManager.Redo();
            UpdateUI();
        }

        private void mnuDocAufZoomautomatikUmstellen_Click(object sender, EventArgs e)
        {
            if (Document == null)
                return;
            // Switches every sheet of the document to the automatic zoom (scale from the
            // measurement target).
            foreach (BriveVik.WindowlessComponents.Special.Predefined.Paper paper in Document.FindTypedObject(typeof(BriveVik.WindowlessComponents.Special.Predefined.Paper), false))
                paper.ScaleCalculationMode = BriveVik.WindowlessComponents.Special.Special.Zoomautomatik.ScaleCalculationModes.MeasurementTarget;
            // Sets the document property to true; the indexer's second argument is its default
            // value.
            Document.DocumentProperties["ZoomautomatikWurdeAngepasst", false] = true;
            InvalidateCurrentMapView();
        }

        private void mnuReports_Click(object sender, EventArgs e) => UpdateMenuCommands(sender, e);

        private void mnuWindowFensteranordnungenSpeichern_Click(object sender, EventArgs e)
        {
            if (Document == null)
                return;
            // The prompt's text and title both come from the same resource; an empty or cancelled
            // name ends the command.
            string name = BriveVik.Common.Controls.Wizard.Special.InputBoxDialog.Prompt(this, Dialogs.Dialogs_Resources.AddWindowArrangement, Dialogs.Dialogs_Resources.AddWindowArrangement, "");
            if (string.IsNullOrEmpty(name))
                return;
            // An arrangement of that name is overwritten when the user agrees.
            var config = Document.DockingConfigManager.Configurations.FirstOrDefault(c => c.Caption == name);
            if (config != null)
            {
                string question = string.Format(Dialogs.Dialogs_Resources.AddWindowArrangementExists, name) + Environment.NewLine + Dialogs.Dialogs_Resources.AddWindowArrangementReplace;
                if (MessageBox.Show(this, question, Dialogs.Dialogs_Resources.AddWindowArrangement, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    return;
                // The existing entry is saved again with the current layout and is not added a
                // second time.
                Document.DockingConfigManager.Save(this, config);
                return;
            }
            // A new entry is filled from the current layout before it joins the document's list.
            config = new BriveVik.Easymap.App.Doc.Docking.DockingConfigEntry { Caption = name };
            Document.DockingConfigManager.Save(this, config);
            Document.DockingConfigManager.Configurations.Add(config);
        }

        private void mnuWindowFensteranordnungenVerwalten_Click(object sender, EventArgs e)
        {
            if (Document == null)
                return;
            // The dialog works on the document's configuration collection.
            using (var dlg = new Dialogs.DlgEditWindowArrangements { Configurations = Document.DockingConfigManager.Configurations })
                dlg.ShowDialog(this);
        }

        private void OpenHelpTopic(string topic)
        {
            // An empty topic opens the general help page.
            LTHelp.ShowHelp(this, topic);
        }

        private void showHelpMenuItem_Click(object sender, EventArgs e) => OpenHelpTopic(string.Empty);
        /// <summary>
        /// The help request is marked handled, so it does not travel on to the parent controls.
        /// </summary>
        private void menuStrip_HelpRequested(object sender, HelpEventArgs hlpevent) { OpenHelpTopic(string.Empty); hlpevent.Handled = true; }
        private void mnuHelpApiReference_Click(object sender, EventArgs e) => OpenHelpTopic("API");
        private void mnuHelpKontakt_Click(object sender, EventArgs e) => OpenHelpTopic("Kontakt");
        private void mnuHelpQuickstart_Click(object sender, EventArgs e) => OpenHelpTopic("ErsteSchritte");
        private void mnuHelpWhatsNew_Click(object sender, EventArgs e) => OpenHelpTopic("WasIstNeu");
        private void mnuHelpVideoTutorials_Click(object sender, EventArgs e) => OpenHelpTopic("VideoTutorials");
        private void mnuHelpSampleEasyMapXplorer_Click(object sender, EventArgs e) => OpenHelpTopic("InfoEasymapExplorer");

        private void toolHelpShowWelcomeScreen_Click(object sender, EventArgs e) => ShowWelcomeScreen(true);

        private void toolWindowDebug2_Click(object sender, EventArgs e)
        {
            Trace.TraceInformation("Documents: " + EMApplication.Current.Documents.Count);
        }

        private void toolWindowDebug3_Click(object sender, EventArgs e)
        {
            // Collects garbage and waits for finalizers, a debug aid to bring released windows and
            // documents to their finalizers.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        private SearchDropDownOptions CreateSearchDropDownOptions()
        {
            // The options are bound to whatever document the window holds at the moment of the
            // call.
            return new SearchDropDownOptions { Document = Document };
        }
        #endregion

        #region Welcome screen
        /// <summary>
        /// Shows the welcome screen over the document area.
        /// </summary>
        private void ShowWelcomeScreen(bool byUser)
        {
            // Only one welcome screen at a time; a second request while one is shown does nothing.
            if (m_WelcomeScreen != null)
                return;
            var args = new MainFormStatic.WelcomeScreenActionArgs { Document = Document };
            m_WelcomeScreen = new WelcomeScreenControl { Dock = DockStyle.Fill };
            args.WelcomeScreen = m_WelcomeScreen;
            // The opening handlers run before click handlers are attached, so the items they add
            // are wired as well.
            MainFormStatic.OnWelcomeScreenOpening(this, args);
            foreach (Group group in m_WelcomeScreen.Items)
                foreach (GroupItem item in group.Items)
                    item.Click += WelcomeScreenItem_Click;
            // Filling the content container and being brought to the front, the screen covers the
            // document area until CloseWelcomeScreen removes it.
            contentContainerControl.Controls.Add(m_WelcomeScreen);
            m_WelcomeScreen.BringToFront();
        }

        /// <summary>
        /// A clicked item is handed to the handlers of <see cref="MainFormStatic.WelcomeScreenAction"/>;
        /// an item of the action "url" opens its link.
        /// </summary>
        private void WelcomeScreenItem_Click(object sender, EventArgs e)
        {
            GroupItem item = sender as GroupItem;
            if (item == null)
                return;
            // The handlers always run first; the link is opened afterwards, and only for items
            // whose action is exactly "url" and whose link is not empty.
            MainFormStatic.OnWelcomeScreenAction(this, new MainFormStatic.WelcomeScreenActionArgs { Document = Document, WelcomeScreen = m_WelcomeScreen, Item = item });
            if (item.Action == "url" && !string.IsNullOrEmpty(item.Link))
            {
                try
                {
                    Process.Start(item.Link);
                }
                catch (Exception ex)
                {
                    // A failed start is shown to the user instead of being thrown out of the click
                    // handler.
                    BriveVik.Common.Logging.TraceHelper.DisplayError(this.ToIWindow(), ex, true);
                }
            }
        }

        private void CloseWelcomeScreen()
        {
            if (m_WelcomeScreen == null)
                return;
            // Removal, disposal and resetting the field let ShowWelcomeScreen create a new screen
            // later; the event is raised last, once the screen is gone.
            contentContainerControl.Controls.Remove(m_WelcomeScreen);
            m_WelcomeScreen.Dispose();
            m_WelcomeScreen = null;
            WelcomeScreenClosed?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Tabs and docking
        private void OnTabPagesSelectionChanged(object sender, TabControlSelectionChangedArgs e)
        {
            // While BeginInitWindow holds the lock, tab changes made during loading are ignored.
            if (m_LockedDockingLayout)
                return;
            if (tabPages.SelectedTab?.Control is MapView mapView)
            {
                // Page UI and the event change only when the selection really moves to another
                // view. The document's active page is set on every call, including when the view
                // is already active.
                if (m_ActivePage != mapView)
                {
                    ActivatePageUI(m_ActivePage, mapView);
                    m_ActivePage = mapView;
                    ActivePageChanged?.Invoke(this, EventArgs.Empty);
                }
                if (Document != null)
                    Document.ActivePage = mapView;
            }
            // Runs for every unlocked selection change, including tabs that hold no map view.
            UpdateUI();
        }

        private void OnAddTabRequested(object sender, EventArgs e)
        {
            cmdInsertPage.ExecuteAsync(this, false).AssertCompleted();
        }

        private void tabPages_PageMoved(Crownwood.DotNetMagic.Controls.TabControl sender, Crownwood.DotNetMagic.Controls.TabPage page, int oldIndex, int newIndex)
        {
            // Moving a tab changes the page order, so the document is marked modified and the
            // title gains its "*" through Document_ModifiedChanged.
            if (Document != null)
                Document.Modified = true;
        }

        private void tabPages_Click(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void tabPages_MouseDown(object sender, MouseEventArgs e)
        {
            // A middle click is handled like the tab's close button.
            if (e.Button == MouseButtons.Middle)
                tabPages_ClosePressed(sender, EventArgs.Empty);
        }

        private void dockingManager_WindowActivated(object sender, EventArgs e)
        {
            UpdateUI();
        }

        private void dockingManager_ContextMenu(PopupMenu pm, CancelEventArgs cea)
        {
            // The docking manager's own context menu lists the contents; a click brings one to the
            // front (dockingManager_ContextMenu_itm_Click).
            if (pm == null || DockingManager == null)
                return;
            // A separator is added only if the menu already has entries, so an empty menu does not
            // start with one.
            if (pm.Items.Count > 0)
                pm.Items.Add(new ToolStripSeparator());
            foreach (Content content in DockingManager.Contents)
            {
                // Each entry carries its content in Tag for the click handler.
                ToolStripMenuItem itm = new ToolStripMenuItem(content.Title) { Tag = content };
                itm.Click += dockingManager_ContextMenu_itm_Click;
                pm.Items.Add(itm);
            }
        }

        /// <summary>
        /// Creates the themed parts of the docking windows (stubs, captions, tab controls).
        /// </summary>
        internal sealed class MainFormDockingFactory : DockingFactory
        {
            /// <summary>
            /// Window this factory belongs to.
            /// </summary>
            private readonly MainForm m_Form;

            public MainFormDockingFactory(MainForm form)
            {
                m_Form = form;
            }

            public override TabStub CreateTabStub(VisualStyle style, bool stubsShowAll)
            {
                return new EMTabStub(style, stubsShowAll);
            }

            public override WindowDetailCaption CreateWindowDetailCaption(DockingManager manager, WindowContent wc, EventHandler closeHandler, EventHandler restoreHandler, EventHandler invertAutoHideHandler, ContextHandler contextHandler)
            {
                return new EMWindowDetailCaption(manager, wc, closeHandler, restoreHandler, invertAutoHideHandler, contextHandler);
            }

            public override Crownwood.DotNetMagic.Controls.TabControl CreateTabControl()
            {
                Crownwood.DotNetMagic.Controls.TabControl tc = new EMTabControl();
                // New docking tab controls take the global multiline setting that is in force when
                // they are created.
                SetTabControlMultiline(tc, GlobalSettings.Current.MultilineTabs);
                return tc;
            }

            /// <summary>
            /// Shows the tabs of a docking window in several rows or in one.
            /// </summary>
            public static void SetTabControlMultiline(Crownwood.DotNetMagic.Controls.TabControl tc, bool multiline)
            {
                // A null tab control is ignored.
                if (tc == null)
                    return;
                tc.Multiline = multiline;
            }
        }
        #endregion

        #region File, print and toolbar
        /// <summary>
        /// The print document of this window; it keeps the printer settings between print runs.
        /// </summary>
        internal MultiMapViewPrintDocument PrintDocument => m_mmpd;

        /// <summary>
        /// Lets the focused control take over a pending input before a command runs.
        /// </summary>
        internal void DoValidation()
        {
            // Form.Validate validates the control that has the focus, so a half-typed value is
            // stored before a save or command reads it.
            Validate();
        }

        /// <summary>
        /// Closes the document of this window; unsaved changes are asked for. The window stays with a new,
        /// empty document in it.
        /// </summary>
        internal void CloseDoc()
        {
            EMDocument doc = Document;
            if (doc == null)
            {
                Close();
                return;
            }
            closing = true;
            try
            {
                // If the document refuses to close, for example because the user cancels, the
                // window keeps it unchanged.
                if (!doc.Close())
                    return;
            }
            finally
            {
                closing = false;
            }
            // Unhooks the closed document first, then gives the window a fresh docking manager and
            // a new empty document bound to this window.
            Document = null;
            CreateDockingManager();
            EMDocument.New(new CreateEMDocumentArgs(EMDocumentFileMoniker.CreateEmpty(), true), this);
        }

        /// <summary>
        /// Opens a document in a new window. An unchanged start document in this window is closed.
        /// </summary>
        internal void FileOpen(EMDocumentFileMoniker moniker)
        {
            if (moniker == null)
                return;
            EMDocument doc = EMApplication.Current.CreateDoc(new CreateEMDocumentArgs(moniker, true), false);
            // Unlike the recent-files click, this also checks that the opened document is not this
            // window's own, so reopening the current file never closes it.
            if (doc != null && Document != null && Document != doc && !Document.Modified && Document.IsDefaultDoc)
                CloseDocForced();
        }

        internal void FileSave()
        {
            if (Document == null)
                return;
            // Validation runs first so a pending edit is part of what is saved; only a successful
            // save adds the file name to the recent lists.
            DoValidation();
            if (Document.Save(false))
                AddFilenameToMruList(Document, Document.Filename);
        }

        internal void FileSaveAs()
        {
            if (Document == null)
                return;
            // Same flow as FileSave, with true passed to Save.
            DoValidation();
            if (Document.Save(true))
                AddFilenameToMruList(Document, Document.Filename);
        }

        /// <summary>
        /// Shows the dialog in which the user picks the toolbar buttons, and applies the choice:
        /// chosen buttons are shown (command buttons that are missing are created), the others
        /// are hidden.
        /// </summary>
        /// <summary>
        /// The buttons the toolbar dialog created, which the reset removes again.
        /// </summary>
        private readonly List<ToolStripItem> m_CreatedToolbarItems = new List<ToolStripItem>();

        internal void ShowToolbarAnpassenDlg()
        {
            // Plugin commands are wrapped first, so the dialog can offer them.
            InsertRegisteredCommands();
            // A snapshot taken before the dialog runs, so buttons added while the choice is
            // applied are not walked again.
            List<ToolStripItem> items = toolStripSymbolleiste.Items.Cast<ToolStripItem>().ToList();
            using (var dlg = new Dialogs.ToolbarAnpassen.DlgToolbarAnpassen())
            {
                dlg.CommandSupport = this;
                dlg.CurrentToolStripItems = items;
                // Named items that are neither command-bound buttons nor separators are passed to
                // the dialog as non-command items.
                dlg.NonCommandItems = items.Where(i => !(i is ICommandBoundToolstripItem) && !(i is ToolStripSeparator) && !string.IsNullOrEmpty(i.Name)).ToList();
                // Cancelling leaves the toolbar exactly as it was.
                if (dlg.ShowDialog(this) != DialogResult.OK)
                    return;

                List<Dialogs.ToolbarAnpassen.Entry> selected = dlg.SelectedItems.ToList();
                toolStripSymbolleiste.SuspendLayout();
                try
                {
                    // First every item is hidden, except separators, items whose visibility a
                    // plugin controls and a plugin's own command buttons; then the selected
                    // entries are shown.
                    foreach (ToolStripItem item in items)
                    {
                        if (item is ToolStripSeparator || Dialogs.ToolbarAnpassen.ExternalControlledToolbarItemRegistry.IsVisibilityExternalControlled(this, item))
                            continue;
                        // A plug-in's button bound to a command of its own is not listed in the dialog; it stays.
                        if (item is ICommandBoundToolstripItem bound && bound.Command != null && !Commands.Contains(bound.Command))
                            continue;
                        item.Visible = false;
                    }
                    foreach (Dialogs.ToolbarAnpassen.Entry e in selected)
                    {
                        ToolStripItem item = Dialogs.ToolbarAnpassen.DlgToolbarAnpassen.Find(items, e);
                        // Only command entries with no existing button get a new one, tracked for
                        // the reset; a selected non-command entry without an item is skipped.
                        if (item == null && e.EntrySource == Dialogs.ToolbarAnpassen.EntrySources.Command)
                        {
                            item = dlg.CreateFromEntry(e);
                            toolStripSymbolleiste.Items.Add(item);
                            m_CreatedToolbarItems.Add(item);
                        }
                        // A plugin-controlled item is not shown here even if it was selected.
                        if (item != null && !Dialogs.ToolbarAnpassen.ExternalControlledToolbarItemRegistry.IsVisibilityExternalControlled(this, item))
                            item.Visible = true;
                    }
                }
                finally
                {
                    // Layout resumes in finally, so an exception does not leave the toolbar
                    // suspended.
                    toolStripSymbolleiste.ResumeLayout(true);
                }
            }
        }

        /// <summary>
        /// Puts the toolbar back to the buttons of the program: created buttons are removed, the
        /// others are shown again, but for those whose visibility a plug-in controls
        /// (ExternalControlledToolbarItemRegistry).
        /// </summary>
        internal void ResetToolbarItems()
        {
            toolStripSymbolleiste.SuspendLayout();
            try
            {
                // A copy of the items is walked because created buttons are removed from the strip
                // during the loop.
                foreach (ToolStripItem item in toolStripSymbolleiste.Items.Cast<ToolStripItem>().ToList())
                {
                    // A created button is named after its command once bound, so it is known by the list.
                    if (m_CreatedToolbarItems.Remove(item))
                    {
                        toolStripSymbolleiste.Items.Remove(item);
                        item.Dispose();
                        continue;
                    }
                    if (!Dialogs.ToolbarAnpassen.ExternalControlledToolbarItemRegistry.IsVisibilityExternalControlled(this, item))
                        item.Visible = true;
                }
            }
            finally
            {
                toolStripSymbolleiste.ResumeLayout(true);
            }
        }

        void IHelpHandler.SuspendHandleHelpRequests()
        {
            // Calls nest: each suspend must be matched by a resume before help requests count
            // again.
            m_nHelpRequestsSuspended++;
        }

        void IHelpHandler.ResumeHandleHelpRequests()
        {
            // An extra resume without a matching suspend is ignored, so the count stays at zero or
            // above.
            if (m_nHelpRequestsSuspended > 0)
                m_nHelpRequestsSuspended--;
        }
        #endregion
    }
}
