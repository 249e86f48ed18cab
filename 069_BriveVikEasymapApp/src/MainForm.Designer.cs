using System.ComponentModel;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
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
using BriveVik.Easymap.App.Theming.Crownwood;
using BriveVik.Easymap.Controls.Suche;
using BriveVik.Easymap.Controls.Toolstrips;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.CommandSupport.Controls.CommandUpdater;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Help;
using BriveVik.Common.Utilities.UI_Helper;

namespace BriveVik.Easymap.App
{
    internal sealed partial class MainForm
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.contentContainerControl = new System.Windows.Forms.ContainerControl();
            this.tabPages = new EMTabControl();
            this.panelDockingDummy = new System.Windows.Forms.Panel();
            this.contextMenuStripToolbar = new EMContextMenuStrip(this.components);
            this.toolStripMenuItemToolbarAnpassen = new CommandBoundToolStripMenuItem();
            this.cmdWindowToolbarEditCommand = new ExtrasToolbarEditCommand(this.components);
            this.zurücksetzenToolStripMenuItem = new CommandBoundToolStripMenuItem();
            this.cmdWindowToolbarResetCommand = new ExtrasToolbarResetCommand(this.components);
            this.windowStateFrm = new WindowState(this.components);
            this.menuStrip = new EMMenuStrip();
            this.mnuFile = new ToolStripMenuItem();
            this.mnuFileNewDropDown = new XamlToolStripMenuItem();
            this.mnuFileNew = new CommandBoundToolStripMenuItem();
            this.cmdFileNew = new FileNewCommand(this.components);
            this.mnuFileNewWindow = new CommandBoundToolStripMenuItem();
            this.cmdFileNewWindow = new FileNewWindowCommand(this.components);
            this.toolStripSeparator19 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileOpen = new CommandBoundToolStripMenuItem();
            this.cmdFileOpen = new FileOpenCommand(this.components);
            this.mnuFileSave = new CommandBoundToolStripMenuItem();
            this.cmdFileSave = new FileSaveCommand(this.components);
            this.mnuFileSaveAs = new CommandBoundToolStripMenuItem();
            this.cmdFileSaveAs = new FileSaveAsCommand(this.components);
            this.mnuFileSaveTemplate = new CommandBoundToolStripMenuItem();
            this.cmdFileSaveTemplate = new FileSaveTemplateCommand(this.components);
            this.mnuFileClose = new CommandBoundToolStripMenuItem();
            this.cmdFileClose = new FileCloseCommand(this.components);
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exportToolStripMenuItem = new ToolStripMenuItem();
            this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileDocumentProperties = new CommandBoundToolStripMenuItem();
            this.cmdFileShowDocProperties = new FileShowDocumentProperties(this.components);
            this.toolStripSeparator20 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuAppMapViewsPageSetup = new CommandBoundToolStripMenuItem();
            this.cmdFileShowPageSetup = new FilePageSetupCommand(this.components);
            this.seitenansichtToolStripMenuItem = new CommandBoundToolStripMenuItem();
            this.cmdFilePrintPreview = new FilePrintPreviewCommand(this.components);
            this.mnuPrintMapviews = new CommandBoundToolStripMenuItem();
            this.cmdFilePrint = new FilePrintCommand(this.components);
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuRecentFiles = new ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuFileExit = new CommandBoundToolStripMenuItem();
            this.cmdFileExit = new FileExitCommand(this.components);
            this.mnuEdit = new ToolStripMenuItem();
            this.mnuEditUndo = new XamlToolStripMenuItem();
            this.mnuEditRedo = new XamlToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuView = new ToolStripMenuItem();
            this.mnuInsert = new ToolStripMenuItem();
            this.mnuInsertPage = new CommandBoundToolStripMenuItem();
            this.cmdInsertPage = new InsertPageCommand(this.components);
            this.mnuInsertNewMap = new CommandBoundToolStripMenuItem();
            this.cmdInsertMap = new InsertMapCommand(this.components);
            this.toolStripSeparatorElements = new System.Windows.Forms.ToolStripSeparator();
            this.mnuData = new ToolStripMenuItem();
            this.mnuDataImport = new CommandBoundToolStripMenuItem();
            this.cmdDataImport = new DataImportCommand(this.components);
            this.mnuDataLinkTable = new CommandBoundToolStripMenuItem();
            this.cmdDataLink = new DataLinkCommand(this.components);
            this.mnuDataNewView = new CommandBoundToolStripMenuItem();
            this.cmdDataCreateView = new DataCreateViewCommand(this.components);
            this.toolStripSeparatorData = new System.Windows.Forms.ToolStripSeparator();
            this.mnuDataCatalog = new CommandBoundToolStripMenuItem();
            this.cmdDataCatalogCommand = new DataCatalogCommand(this.components);
            this.mnuDataManage = new CommandBoundToolStripMenuItem();
            this.cmdDataManageTables = new DataManageTablesCommand(this.components);
            this.mnuDataRefresh = new CommandBoundToolStripMenuItem();
            this.cmdDataRefresh = new DataRefreshCommand(this.components);
            this.mnuAnalyse = new ToolStripMenuItem();
            this.diesesMenüWirdZurLaufzeitGefülltToolStripMenuItem = new ToolStripMenuItem();
            this.extrasToolStripMenuItem = new ToolStripMenuItem();
            this.mnuExtrasInstallMaps = new CommandBoundToolStripMenuItem();
            this.cmdExtrasInstallMaps = new ExtrasInstallMaps(this.components);
            this.mnuChangeMapSource = new CommandBoundToolStripMenuItem();
            this.cmdExtrasKartengrundlagenWechseln = new ExtrasChangeMapSourceCommand(this.components);
            this.mnuDocAufZoomautomatikUmstellen = new ToolStripMenuItem();
            this.mnuKoppeln = new CommandBoundToolStripMenuItem();
            this.cmdExtrasKopplungen = new ExtrasShowKopplungenCommand(this.components);
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuProShowCredits = new CommandBoundToolStripMenuItem();
            this.cmdShowProCredits = new ShowProCredits(this.components);
            this.mnuProBuyCredits = new CommandBoundToolStripMenuItem();
            this.cmdProBuyCredits = new ProBuyCredits(this.components);
            this.mnuProProductInfo = new CommandBoundToolStripMenuItem();
            this.cmdProProductInfo = new ProProductInfo(this.components);
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuExtrasAddIns = new CommandBoundToolStripMenuItem();
            this.cmdExtrasShowAddInsDialogs = new ExtrasShowAddInsDialogs(this.components);
            this.mnuExtraSettings = new CommandBoundToolStripMenuItem();
            this.cmdExtrasEditGlobalSettingsCommand = new ExtrasEditGlobalSettingsCommand(this.components);
            this.mnuExtrasDebugSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.mnuReports = new ToolStripMenuItem();
            this.mnuExtrasDiagnose = new XamlToolStripMenuItem();
            this.mnuWindow = new ToolStripMenuItem();
            this.mnuWindowArrangeNormal = new CommandBoundToolStripMenuItem();
            this.cmdArrangeNormal = new ArrangeNormalCommand(this.components);
            this.mnuWindowArrangeNormal2 = new CommandBoundToolStripMenuItem();
            this.cmdArrangeNormal2 = new ArrangeNormalCommand2(this.components);
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuWindowArrangeAutoHideLeft = new CommandBoundToolStripMenuItem();
            this.cmdArrangeAutoHideLeft = new ArrangeAutoHideLeftCommand(this.components);
            this.mnuWindowArrangeAutoHideRight = new CommandBoundToolStripMenuItem();
            this.cmdArrangeAutoHideRight = new ArrangeAutoHideRightCommand(this.components);
            this.mnuWindowArrangeAutoHideAll = new CommandBoundToolStripMenuItem();
            this.cmdArrangeAutoHideAll = new ArrangeAutoHideAllCommand(this.components);
            this.toolStripSeparator23 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuWindowFensteranordnungen = new ToolStripMenuItem();
            this.mnuWindowFensteranordungenSep = new System.Windows.Forms.ToolStripSeparator();
            this.mnuWindowFensteranordnungenSpeichern = new ToolStripMenuItem();
            this.mnuWindowFensteranordnungenVerwalten = new ToolStripMenuItem();
            this.mnuSymbolleisteSubmenu = new ToolStripMenuItem();
            this.mnuWindowEditToolbar = new CommandBoundToolStripMenuItem();
            this.mnuWindowResetToolbar = new CommandBoundToolStripMenuItem();
            this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuWindowShowKartengrundlagen = new CommandBoundToolStripMenuItem();
            this.cmdShowKartengrundlagen = new ShowKartengrundlagenCommand(this.components);
            this.mnuWindowShowInhalt = new CommandBoundToolStripMenuItem();
            this.cmdShowInhalt = new ShowInhaltCommand(this.components);
            this.mnuWindowShowAnalysen = new CommandBoundToolStripMenuItem();
            this.cmdShowAnalysefenster = new ShowAnalysefensterCommand(this.components);
            this.mnuWindowShowObjekte = new CommandBoundToolStripMenuItem();
            this.cmdShowObjektfenster = new ShowObjektfensterCommand(this.components);
            this.mnuWindowTables = new CommandBoundToolStripMenuItem();
            this.cmdShowTabellen = new ShowTabellenCommand(this.components);
            this.mnuWindowEigenschaften = new CommandBoundToolStripMenuItem();
            this.cmdShowEigenschaften = new ShowEigenschaftenfensterCommand(this.components);
            this.toolWindowMaßstabsbereiche = new CommandBoundToolStripMenuItem();
            this.cmdShowMassstabsbereiche = new ShowMassstabsbereicheCommand(this.components);
            this.toolWindowDebug1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolWindowDebug2 = new ToolStripMenuItem();
            this.toolWindowDebug3 = new ToolStripMenuItem();
            this.mnuHelp = new ToolStripMenuItem();
            this.mnuHelpShowWelcomeScreen = new ToolStripMenuItem();
            this.mnuShowHelp = new XamlToolStripMenuItem();
            this.aPIReferenceToolStripMenuItem = new XamlToolStripMenuItem();
            this.mnuHelpKontakt = new XamlToolStripMenuItem();
            this.mnuHelpSchulungen = new CommandBoundToolStripMenuItem();
            this.cmdOpenWebsiteSchulung = new InfoOpenWebsiteCommand(this.components);
            this.mnuHelpLink2 = new CommandBoundToolStripMenuItem();
            this.cmdOpenEasymapSoftware = new InfoOpenWebsiteCommand(this.components);
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuHelpQuickstart = new XamlToolStripMenuItem();
            this.mnuHelpVideoTutorials = new XamlToolStripMenuItem();
            this.mnuHelpWhatsNew = new XamlToolStripMenuItem();
            this.mnuHelpBeispiele = new XamlToolStripMenuItem();
            this.mnuHelpBeispieleNo = new ToolStripMenuItem();
            this.mnuHelpSamplesSeperator = new System.Windows.Forms.ToolStripSeparator();
            this.mnuHelpSamplesXplorer = new XamlToolStripMenuItem();
            this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuHelpFindUpdates = new CommandBoundToolStripMenuItem();
            this.cmdUpdatesPruefen = new InfoUpdatesPruefenCommand(this.components);
            this.mnuHelpInfo = new CommandBoundToolStripMenuItem();
            this.cmdShowAppInfos = new HelpShowAppInfosCommand(this.components);
            this.statusStrip = new EMStatusStrip();
            this.toolProgress = new ToolStripProgressBar();
            this.toolStatusText = new ToolStripStatusLabel();
            this.toolProgressBackground = new ToolStripProgressBar();
            this.toolStatusTextBackground = new ToolStripStatusLabel();
            this.toolStripStatusSpacer = new ToolStripStatusLabel();
            this.toolStatusMouseInfo = new ToolStripStatusLabel();
            this.statusBarButtonArrangeNormal = new CommandBoundToolstripButton();
            this.statusBarButtonArrangeNormal2 = new CommandBoundToolstripButton();
            this.statusBarButtonArrangeAutoHideAll = new CommandBoundToolstripButton();
            this.statusBarButtonArrangeAutoHideLeft = new CommandBoundToolstripButton();
            this.statusBarButtonArrangeAutoHideRight = new CommandBoundToolstripButton();
            this.hoverDropDown = new HoverDropdownMenu();
            this.textboxQuickSearchConnector1 = new TextboxSearchDropDownConnector(this.components);
            this.toolStripTextBoxQuickSearch = new ToolStripPlaceholderTextBox();
            this.menuCommandAutoUpdater1 = new MenuCommandAutoUpdater(this.components);
            this.toolbarTriggeredUpdater2 = new ToolbarTriggeredUpdater(this.components);
            this.toolStripSymbolleiste = new MainFormToolbar();
            this.toolEditUndo = new XamlToolStripSplitButton();
            this.toolEditRedo = new XamlToolStripSplitButton();
            this.toolStripComboBoxSelectionTarget = new TypeDescriptionToolStripComboBox();
            this.toolFeed = new ShowFeedToolStripItem();
            this.cmdEditCopy = new EditCopyCommand(this.components);
            this.cmdEditPaste = new EditPasteCommand(this.components);
            this.cmdEditPasteContents = new EditPasteContentsCommand(this.components);
            this.toolbarTriggeredUpdater1 = new ToolbarTriggeredUpdater(this.components);
            this.cmdOpenSamplesDirectory = new InfoOpenFolderCommand(this.components);
            this.contentContainerControl.SuspendLayout();
            this.contextMenuStripToolbar.SuspendLayout();
            this.menuStrip.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.toolStripSymbolleiste.SuspendLayout();
            this.SuspendLayout();
            //
            // contentContainerControl
            //
            this.contentContainerControl.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.contentContainerControl.Controls.Add(this.tabPages);
            this.contentContainerControl.Controls.Add(this.panelDockingDummy);
            resources.ApplyResources(this.contentContainerControl, "contentContainerControl");
            this.contentContainerControl.ForeColor = System.Drawing.Color.Black;
            this.contentContainerControl.Name = "contentContainerControl";
            //
            // tabPages
            //
            this.tabPages.Appearance = VisualAppearance.MultiDocument;
            this.tabPages.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
            resources.ApplyResources(this.tabPages, "tabPages");
            this.tabPages.ForeColor = System.Drawing.Color.Black;
            this.tabPages.Name = "tabPages";
            this.tabPages.OfficeDockSides = false;
            this.tabPages.ShowAddTab = false;
            this.tabPages.ShowDropSelect = false;
            this.tabPages.TabStop = true;
            this.tabPages.TextColor = System.Drawing.Color.Black;
            this.tabPages.TextTips = true;
            this.tabPages.UseFullHeightButtons = true;
            this.tabPages.ClosePressed += new System.EventHandler(this.tabPages_ClosePressed);
            this.tabPages.PageMoved += new PageMovedHandler(this.tabPages_PageMoved);
            this.tabPages.Click += new System.EventHandler(this.tabPages_Click);
            this.tabPages.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tabPages_MouseDown);
            //
            // panelDockingDummy
            //
            this.panelDockingDummy.BackColor = System.Drawing.Color.FromArgb(204, 204, 204);
            resources.ApplyResources(this.panelDockingDummy, "panelDockingDummy");
            this.panelDockingDummy.ForeColor = System.Drawing.Color.Black;
            this.panelDockingDummy.Name = "panelDockingDummy";
            //
            // contextMenuStripToolbar
            //
            this.contextMenuStripToolbar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemToolbarAnpassen,
            this.zurücksetzenToolStripMenuItem});
            this.contextMenuStripToolbar.Name = "contextMenuStripToolbar";
            resources.ApplyResources(this.contextMenuStripToolbar, "contextMenuStripToolbar");
            //
            // toolStripMenuItemToolbarAnpassen
            //
            this.toolStripMenuItemToolbarAnpassen.Command = this.cmdWindowToolbarEditCommand;
            this.toolStripMenuItemToolbarAnpassen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripMenuItemToolbarAnpassen, "toolStripMenuItemToolbarAnpassen");
            this.toolStripMenuItemToolbarAnpassen.Name = "toolStripMenuItemToolbarAnpassen";
            this.cmdWindowToolbarEditCommand.Form = this;
            //
            // zurücksetzenToolStripMenuItem
            //
            this.zurücksetzenToolStripMenuItem.Command = this.cmdWindowToolbarResetCommand;
            resources.ApplyResources(this.zurücksetzenToolStripMenuItem, "zurücksetzenToolStripMenuItem");
            this.zurücksetzenToolStripMenuItem.Name = "zurücksetzenToolStripMenuItem";
            this.cmdWindowToolbarResetCommand.Form = this;
            //
            // windowStateFrm
            //
            this.windowStateFrm.Control = this;
            //
            // menuStrip
            //
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFile,
            this.mnuEdit,
            this.mnuView,
            this.mnuInsert,
            this.mnuData,
            this.mnuAnalyse,
            this.extrasToolStripMenuItem,
            this.mnuWindow,
            this.mnuHelp});
            resources.ApplyResources(this.menuStrip, "menuStrip");
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.TabStop = true;
            this.menuStrip.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.menuStrip_HelpRequested);
            //
            // mnuFile
            //
            this.mnuFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFileNewDropDown,
            this.toolStripSeparator19,
            this.mnuFileOpen,
            this.mnuFileSave,
            this.mnuFileSaveAs,
            this.mnuFileSaveTemplate,
            this.mnuFileClose,
            this.toolStripSeparator1,
            this.exportToolStripMenuItem,
            this.toolStripSeparator11,
            this.mnuFileDocumentProperties,
            this.toolStripSeparator20,
            this.mnuAppMapViewsPageSetup,
            this.seitenansichtToolStripMenuItem,
            this.mnuPrintMapviews,
            this.toolStripSeparator8,
            this.mnuRecentFiles,
            this.toolStripSeparator10,
            this.mnuFileExit});
            this.mnuFile.Name = "mnuFile";
            this.mnuFile.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.mnuFile, "mnuFile");
            this.mnuFile.DropDownOpening += new System.EventHandler(this.mnuFile_DropDownOpening);
            //
            // mnuFileNewDropDown
            //
            this.mnuFileNewDropDown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuFileNew,
            this.mnuFileNewWindow});
            resources.ApplyResources(this.mnuFileNewDropDown, "mnuFileNewDropDown");
            this.mnuFileNewDropDown.Name = "mnuFileNewDropDown";
            this.mnuFileNewDropDown.XamlImageDefinition = BriveVik.Common.Resources.NewFile;
            this.mnuFileNewDropDown.DropDownOpening += new System.EventHandler(this.mnuFileNewDropDown_DropDownOpening);
            //
            // mnuFileNew
            //
            this.mnuFileNew.Command = this.cmdFileNew;
            resources.ApplyResources(this.mnuFileNew, "mnuFileNew");
            this.mnuFileNew.Name = "mnuFileNew";
            this.cmdFileNew.Form = this;
            //
            // mnuFileNewWindow
            //
            this.mnuFileNewWindow.Command = this.cmdFileNewWindow;
            resources.ApplyResources(this.mnuFileNewWindow, "mnuFileNewWindow");
            this.mnuFileNewWindow.Name = "mnuFileNewWindow";
            this.cmdFileNewWindow.Form = this;
            //
            // toolStripSeparator19
            //
            this.toolStripSeparator19.Name = "toolStripSeparator19";
            this.toolStripSeparator19.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.toolStripSeparator19, "toolStripSeparator19");
            //
            // mnuFileOpen
            //
            this.mnuFileOpen.Command = this.cmdFileOpen;
            resources.ApplyResources(this.mnuFileOpen, "mnuFileOpen");
            this.mnuFileOpen.Name = "mnuFileOpen";
            this.cmdFileOpen.Form = this;
            this.cmdFileOpen.Result = System.Windows.Forms.DialogResult.None;
            //
            // mnuFileSave
            //
            this.mnuFileSave.Command = this.cmdFileSave;
            resources.ApplyResources(this.mnuFileSave, "mnuFileSave");
            this.mnuFileSave.Name = "mnuFileSave";
            this.cmdFileSave.Form = this;
            //
            // mnuFileSaveAs
            //
            this.mnuFileSaveAs.Command = this.cmdFileSaveAs;
            resources.ApplyResources(this.mnuFileSaveAs, "mnuFileSaveAs");
            this.mnuFileSaveAs.Name = "mnuFileSaveAs";
            this.cmdFileSaveAs.Form = this;
            //
            // mnuFileSaveTemplate
            //
            this.mnuFileSaveTemplate.Command = this.cmdFileSaveTemplate;
            resources.ApplyResources(this.mnuFileSaveTemplate, "mnuFileSaveTemplate");
            this.mnuFileSaveTemplate.Name = "mnuFileSaveTemplate";
            this.cmdFileSaveTemplate.Form = this;
            //
            // mnuFileClose
            //
            this.mnuFileClose.Command = this.cmdFileClose;
            resources.ApplyResources(this.mnuFileClose, "mnuFileClose");
            this.mnuFileClose.Name = "mnuFileClose";
            this.cmdFileClose.Form = this;
            //
            // toolStripSeparator1
            //
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            //
            // exportToolStripMenuItem
            //
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            resources.ApplyResources(this.exportToolStripMenuItem, "exportToolStripMenuItem");
            this.exportToolStripMenuItem.DropDownOpening += new System.EventHandler(this.exportToolStripMenuItem_DropDownOpening);
            //
            // toolStripSeparator11
            //
            this.toolStripSeparator11.Name = "toolStripSeparator11";
            this.toolStripSeparator11.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.toolStripSeparator11, "toolStripSeparator11");
            //
            // mnuFileDocumentProperties
            //
            this.mnuFileDocumentProperties.Command = this.cmdFileShowDocProperties;
            resources.ApplyResources(this.mnuFileDocumentProperties, "mnuFileDocumentProperties");
            this.mnuFileDocumentProperties.Name = "mnuFileDocumentProperties";
            this.cmdFileShowDocProperties.Form = this;
            //
            // toolStripSeparator20
            //
            this.toolStripSeparator20.Name = "toolStripSeparator20";
            this.toolStripSeparator20.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.toolStripSeparator20, "toolStripSeparator20");
            //
            // mnuAppMapViewsPageSetup
            //
            this.mnuAppMapViewsPageSetup.Command = this.cmdFileShowPageSetup;
            resources.ApplyResources(this.mnuAppMapViewsPageSetup, "mnuAppMapViewsPageSetup");
            this.mnuAppMapViewsPageSetup.Name = "mnuAppMapViewsPageSetup";
            this.cmdFileShowPageSetup.Form = this;
            //
            // seitenansichtToolStripMenuItem
            //
            this.seitenansichtToolStripMenuItem.Command = this.cmdFilePrintPreview;
            resources.ApplyResources(this.seitenansichtToolStripMenuItem, "seitenansichtToolStripMenuItem");
            this.seitenansichtToolStripMenuItem.Name = "seitenansichtToolStripMenuItem";
            this.cmdFilePrintPreview.Form = this;
            //
            // mnuPrintMapviews
            //
            this.mnuPrintMapviews.Command = this.cmdFilePrint;
            resources.ApplyResources(this.mnuPrintMapviews, "mnuPrintMapviews");
            this.mnuPrintMapviews.Name = "mnuPrintMapviews";
            this.cmdFilePrint.Form = this;
            //
            // toolStripSeparator8
            //
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            //
            // mnuRecentFiles
            //
            this.mnuRecentFiles.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripSeparator9});
            this.mnuRecentFiles.Name = "mnuRecentFiles";
            resources.ApplyResources(this.mnuRecentFiles, "mnuRecentFiles");
            this.mnuRecentFiles.DropDownOpening += new System.EventHandler(this.mnuRecentFiles_DropDownOpening);
            //
            // toolStripSeparator9
            //
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            this.toolStripSeparator9.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            //
            // toolStripSeparator10
            //
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            this.toolStripSeparator10.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            //
            // mnuFileExit
            //
            this.mnuFileExit.Command = this.cmdFileExit;
            resources.ApplyResources(this.mnuFileExit, "mnuFileExit");
            this.mnuFileExit.Name = "mnuFileExit";
            this.cmdFileExit.Form = this;
            //
            // mnuEdit
            //
            this.mnuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuEditUndo,
            this.mnuEditRedo,
            this.toolStripMenuItem2});
            this.mnuEdit.Name = "mnuEdit";
            this.mnuEdit.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.mnuEdit, "mnuEdit");
            this.mnuEdit.DropDownOpening += new System.EventHandler(this.mnuEdit_DropDownOpening);
            //
            // mnuEditUndo
            //
            resources.ApplyResources(this.mnuEditUndo, "mnuEditUndo");
            this.mnuEditUndo.Name = "mnuEditUndo";
            this.mnuEditUndo.XamlImageDefinition = BriveVik.Common.Resources.Undo;
            this.mnuEditUndo.Click += new System.EventHandler(this.mnuEditUndo_Click);
            //
            // mnuEditRedo
            //
            resources.ApplyResources(this.mnuEditRedo, "mnuEditRedo");
            this.mnuEditRedo.Name = "mnuEditRedo";
            this.mnuEditRedo.XamlImageDefinition = BriveVik.Common.Resources.Redo;
            this.mnuEditRedo.Click += new System.EventHandler(this.mnuEditRedo_Click);
            //
            // toolStripMenuItem2
            //
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
            //
            // mnuView
            //
            this.mnuView.Name = "mnuView";
            this.mnuView.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.mnuView, "mnuView");
            this.mnuView.DropDownOpening += new System.EventHandler(this.mnuView_DropDownOpening);
            //
            // mnuInsert
            //
            this.mnuInsert.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuInsertPage,
            this.mnuInsertNewMap,
            this.toolStripSeparatorElements});
            this.mnuInsert.Name = "mnuInsert";
            this.mnuInsert.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.mnuInsert, "mnuInsert");
            this.mnuInsert.DropDownOpening += new System.EventHandler(this.mnuInsert_DropDownOpening);
            //
            // mnuInsertPage
            //
            this.mnuInsertPage.Command = this.cmdInsertPage;
            resources.ApplyResources(this.mnuInsertPage, "mnuInsertPage");
            this.mnuInsertPage.Name = "mnuInsertPage";
            this.cmdInsertPage.Form = this;
            //
            // mnuInsertNewMap
            //
            this.mnuInsertNewMap.Command = this.cmdInsertMap;
            resources.ApplyResources(this.mnuInsertNewMap, "mnuInsertNewMap");
            this.mnuInsertNewMap.Name = "mnuInsertNewMap";
            this.cmdInsertMap.Form = this;
            //
            // toolStripSeparatorElements
            //
            this.toolStripSeparatorElements.Name = "toolStripSeparatorElements";
            this.toolStripSeparatorElements.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.toolStripSeparatorElements, "toolStripSeparatorElements");
            //
            // mnuData
            //
            this.mnuData.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuDataImport,
            this.mnuDataLinkTable,
            this.mnuDataNewView,
            this.toolStripSeparatorData,
            this.mnuDataCatalog,
            this.mnuDataManage,
            this.mnuDataRefresh});
            this.mnuData.Name = "mnuData";
            this.mnuData.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.mnuData, "mnuData");
            this.mnuData.DropDownOpening += new System.EventHandler(this.mnuData_DropDownOpening);
            //
            // mnuDataImport
            //
            this.mnuDataImport.Command = this.cmdDataImport;
            resources.ApplyResources(this.mnuDataImport, "mnuDataImport");
            this.mnuDataImport.Name = "mnuDataImport";
            this.cmdDataImport.Form = this;
            //
            // mnuDataLinkTable
            //
            this.mnuDataLinkTable.Command = this.cmdDataLink;
            resources.ApplyResources(this.mnuDataLinkTable, "mnuDataLinkTable");
            this.mnuDataLinkTable.Name = "mnuDataLinkTable";
            this.cmdDataLink.Form = this;
            //
            // mnuDataNewView
            //
            this.mnuDataNewView.Command = this.cmdDataCreateView;
            resources.ApplyResources(this.mnuDataNewView, "mnuDataNewView");
            this.mnuDataNewView.Name = "mnuDataNewView";
            this.cmdDataCreateView.Form = this;
            //
            // toolStripSeparatorData
            //
            this.toolStripSeparatorData.Name = "toolStripSeparatorData";
            this.toolStripSeparatorData.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.toolStripSeparatorData, "toolStripSeparatorData");
            //
            // mnuDataCatalog
            //
            this.mnuDataCatalog.Command = this.cmdDataCatalogCommand;
            resources.ApplyResources(this.mnuDataCatalog, "mnuDataCatalog");
            this.mnuDataCatalog.Name = "mnuDataCatalog";
            this.cmdDataCatalogCommand.Form = this;
            //
            // mnuDataManage
            //
            this.mnuDataManage.Command = this.cmdDataManageTables;
            resources.ApplyResources(this.mnuDataManage, "mnuDataManage");
            this.mnuDataManage.Name = "mnuDataManage";
            this.cmdDataManageTables.Form = this;
            //
            // mnuDataRefresh
            //
            this.mnuDataRefresh.Command = this.cmdDataRefresh;
            resources.ApplyResources(this.mnuDataRefresh, "mnuDataRefresh");
            this.mnuDataRefresh.Name = "mnuDataRefresh";
            this.cmdDataRefresh.Form = this;
            //
            // mnuAnalyse
            //
            this.mnuAnalyse.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.diesesMenüWirdZurLaufzeitGefülltToolStripMenuItem});
            this.mnuAnalyse.Name = "mnuAnalyse";
            this.mnuAnalyse.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.mnuAnalyse, "mnuAnalyse");
            this.mnuAnalyse.DropDownOpening += new System.EventHandler(this.mnuAnalyse_DropDownOpening);
            //
            // diesesMenüWirdZurLaufzeitGefülltToolStripMenuItem
            //
            this.diesesMenüWirdZurLaufzeitGefülltToolStripMenuItem.Name = "diesesMenüWirdZurLaufzeitGefülltToolStripMenuItem";
            resources.ApplyResources(this.diesesMenüWirdZurLaufzeitGefülltToolStripMenuItem, "diesesMenüWirdZurLaufzeitGefülltToolStripMenuItem");
            //
            // extrasToolStripMenuItem
            //
            this.extrasToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuExtrasInstallMaps,
            this.mnuChangeMapSource,
            this.mnuDocAufZoomautomatikUmstellen,
            this.mnuKoppeln,
            this.toolStripSeparator2,
            this.mnuProShowCredits,
            this.mnuProBuyCredits,
            this.mnuProProductInfo,
            this.toolStripSeparator12,
            this.mnuExtrasAddIns,
            this.mnuExtraSettings,
            this.mnuExtrasDebugSeparator,
            this.mnuReports,
            this.mnuExtrasDiagnose});
            this.extrasToolStripMenuItem.Name = "extrasToolStripMenuItem";
            this.extrasToolStripMenuItem.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.extrasToolStripMenuItem, "extrasToolStripMenuItem");
            this.extrasToolStripMenuItem.DropDownOpening += new System.EventHandler(this.extrasToolStripMenuItem_DropDownOpening);
            //
            // mnuExtrasInstallMaps
            //
            this.mnuExtrasInstallMaps.Command = this.cmdExtrasInstallMaps;
            resources.ApplyResources(this.mnuExtrasInstallMaps, "mnuExtrasInstallMaps");
            this.mnuExtrasInstallMaps.Name = "mnuExtrasInstallMaps";
            this.cmdExtrasInstallMaps.DefaultPage = BriveVik.Easymap.App.MainFormCommands.Extras.ExtrasInstallMaps.enumDefaultPage.pageDefault;
            this.cmdExtrasInstallMaps.Form = this;
            //
            // mnuChangeMapSource
            //
            this.mnuChangeMapSource.Command = this.cmdExtrasKartengrundlagenWechseln;
            resources.ApplyResources(this.mnuChangeMapSource, "mnuChangeMapSource");
            this.mnuChangeMapSource.Name = "mnuChangeMapSource";
            this.cmdExtrasKartengrundlagenWechseln.Form = this;
            //
            // mnuDocAufZoomautomatikUmstellen
            //
            this.mnuDocAufZoomautomatikUmstellen.Name = "mnuDocAufZoomautomatikUmstellen";
            resources.ApplyResources(this.mnuDocAufZoomautomatikUmstellen, "mnuDocAufZoomautomatikUmstellen");
            this.mnuDocAufZoomautomatikUmstellen.Click += new System.EventHandler(this.mnuDocAufZoomautomatikUmstellen_Click);
            //
            // mnuKoppeln
            //
            this.mnuKoppeln.Command = this.cmdExtrasKopplungen;
            resources.ApplyResources(this.mnuKoppeln, "mnuKoppeln");
            this.mnuKoppeln.Name = "mnuKoppeln";
            this.cmdExtrasKopplungen.Form = this;
            //
            // toolStripSeparator2
            //
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            //
            // mnuProShowCredits
            //
            this.mnuProShowCredits.Command = this.cmdShowProCredits;
            resources.ApplyResources(this.mnuProShowCredits, "mnuProShowCredits");
            this.mnuProShowCredits.Name = "mnuProShowCredits";
            this.cmdShowProCredits.Form = this;
            //
            // mnuProBuyCredits
            //
            this.mnuProBuyCredits.Command = this.cmdProBuyCredits;
            resources.ApplyResources(this.mnuProBuyCredits, "mnuProBuyCredits");
            this.mnuProBuyCredits.Name = "mnuProBuyCredits";
            this.cmdProBuyCredits.Form = this;
            //
            // mnuProProductInfo
            //
            this.mnuProProductInfo.Command = this.cmdProProductInfo;
            resources.ApplyResources(this.mnuProProductInfo, "mnuProProductInfo");
            this.mnuProProductInfo.Name = "mnuProProductInfo";
            this.cmdProProductInfo.Form = this;
            //
            // toolStripSeparator12
            //
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            this.toolStripSeparator12.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
            //
            // mnuExtrasAddIns
            //
            this.mnuExtrasAddIns.Command = this.cmdExtrasShowAddInsDialogs;
            resources.ApplyResources(this.mnuExtrasAddIns, "mnuExtrasAddIns");
            this.mnuExtrasAddIns.Name = "mnuExtrasAddIns";
            this.cmdExtrasShowAddInsDialogs.Form = this;
            //
            // mnuExtraSettings
            //
            this.mnuExtraSettings.Command = this.cmdExtrasEditGlobalSettingsCommand;
            resources.ApplyResources(this.mnuExtraSettings, "mnuExtraSettings");
            this.mnuExtraSettings.Name = "mnuExtraSettings";
            this.cmdExtrasEditGlobalSettingsCommand.Form = this;
            //
            // mnuExtrasDebugSeparator
            //
            this.mnuExtrasDebugSeparator.Name = "mnuExtrasDebugSeparator";
            this.mnuExtrasDebugSeparator.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.mnuExtrasDebugSeparator, "mnuExtrasDebugSeparator");
            //
            // mnuReports
            //
            this.mnuReports.Name = "mnuReports";
            resources.ApplyResources(this.mnuReports, "mnuReports");
            this.mnuReports.Click += new System.EventHandler(this.mnuReports_Click);
            //
            // mnuExtrasDiagnose
            //
            resources.ApplyResources(this.mnuExtrasDiagnose, "mnuExtrasDiagnose");
            this.mnuExtrasDiagnose.Name = "mnuExtrasDiagnose";
            //
            // mnuWindow
            //
            this.mnuWindow.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuWindowArrangeNormal,
            this.mnuWindowArrangeNormal2,
            this.toolStripSeparator15,
            this.mnuWindowArrangeAutoHideLeft,
            this.mnuWindowArrangeAutoHideRight,
            this.mnuWindowArrangeAutoHideAll,
            this.toolStripSeparator23,
            this.mnuWindowFensteranordnungen,
            this.mnuSymbolleisteSubmenu,
            this.toolStripSeparator21,
            this.mnuWindowShowKartengrundlagen,
            this.mnuWindowShowInhalt,
            this.mnuWindowShowAnalysen,
            this.mnuWindowShowObjekte,
            this.mnuWindowTables,
            this.mnuWindowEigenschaften,
            this.toolWindowMaßstabsbereiche,
            this.toolWindowDebug1,
            this.toolWindowDebug2,
            this.toolWindowDebug3});
            this.mnuWindow.Name = "mnuWindow";
            this.mnuWindow.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.mnuWindow, "mnuWindow");
            this.mnuWindow.DropDownOpening += new System.EventHandler(this.mnuWindow_DropDownOpening);
            //
            // mnuWindowArrangeNormal
            //
            this.mnuWindowArrangeNormal.Command = this.cmdArrangeNormal;
            resources.ApplyResources(this.mnuWindowArrangeNormal, "mnuWindowArrangeNormal");
            this.mnuWindowArrangeNormal.Name = "mnuWindowArrangeNormal";
            this.cmdArrangeNormal.Form = this;
            //
            // mnuWindowArrangeNormal2
            //
            this.mnuWindowArrangeNormal2.Command = this.cmdArrangeNormal2;
            resources.ApplyResources(this.mnuWindowArrangeNormal2, "mnuWindowArrangeNormal2");
            this.mnuWindowArrangeNormal2.Name = "mnuWindowArrangeNormal2";
            this.cmdArrangeNormal2.Form = this;
            //
            // toolStripSeparator15
            //
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            this.toolStripSeparator15.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.toolStripSeparator15, "toolStripSeparator15");
            //
            // mnuWindowArrangeAutoHideLeft
            //
            this.mnuWindowArrangeAutoHideLeft.Command = this.cmdArrangeAutoHideLeft;
            resources.ApplyResources(this.mnuWindowArrangeAutoHideLeft, "mnuWindowArrangeAutoHideLeft");
            this.mnuWindowArrangeAutoHideLeft.Name = "mnuWindowArrangeAutoHideLeft";
            this.cmdArrangeAutoHideLeft.Form = this;
            //
            // mnuWindowArrangeAutoHideRight
            //
            this.mnuWindowArrangeAutoHideRight.Command = this.cmdArrangeAutoHideRight;
            resources.ApplyResources(this.mnuWindowArrangeAutoHideRight, "mnuWindowArrangeAutoHideRight");
            this.mnuWindowArrangeAutoHideRight.Name = "mnuWindowArrangeAutoHideRight";
            this.cmdArrangeAutoHideRight.Form = this;
            //
            // mnuWindowArrangeAutoHideAll
            //
            this.mnuWindowArrangeAutoHideAll.Command = this.cmdArrangeAutoHideAll;
            resources.ApplyResources(this.mnuWindowArrangeAutoHideAll, "mnuWindowArrangeAutoHideAll");
            this.mnuWindowArrangeAutoHideAll.Name = "mnuWindowArrangeAutoHideAll";
            this.cmdArrangeAutoHideAll.Form = this;
            //
            // toolStripSeparator23
            //
            this.toolStripSeparator23.Name = "toolStripSeparator23";
            this.toolStripSeparator23.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.toolStripSeparator23, "toolStripSeparator23");
            //
            // mnuWindowFensteranordnungen
            //
            this.mnuWindowFensteranordnungen.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuWindowFensteranordungenSep,
            this.mnuWindowFensteranordnungenSpeichern,
            this.mnuWindowFensteranordnungenVerwalten});
            this.mnuWindowFensteranordnungen.Name = "mnuWindowFensteranordnungen";
            resources.ApplyResources(this.mnuWindowFensteranordnungen, "mnuWindowFensteranordnungen");
            this.mnuWindowFensteranordnungen.DropDownOpening += new System.EventHandler(this.mnuWindowFensteranordnungen_DropDownOpening);
            //
            // mnuWindowFensteranordungenSep
            //
            this.mnuWindowFensteranordungenSep.Name = "mnuWindowFensteranordungenSep";
            this.mnuWindowFensteranordungenSep.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.mnuWindowFensteranordungenSep, "mnuWindowFensteranordungenSep");
            //
            // mnuWindowFensteranordnungenSpeichern
            //
            this.mnuWindowFensteranordnungenSpeichern.Name = "mnuWindowFensteranordnungenSpeichern";
            resources.ApplyResources(this.mnuWindowFensteranordnungenSpeichern, "mnuWindowFensteranordnungenSpeichern");
            this.mnuWindowFensteranordnungenSpeichern.Click += new System.EventHandler(this.mnuWindowFensteranordnungenSpeichern_Click);
            //
            // mnuWindowFensteranordnungenVerwalten
            //
            this.mnuWindowFensteranordnungenVerwalten.Name = "mnuWindowFensteranordnungenVerwalten";
            resources.ApplyResources(this.mnuWindowFensteranordnungenVerwalten, "mnuWindowFensteranordnungenVerwalten");
            this.mnuWindowFensteranordnungenVerwalten.Click += new System.EventHandler(this.mnuWindowFensteranordnungenVerwalten_Click);
            //
            // mnuSymbolleisteSubmenu
            //
            this.mnuSymbolleisteSubmenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuWindowEditToolbar,
            this.mnuWindowResetToolbar});
            this.mnuSymbolleisteSubmenu.Name = "mnuSymbolleisteSubmenu";
            resources.ApplyResources(this.mnuSymbolleisteSubmenu, "mnuSymbolleisteSubmenu");
            //
            // mnuWindowEditToolbar
            //
            this.mnuWindowEditToolbar.Command = this.cmdWindowToolbarEditCommand;
            resources.ApplyResources(this.mnuWindowEditToolbar, "mnuWindowEditToolbar");
            this.mnuWindowEditToolbar.Name = "mnuWindowEditToolbar";
            //
            // mnuWindowResetToolbar
            //
            this.mnuWindowResetToolbar.Command = this.cmdWindowToolbarResetCommand;
            resources.ApplyResources(this.mnuWindowResetToolbar, "mnuWindowResetToolbar");
            this.mnuWindowResetToolbar.Name = "mnuWindowResetToolbar";
            //
            // toolStripSeparator21
            //
            this.toolStripSeparator21.Name = "toolStripSeparator21";
            this.toolStripSeparator21.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.toolStripSeparator21, "toolStripSeparator21");
            //
            // mnuWindowShowKartengrundlagen
            //
            this.mnuWindowShowKartengrundlagen.Command = this.cmdShowKartengrundlagen;
            resources.ApplyResources(this.mnuWindowShowKartengrundlagen, "mnuWindowShowKartengrundlagen");
            this.mnuWindowShowKartengrundlagen.Name = "mnuWindowShowKartengrundlagen";
            this.cmdShowKartengrundlagen.ActivateOnly = false;
            this.cmdShowKartengrundlagen.Form = this;
            //
            // mnuWindowShowInhalt
            //
            this.mnuWindowShowInhalt.Command = this.cmdShowInhalt;
            resources.ApplyResources(this.mnuWindowShowInhalt, "mnuWindowShowInhalt");
            this.mnuWindowShowInhalt.Name = "mnuWindowShowInhalt";
            this.cmdShowInhalt.ActivateOnly = false;
            this.cmdShowInhalt.Form = this;
            //
            // mnuWindowShowAnalysen
            //
            this.mnuWindowShowAnalysen.Command = this.cmdShowAnalysefenster;
            resources.ApplyResources(this.mnuWindowShowAnalysen, "mnuWindowShowAnalysen");
            this.mnuWindowShowAnalysen.Name = "mnuWindowShowAnalysen";
            this.cmdShowAnalysefenster.ActivateOnly = false;
            this.cmdShowAnalysefenster.Form = this;
            //
            // mnuWindowShowObjekte
            //
            this.mnuWindowShowObjekte.Command = this.cmdShowObjektfenster;
            resources.ApplyResources(this.mnuWindowShowObjekte, "mnuWindowShowObjekte");
            this.mnuWindowShowObjekte.Name = "mnuWindowShowObjekte";
            this.cmdShowObjektfenster.ActivateOnly = false;
            this.cmdShowObjektfenster.Form = this;
            //
            // mnuWindowTables
            //
            this.mnuWindowTables.Command = this.cmdShowTabellen;
            resources.ApplyResources(this.mnuWindowTables, "mnuWindowTables");
            this.mnuWindowTables.Name = "mnuWindowTables";
            this.cmdShowTabellen.ActivateOnly = false;
            this.cmdShowTabellen.Form = this;
            //
            // mnuWindowEigenschaften
            //
            this.mnuWindowEigenschaften.Command = this.cmdShowEigenschaften;
            resources.ApplyResources(this.mnuWindowEigenschaften, "mnuWindowEigenschaften");
            this.mnuWindowEigenschaften.Name = "mnuWindowEigenschaften";
            this.cmdShowEigenschaften.ActivateOnly = false;
            this.cmdShowEigenschaften.Form = this;
            //
            // toolWindowMaßstabsbereiche
            //
            this.toolWindowMaßstabsbereiche.Command = this.cmdShowMassstabsbereiche;
            resources.ApplyResources(this.toolWindowMaßstabsbereiche, "toolWindowMaßstabsbereiche");
            this.toolWindowMaßstabsbereiche.Name = "toolWindowMaßstabsbereiche";
            this.cmdShowMassstabsbereiche.ActivateOnly = false;
            this.cmdShowMassstabsbereiche.Form = this;
            //
            // toolWindowDebug1
            //
            this.toolWindowDebug1.Name = "toolWindowDebug1";
            this.toolWindowDebug1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.toolWindowDebug1, "toolWindowDebug1");
            //
            // toolWindowDebug2
            //
            this.toolWindowDebug2.Name = "toolWindowDebug2";
            resources.ApplyResources(this.toolWindowDebug2, "toolWindowDebug2");
            this.toolWindowDebug2.Click += new System.EventHandler(this.toolWindowDebug2_Click);
            //
            // toolWindowDebug3
            //
            this.toolWindowDebug3.Name = "toolWindowDebug3";
            resources.ApplyResources(this.toolWindowDebug3, "toolWindowDebug3");
            this.toolWindowDebug3.Click += new System.EventHandler(this.toolWindowDebug3_Click);
            //
            // mnuHelp
            //
            this.mnuHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuHelpShowWelcomeScreen,
            this.mnuShowHelp,
            this.aPIReferenceToolStripMenuItem,
            this.mnuHelpKontakt,
            this.mnuHelpSchulungen,
            this.mnuHelpLink2,
            this.toolStripSeparator6,
            this.mnuHelpQuickstart,
            this.mnuHelpVideoTutorials,
            this.mnuHelpWhatsNew,
            this.mnuHelpBeispiele,
            this.toolStripSeparator18,
            this.mnuHelpFindUpdates,
            this.mnuHelpInfo});
            this.mnuHelp.Name = "mnuHelp";
            this.mnuHelp.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.mnuHelp, "mnuHelp");
            this.mnuHelp.DropDownOpening += new System.EventHandler(this.mnuHelp_DropDownOpening);
            //
            // mnuHelpShowWelcomeScreen
            //
            this.mnuHelpShowWelcomeScreen.Name = "mnuHelpShowWelcomeScreen";
            resources.ApplyResources(this.mnuHelpShowWelcomeScreen, "mnuHelpShowWelcomeScreen");
            this.mnuHelpShowWelcomeScreen.Click += new System.EventHandler(this.toolHelpShowWelcomeScreen_Click);
            //
            // mnuShowHelp
            //
            resources.ApplyResources(this.mnuShowHelp, "mnuShowHelp");
            this.mnuShowHelp.Name = "mnuShowHelp";
            this.mnuShowHelp.XamlImageDefinition = BriveVik.Common.Resources.Help;
            this.mnuShowHelp.Click += new System.EventHandler(this.showHelpMenuItem_Click);
            //
            // aPIReferenceToolStripMenuItem
            //
            resources.ApplyResources(this.aPIReferenceToolStripMenuItem, "aPIReferenceToolStripMenuItem");
            this.aPIReferenceToolStripMenuItem.Name = "aPIReferenceToolStripMenuItem";
            this.aPIReferenceToolStripMenuItem.XamlImageDefinition = BriveVik.Common.Resources.Help;
            this.aPIReferenceToolStripMenuItem.Click += new System.EventHandler(this.mnuHelpApiReference_Click);
            //
            // mnuHelpKontakt
            //
            resources.ApplyResources(this.mnuHelpKontakt, "mnuHelpKontakt");
            this.mnuHelpKontakt.Name = "mnuHelpKontakt";
            this.mnuHelpKontakt.Click += new System.EventHandler(this.mnuHelpKontakt_Click);
            //
            // mnuHelpSchulungen
            //
            this.mnuHelpSchulungen.Command = this.cmdOpenWebsiteSchulung;
            resources.ApplyResources(this.mnuHelpSchulungen, "mnuHelpSchulungen");
            this.mnuHelpSchulungen.Name = "mnuHelpSchulungen";
            this.cmdOpenWebsiteSchulung.Form = this;
            resources.ApplyResources(this.cmdOpenWebsiteSchulung, "cmdOpenWebsiteSchulung");
            this.cmdOpenWebsiteSchulung.URL = null;
            //
            // mnuHelpLink2
            //
            this.mnuHelpLink2.Command = this.cmdOpenEasymapSoftware;
            resources.ApplyResources(this.mnuHelpLink2, "mnuHelpLink2");
            this.mnuHelpLink2.Name = "mnuHelpLink2";
            this.cmdOpenEasymapSoftware.Form = this;
            resources.ApplyResources(this.cmdOpenEasymapSoftware, "cmdOpenEasymapSoftware");
            this.cmdOpenEasymapSoftware.URL = null;
            //
            // toolStripSeparator6
            //
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            //
            // mnuHelpQuickstart
            //
            resources.ApplyResources(this.mnuHelpQuickstart, "mnuHelpQuickstart");
            this.mnuHelpQuickstart.Name = "mnuHelpQuickstart";
            this.mnuHelpQuickstart.Click += new System.EventHandler(this.mnuHelpQuickstart_Click);
            //
            // mnuHelpVideoTutorials
            //
            resources.ApplyResources(this.mnuHelpVideoTutorials, "mnuHelpVideoTutorials");
            this.mnuHelpVideoTutorials.Name = "mnuHelpVideoTutorials";
            this.mnuHelpVideoTutorials.XamlImageDefinition = BriveVik.Common.Resources.Videotutorials;
            this.mnuHelpVideoTutorials.Click += new System.EventHandler(this.mnuHelpVideoTutorials_Click);
            //
            // mnuHelpWhatsNew
            //
            resources.ApplyResources(this.mnuHelpWhatsNew, "mnuHelpWhatsNew");
            this.mnuHelpWhatsNew.Name = "mnuHelpWhatsNew";
            this.mnuHelpWhatsNew.Click += new System.EventHandler(this.mnuHelpWhatsNew_Click);
            //
            // mnuHelpBeispiele
            //
            this.mnuHelpBeispiele.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuHelpBeispieleNo,
            this.mnuHelpSamplesSeperator,
            this.mnuHelpSamplesXplorer});
            resources.ApplyResources(this.mnuHelpBeispiele, "mnuHelpBeispiele");
            this.mnuHelpBeispiele.Name = "mnuHelpBeispiele";
            this.mnuHelpBeispiele.DropDownOpening += new System.EventHandler(this.mnuHelpBeispiele_DropDownOpening);
            //
            // mnuHelpBeispieleNo
            //
            resources.ApplyResources(this.mnuHelpBeispieleNo, "mnuHelpBeispieleNo");
            this.mnuHelpBeispieleNo.Name = "mnuHelpBeispieleNo";
            //
            // mnuHelpSamplesSeperator
            //
            this.mnuHelpSamplesSeperator.Name = "mnuHelpSamplesSeperator";
            this.mnuHelpSamplesSeperator.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.mnuHelpSamplesSeperator, "mnuHelpSamplesSeperator");
            //
            // mnuHelpSamplesXplorer
            //
            resources.ApplyResources(this.mnuHelpSamplesXplorer, "mnuHelpSamplesXplorer");
            this.mnuHelpSamplesXplorer.Name = "mnuHelpSamplesXplorer";
            this.mnuHelpSamplesXplorer.Click += new System.EventHandler(this.mnuHelpSampleEasyMapXplorer_Click);
            //
            // toolStripSeparator18
            //
            this.toolStripSeparator18.Name = "toolStripSeparator18";
            this.toolStripSeparator18.Padding = new System.Windows.Forms.Padding(0, 1, 0, 1);
            resources.ApplyResources(this.toolStripSeparator18, "toolStripSeparator18");
            //
            // mnuHelpFindUpdates
            //
            this.mnuHelpFindUpdates.Command = this.cmdUpdatesPruefen;
            resources.ApplyResources(this.mnuHelpFindUpdates, "mnuHelpFindUpdates");
            this.mnuHelpFindUpdates.Name = "mnuHelpFindUpdates";
            this.cmdUpdatesPruefen.Form = this;
            //
            // mnuHelpInfo
            //
            this.mnuHelpInfo.Command = this.cmdShowAppInfos;
            resources.ApplyResources(this.mnuHelpInfo, "mnuHelpInfo");
            this.mnuHelpInfo.Name = "mnuHelpInfo";
            this.cmdShowAppInfos.Form = this;
            //
            // statusStrip
            //
            resources.ApplyResources(this.statusStrip, "statusStrip");
            this.statusStrip.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.statusStrip.ForeColor = System.Drawing.Color.Black;
            this.statusStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolProgress,
            this.toolStatusText,
            this.toolProgressBackground,
            this.toolStatusTextBackground,
            this.toolStripStatusSpacer,
            this.toolStatusMouseInfo,
            this.statusBarButtonArrangeNormal,
            this.statusBarButtonArrangeNormal2,
            this.statusBarButtonArrangeAutoHideAll,
            this.statusBarButtonArrangeAutoHideLeft,
            this.statusBarButtonArrangeAutoHideRight});
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this.statusStrip.ShowItemToolTips = true;
            this.statusStrip.ItemAdded += new ToolStripItemEventHandler(this.statusStrip_ItemsChanged);
            this.statusStrip.ItemRemoved += new ToolStripItemEventHandler(this.statusStrip_ItemsChanged);
            //
            // toolProgress
            //
            resources.ApplyResources(this.toolProgress, "toolProgress");
            this.toolProgress.BackColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.toolProgress.ForeColor = System.Drawing.Color.Black;
            this.toolProgress.Margin = new System.Windows.Forms.Padding(1, 5, 1, 5);
            this.toolProgress.Name = "toolProgress";
            //
            // toolStatusText
            //
            this.toolStatusText.Name = "toolStatusText";
            resources.ApplyResources(this.toolStatusText, "toolStatusText");
            this.toolStatusText.Spring = true;
            //
            // toolProgressBackground
            //
            resources.ApplyResources(this.toolProgressBackground, "toolProgressBackground");
            this.toolProgressBackground.Margin = new System.Windows.Forms.Padding(1, 5, 1, 5);
            this.toolProgressBackground.Name = "toolProgressBackground";
            //
            // toolStatusTextBackground
            //
            this.toolStatusTextBackground.Name = "toolStatusTextBackground";
            resources.ApplyResources(this.toolStatusTextBackground, "toolStatusTextBackground");
            //
            // toolStripStatusSpacer
            //
            this.toolStripStatusSpacer.Name = "toolStripStatusSpacer";
            resources.ApplyResources(this.toolStripStatusSpacer, "toolStripStatusSpacer");
            this.toolStripStatusSpacer.Spring = true;
            //
            // toolStatusMouseInfo
            //
            resources.ApplyResources(this.toolStatusMouseInfo, "toolStatusMouseInfo");
            this.toolStatusMouseInfo.Name = "toolStatusMouseInfo";
            //
            // statusBarButtonArrangeNormal
            //
            this.statusBarButtonArrangeNormal.Command = this.cmdArrangeNormal;
            this.statusBarButtonArrangeNormal.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.statusBarButtonArrangeNormal, "statusBarButtonArrangeNormal");
            this.statusBarButtonArrangeNormal.Name = "statusBarButtonArrangeNormal";
            this.statusBarButtonArrangeNormal.Tag = this.cmdArrangeNormal;
            //
            // statusBarButtonArrangeNormal2
            //
            this.statusBarButtonArrangeNormal2.Command = this.cmdArrangeNormal2;
            this.statusBarButtonArrangeNormal2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.statusBarButtonArrangeNormal2, "statusBarButtonArrangeNormal2");
            this.statusBarButtonArrangeNormal2.Name = "statusBarButtonArrangeNormal2";
            this.statusBarButtonArrangeNormal2.Tag = this.cmdArrangeNormal2;
            //
            // statusBarButtonArrangeAutoHideAll
            //
            this.statusBarButtonArrangeAutoHideAll.Command = this.cmdArrangeAutoHideAll;
            this.statusBarButtonArrangeAutoHideAll.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.statusBarButtonArrangeAutoHideAll, "statusBarButtonArrangeAutoHideAll");
            this.statusBarButtonArrangeAutoHideAll.Name = "statusBarButtonArrangeAutoHideAll";
            this.statusBarButtonArrangeAutoHideAll.Tag = this.cmdArrangeAutoHideAll;
            //
            // statusBarButtonArrangeAutoHideLeft
            //
            this.statusBarButtonArrangeAutoHideLeft.Command = this.cmdArrangeAutoHideLeft;
            this.statusBarButtonArrangeAutoHideLeft.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.statusBarButtonArrangeAutoHideLeft, "statusBarButtonArrangeAutoHideLeft");
            this.statusBarButtonArrangeAutoHideLeft.Name = "statusBarButtonArrangeAutoHideLeft";
            this.statusBarButtonArrangeAutoHideLeft.Tag = this.cmdArrangeAutoHideLeft;
            //
            // statusBarButtonArrangeAutoHideRight
            //
            this.statusBarButtonArrangeAutoHideRight.Command = this.cmdArrangeAutoHideRight;
            this.statusBarButtonArrangeAutoHideRight.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.statusBarButtonArrangeAutoHideRight, "statusBarButtonArrangeAutoHideRight");
            this.statusBarButtonArrangeAutoHideRight.Name = "statusBarButtonArrangeAutoHideRight";
            this.statusBarButtonArrangeAutoHideRight.Tag = this.cmdArrangeAutoHideRight;
            //
            // hoverDropDown
            //
            this.hoverDropDown.HoverOpenEnabled = false;
            this.hoverDropDown.MenuStrip = this.menuStrip;
            //
            // textboxQuickSearchConnector1
            //
            this.textboxQuickSearchConnector1.ToolStripTextBox = this.toolStripTextBoxQuickSearch;
            //
            // toolStripTextBoxQuickSearch
            //
            this.toolStripTextBoxQuickSearch.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            resources.ApplyResources(this.toolStripTextBoxQuickSearch, "toolStripTextBoxQuickSearch");
            this.toolStripTextBoxQuickSearch.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
            this.toolStripTextBoxQuickSearch.MergeIndex = 131;
            this.toolStripTextBoxQuickSearch.Name = "toolStripTextBoxQuickSearch";
            this.toolStripTextBoxQuickSearch.Padding = new System.Windows.Forms.Padding(1);
            //
            // menuCommandAutoUpdater1
            //
            this.menuCommandAutoUpdater1.MenuStrip = this.menuStrip;
            this.menuCommandAutoUpdater1.UpdateParentWindow = this;
            //
            // toolbarTriggeredUpdater2
            //
            this.toolbarTriggeredUpdater2.Toolbar = this.statusStrip;
            this.toolbarTriggeredUpdater2.UpdateParentWindow = this;
            //
            // toolStripSymbolleiste
            //
            this.toolStripSymbolleiste.ContextMenuStrip = this.contextMenuStripToolbar;
            this.toolStripSymbolleiste.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolEditUndo,
            this.toolEditRedo,
            this.toolStripComboBoxSelectionTarget,
            this.toolStripTextBoxQuickSearch,
            this.toolFeed});
            resources.ApplyResources(this.toolStripSymbolleiste, "toolStripSymbolleiste");
            this.toolStripSymbolleiste.Name = "toolStripSymbolleiste";
            //
            // toolEditUndo
            //
            this.toolEditUndo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolEditUndo, "toolEditUndo");
            this.toolEditUndo.MergeIndex = 100;
            this.toolEditUndo.Name = "toolEditUndo";
            this.toolEditUndo.Padding = new System.Windows.Forms.Padding(1);
            this.toolEditUndo.XamlImageDefinition = BriveVik.Common.Resources.Undo;
            this.toolEditUndo.ButtonClick += new System.EventHandler(this.mnuEditUndo_Click);
            this.toolEditUndo.DropDownOpening += new System.EventHandler(this.toolUndo_DropDownOpening);
            //
            // toolEditRedo
            //
            this.toolEditRedo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolEditRedo, "toolEditRedo");
            this.toolEditRedo.MergeIndex = 101;
            this.toolEditRedo.Name = "toolEditRedo";
            this.toolEditRedo.Padding = new System.Windows.Forms.Padding(1);
            this.toolEditRedo.XamlImageDefinition = BriveVik.Common.Resources.Redo;
            this.toolEditRedo.ButtonClick += new System.EventHandler(this.mnuEditRedo_Click);
            this.toolEditRedo.DropDownOpening += new System.EventHandler(this.toolUndo_DropDownOpening);
            //
            // toolStripComboBoxSelectionTarget
            //
            this.toolStripComboBoxSelectionTarget.DropDownWidth = 180;
            resources.ApplyResources(this.toolStripComboBoxSelectionTarget, "toolStripComboBoxSelectionTarget");
            this.toolStripComboBoxSelectionTarget.Margin = new System.Windows.Forms.Padding(1);
            this.toolStripComboBoxSelectionTarget.MergeIndex = 160;
            this.toolStripComboBoxSelectionTarget.Name = "toolStripComboBoxSelectionTarget";
            this.toolStripComboBoxSelectionTarget.Padding = new System.Windows.Forms.Padding(1);
            this.toolStripComboBoxSelectionTarget.PreferredWidth = 180;
            //
            // toolFeed
            //
            this.toolFeed.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolFeed.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolFeed.DropDownDirection = System.Windows.Forms.ToolStripDropDownDirection.BelowLeft;
            resources.ApplyResources(this.toolFeed, "toolFeed");
            this.toolFeed.MergeIndex = 129;
            this.toolFeed.Name = "toolFeed";
            this.toolFeed.Padding = new System.Windows.Forms.Padding(1);
            this.toolFeed.ShowDropDownArrow = false;
            //
            // cmdEditCopy
            //
            this.cmdEditCopy.FixedMapView = null;
            this.cmdEditCopy.Form = this;
            //
            // cmdEditPaste
            //
            this.cmdEditPaste.FixedMapView = null;
            this.cmdEditPaste.Form = this;
            //
            // cmdEditPasteContents
            //
            this.cmdEditPasteContents.FixedMapView = null;
            this.cmdEditPasteContents.Form = this;
            //
            // toolbarTriggeredUpdater1
            //
            this.toolbarTriggeredUpdater1.Toolbar = this.toolStripSymbolleiste;
            this.toolbarTriggeredUpdater1.UpdateParentWindow = this;
            //
            // cmdOpenSamplesDirectory
            //
            this.cmdOpenSamplesDirectory.FolderName = null;
            this.cmdOpenSamplesDirectory.Form = this;
            //
            // MainForm
            //
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.contentContainerControl);
            this.Controls.Add(this.toolStripSymbolleiste);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.menuStrip);
            this.HelpButton = true;
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.TitleAlignment = System.Windows.Forms.HorizontalAlignment.Center;
            this.TitleBarBackColor = System.Drawing.Color.FromArgb(192, 0, 0);
            this.TitleBarForeColor = System.Drawing.Color.White;
            this.Activated += new System.EventHandler(this.MainForm_Activated);
            this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.MainForm_Closed);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.MainForm_DragDrop);
            this.DragOver += new System.Windows.Forms.DragEventHandler(this.MainForm_DragOver);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
            this.contentContainerControl.ResumeLayout(false);
            this.contextMenuStripToolbar.ResumeLayout(false);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.toolStripSymbolleiste.ResumeLayout(false);
            this.toolStripSymbolleiste.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
