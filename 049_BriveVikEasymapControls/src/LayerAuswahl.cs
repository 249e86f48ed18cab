using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security;
using System.Windows.Forms;
using System.Xml;

using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.ComponentModel;
using BriveVik.Common.Controls.DragDrop;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.VistaBridge;
using BriveVik.Common.Help;
using BriveVik.Common.Logging;
using BriveVik.Common.Utilities;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.Controls.Properties;
using BriveVik.Easymap.Controls.Toolstrips;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using BriveVik.Maps.Providers.Winforms.MapBrowserControls;
using BriveVik.Services;
using BriveVik.Theming.Winforms;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.Utilities.UI_Helper.MRUList;
using BriveVik.WindowlessComponents.Special.Special;
using BriveVik.WindowlessComponents.Special.Special.Factories;
using Resources = BriveVik.Easymap.Controls.Properties.Resources;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Easymap.Controls
{
    using Point = System.Drawing.Point;
    using Size = System.Drawing.Size;
    using Rectangle = System.Drawing.Rectangle;
    [ToolboxBitmap(typeof(LayerAuswahl), "Resources.Kartengrundlagen.png")]
    [LTHelp("LayerAuswahl")]
    [ToolboxItem(false)]
    public partial class LayerAuswahl : LTComponentUserControl, System.Xml.Serialization.IXmlSerializable
    {
        private string m_DefaultText;

        /// <summary>
        ///  Der zuletzt geladenen Pfad für Serialisierung
        /// </summary>
        string savedPath;

        /// <summary>
        /// Merkt sich, ob die Ebenen des Kartengrundlagenfensters ein gültiges Verzeichnis haben.
        /// </summary>
        bool m_Loaded;

        private int _delayInitialization = 0;
        private bool _isInitialized;

        // The TreeNode being dragged
        private TreeNode dragDropNode = null;
        // The Rectangle used to determine whether to drag the node
        private Rectangle dragBox = Rectangle.Empty;

        private bool selectedIndexChanging = false;
        private System.ComponentModel.IContainer components;
        private EMToolbar toolStrip1;
        private XamlToolStripButton btnReload;
        private MapSelectionTree melraniaEbenenSelector21;
        private System.Windows.Forms.ToolStripComboBox cmbFolders;
        private XamlToolStripButton btnOpenFolder;
        private System.Windows.Forms.Label lblNothing;
        private MRUList mruList1;
        private ToolTip toolTip1;
        private LocalizedText locTextBrowseFolderDlgTitle;
        private LocalizedText locTextFmtFolderNichtGefunden;
        private LocalizedText locTextLinkEffect;
        private LocalizedText locTextNoneEffect;
        private XamlToolStripButton btnBrowseFolder;
        private LinkLabel lnkMapCatalog;

        /// <summary>
        /// Initializes a new instance of the <see cref="LayerAuswahl"/> class.
        /// </summary>
        public LayerAuswahl()
        {
            InitializeComponent();
            m_DefaultText = lblNothing.Text;
            melraniaEbenenSelector21.BrowseStart += new EventHandler(melraniaEbenenSelector21_BrowseStart);
            melraniaEbenenSelector21.BrowseFinish += new EventHandler(melraniaEbenenSelector21_BrowseFinish);
            melraniaEbenenSelector21.NodeInsert += new EventHandler(melraniaEbenenSelector21_NodeInsert);

            melraniaEbenenSelector21.BrowseContextFactory = this.CreateBrowseContext;

            // The recent folder list is loaded before Initialize fills the combo from it on the
            // first paint.
            mruList1.Load();
        }

        static LayerAuswahl()
        {
            AmbientColorTheming.SetCustomThemingCompletedHandler(
                            typeof(LayerAuswahl),
                            ApplyColors);
        }

        private static void ApplyColors(Control c,
                                       ApplyColorSchemeArgs args)
        {
            // The theming handler is registered per type, so any other control passed in is
            // ignored.
            var self = c as LayerAuswahl;
            if (self is null)
                return;

            // The link takes the toolbar's background so that it blends in with the bar after a
            // theme change.
            self.lnkMapCatalog.BackColor = self.toolStrip1.BackColor;
            self.lnkMapCatalog.ForeColor = args.ColorScheme.Tabs.Focused.Foreground;
            self.lnkMapCatalog.LinkColor = args.ColorScheme.Tabs.Focused.Foreground;
            self.lnkMapCatalog.ActiveLinkColor = args.ColorScheme.Tabs.Focused.Foreground;
        }

        protected override void Dispose(bool disposing)
        {
            // The events are cleared even when disposing is false, so any subscribers still
            // attached no longer keep this control alive.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Setting all events to null, because it is possible,
            // that there are still subscribed, which would otherwise prevent
            // garbage collection for us.
            BeforeDragDrop = null;
            CurrentFolderChanged = null;
            InsertNode = null;
            MapCatalogLinkClicked = null;
            base.Dispose(disposing);
        }

        protected IBrowseContext CreateBrowseContext()
        {
            SqLiteBrowseContext result = new SqLiteBrowseContext();
            return result;
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
        }

        /// <summary>
        /// The text that appears in the window tab.
        /// </summary>
        public override string Caption
        {
            get
            {
                return Resources.txtKartengrundlagen;
            }
            set
            {
            }
        }

        /// <summary>
        /// Holt oder setzt das aktuelle Verzeichnis für die Kartengrundlagen.
        /// Bei Zuweisung von null oder nicht existierendem Verzeichnis wird das
        /// da das Standardverzeichnis gesetzt.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CurrentFolder
        {
            get
            {
                // The default search path entry is reported as null, the same meaning
                // LoadDirectory gives it, so callers never see the localized display text as a
                // path.
                if (cmbFolders.Text == Resources.StdLayerSearchPath)
                {
                    return null;
                }
                return cmbFolders.Text;
            }
            set
            {
                if (DesignMode)
                {
                    return;
                }
                // Null, empty or missing folders fall back to the default search path instead of
                // showing a not-found message.
                if (string.IsNullOrEmpty(value) || !System.IO.Directory.Exists(value))
                {
                    SelectFolder(Resources.StdLayerSearchPath);
                }
                else
                {
                    SelectFolder(value);
                }
                // LoadDirectory runs in both branches, so this setter both selects and lists the
                // folder.
                LoadDirectory();
            }
        }

        /// <summary>
        /// Holt das Kindsteuerelement, was die Selection auf den Ebenen ermöglicht.
        /// </summary>
        public MapSelectionTree SelectorCtrl
        {
            get
            { return melraniaEbenenSelector21; }
        }

        /// <summary>
        /// Holt oder setzt den ServiceProvider.
        /// Über den ServiceProvider wird auch die Zuordnung der Kartegrundlagen
        /// zu den PhysicalMappen geregelt.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IServiceProvider ServiceProvider
        {
            get
            { return melraniaEbenenSelector21.ServiceProvider; }
            set
            { melraniaEbenenSelector21.ServiceProvider = value; }
        }

        /// <summary>
        /// Holt die Combobox, die die Verzeichnisse zeigt.
        /// </summary>
        public ComboBox DirectoryComboBox
        {
            get
            { return cmbFolders.ComboBox; }
        }

#pragma warning disable 1591
        bool m_EnableDragDrop = true;

        public bool EnableDragDrop
        {
            get
            {
                return m_EnableDragDrop;
            }
            set
            {
                m_EnableDragDrop = value;
                if (!m_EnableDragDrop)
                {
                    // Turning drag and drop off also removes the tree's hint tooltip; turning it
                    // back on does not restore it.
                    toolTip1.SetToolTip(SelectorCtrl, null);
                }
            }
        }
#pragma warning restore 1591

        private void melraniaEbenenSelector21_NodeInsert(object sender, EventArgs e)
        {
            UpdateNothing();
        }

        private void melraniaEbenenSelector21_BrowseFinish(object sender, EventArgs e)
        {
            UpdateNothing();
            toolStrip1.Enabled = true;
        }

        private void melraniaEbenenSelector21_BrowseStart(object sender, EventArgs e)
        {
            UpdateNothing();
            toolStrip1.Enabled = false;
        }

        /// <summary>
        /// Führt die Auflistung der Karten neu durch und löscht vorher optional den Cache.
        /// </summary>
        /// <param name="clearCache">
        /// if set to <see langword="true"/> Der Cache wird geleert, das dauert aber sehr viel länger.
        /// </param>
        public void ReloadMaps(bool clearCache)
        {
            SelectFolder(this.cmbFolders.Text);
            if (clearCache)
            {
                using (SqLiteBrowseContext ctx = new SqLiteBrowseContext())
                {
                    ctx.Clear();
                }
            }

            LoadDirectory(clearCache);

        }

        private void toolReload_Click(object sender, EventArgs e)
        {
            // Despite the variable name, the test is for the Control key, so Ctrl+click on reload
            // clears the SqLite browse cache before listing again; a plain click reuses the cache.
            bool shiftPressed = (ModifierKeys & Keys.Control) == Keys.Control;
            this.ReloadMaps(shiftPressed);
        }

        /// <summary>
        /// Holt oder setzt die Fabrik für die Bereitstellung der geografischen Ebenen.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GeographicLayerFactory GeographiclayerFactory
        {
            get { return this.m_GeographicLayerFactory; }
            set { this.m_GeographicLayerFactory = value; }
        }

#pragma warning restore 1591

        /// <summary>
        /// Die Grundeinstellung geht verloren, wenn man das Programm
        /// mit den Grundeinstellungen aktualisiert,
        /// das heißt die im Programm fest eingestellten Vorgaben.
        /// </summary>
        public void InitDefaults()
        {
            savedPath = null;
        }

        GeographicLayerFactory m_GeographicLayerFactory = new GeographicLayerFactory();

        private void LayerAuswahl_Load(object sender, EventArgs e)
        {
            if (DesignMode)
                return;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Initialize();
            base.OnPaint(e);
        }

        /// <summary>
        /// Under Mono (X11) a control that its children cover entirely (the tree fills it) gets no
        /// paint, so showing it starts the initialization as well.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible && IsHandleCreated)
            {
                Initialize();
            }
        }

        /// <summary>
        /// Die Bindung an das Filesystem wird reduziert.
        /// </summary>
        public void BeginDelayInitialization()
        {
            // This is a counter, so nested Begin and End pairs are allowed; each Begin needs
            // exactly one End.
            _delayInitialization++;
        }

        /// <summary>
        /// Nach dem Aufruf von BeginDelayInitialization versucht diese Routine
        /// die aufgelaufenenen Initialisierungen ganz schnell zu erledigen.
        /// </summary>
        public void EndDelayInitialization()
        {
            // An extra End takes the counter below zero, and Initialize then only runs once later
            // Begin calls bring it back up to zero.
            _delayInitialization--;
            if (_delayInitialization == 0)
            {
                Initialize();
            }
        }

        /// <summary>
        /// Führt initiale Ladebewegungen durch, wenn sie überhaupt
        /// noch nicht gemacht wurden.
        /// </summary>
        public void Initialize()
        {
            // Initialize is called on every paint, so it runs at most once; while
            // BeginDelayInitialization calls outnumber EndDelayInitialization calls it does
            // nothing, and the last EndDelayInitialization runs it.
            if (_delayInitialization > 0)
            {
                return;
            }
            if (IsDisposed || _isInitialized)
            { return; }
            _isInitialized = true;

            // The combo text from before the refill is kept so that a saved workspace path
            // replaces only an empty text or the default entry, not a folder set explicitly
            // through CurrentFolder.
            string smerken = cmbFolders.Text;
            selectedIndexChanging = true;
            try
            {
                FillFolderCombo();

                if (!string.IsNullOrEmpty(savedPath))
                {
                    if (string.IsNullOrEmpty(smerken) || smerken == Resources.StdLayerSearchPath)
                    {
                        this.cmbFolders.Text = savedPath;
                    }
                }
                if (string.IsNullOrEmpty(cmbFolders.Text))
                {
                    // Index 0 is always the default search path entry, because FillFolderCombo
                    // adds it before the recent folders.
                    cmbFolders.SelectedIndex = 0;
                }
            }
            finally
            {
                selectedIndexChanging = false;
            }

            m_Loaded = true;

            LoadDirectory();
        }

        private void FillFolderCombo()
        {
            // Clearing the items can also clear the editable text, so it is kept here and put back
            // after the refill.
            string smerken = this.cmbFolders.Text;
            this.cmbFolders.Items.Clear();
            this.cmbFolders.Items.Add(Resources.StdLayerSearchPath);
            foreach (IMRUItem item in mruList1.Items)
            {
                this.cmbFolders.Items.Add(item.Filename);
            }
            this.cmbFolders.Text = smerken;
        }

        private void melraniaEbenenSelector21_MouseDown(object sender, MouseEventArgs e)
        {
            // The drag box is reset on every press, so a press outside any node, or with another
            // button, can never start a drag from an earlier press.
            dragBox = Rectangle.Empty;
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {

                // If the mouse moves outside the rectangle, start the drag.
                TreeViewHitTestInfo info = melraniaEbenenSelector21.HitTest(e.Location);
                if (info.Node == null)
                {
                    return;
                }
                dragDropNode = info.Node;
                // The box is centered on the press point with the system drag size, so a drag
                // starts only after the mouse leaves it, and small jitters during a click never
                // start one.
                Size dragSize = HighDPIExtensionMethods.DragSize;
                // Create a rectangle using the DragSize, with the mouse position being
                // at the center of the rectangle.
                dragBox = new Rectangle(
                            new Point(e.X - (dragSize.Width / 2),
                                      e.Y - (dragSize.Height / 2)),
                      dragSize);

            }
        }

        /// <summary>
        /// Raised before an element of the layerauswahl is being dragged.
        /// during the event factory properties for dragdrop can be specified.
        /// </summary>
        public event EventHandler BeforeDragDrop;

        private void RaiseBeforeDragDrop(object factory)
        {
            BeforeDragDrop?.Invoke(factory, EventArgs.Empty);
        }

        /// <summary>
        /// Get the factory for a given node.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns>The factory for the node.</returns>
        public ElementFactory GetFactoryForNode(TreeNode node)
        {
            BrowseResult br = melraniaEbenenSelector21.GetBrowseResult(node);
            IPhysicalMapConnectionString factory = melraniaEbenenSelector21.GetFactory(node);
            // A node without a connection string, such as a folder node, yields null, and
            // MouseMove then starts no drag.
            if (String.IsNullOrEmpty(br?.connectionString))
            {
                return null;
            }
            else if (factory != null)
            {
                // If the selector's factory is not an ElementFactory, this returns null and no
                // drag starts.
                return factory as ElementFactory;
            }
            else
            {
                // The single shared m_GeographicLayerFactory is reinitialized from each browse
                // result, so a factory returned earlier changes when the next node is asked for.
                m_GeographicLayerFactory.InitFromBrowseResult(br);
                return m_GeographicLayerFactory;
            }
        }

        private void DoDragDrop(ElementFactory factory, TreeNode tn)
        {
            if (tn == null || tn.TreeView == null)
                return;

            var dragdropOperation = new DragDropOperation();

            // A node with no image index drags without a picture.
            dragdropOperation.Image = tn.ImageIndex < 0 ? null : tn.TreeView.ImageList.Images[tn.ImageIndex].FromGDI() as IBitmap;
            dragdropOperation.ElementCaption = tn.Text;
            dragdropOperation.LinkEffectText = locTextLinkEffect;
            dragdropOperation.NoneEffectText = locTextNoneEffect;

            using (var telemetryOperation = Telemetry.StartOperation("Layerauswahl.DoDragDrop"))
            {
                telemetryOperation.Properties["LayerCaption"] = tn.Text;
                Telemetry.LogAction("KarteEinfügen:DragDropKartengrundlagenfenster");
                var result = dragdropOperation.DoDragDrop(melraniaEbenenSelector21, factory, DragDropEffects.Link);
                telemetryOperation.Properties["DragDropEffect"] = result.ToString();
                
            }
        }

        private void melraniaEbenenSelector21_MouseMove(object sender, MouseEventArgs e)
        {
            if (!m_EnableDragDrop)
                return;

            // dragDropNode is the node under the original press, not the node under the moved
            // mouse.
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left &&
                       !dragBox.IsEmpty && !dragBox.Contains(e.Location))
            {
                var factory = GetFactoryForNode(dragDropNode);
                if (factory != null)
                {
                    // Handlers of BeforeDragDrop get the factory as sender and can adjust it
                    // before the drag starts.
                    RaiseBeforeDragDrop(factory);
                    DoDragDrop(factory, dragDropNode);
                }
            }
        }

        private void melraniaEbenenSelector21_MouseUp(object sender, MouseEventArgs e)
        {
            dragDropNode = null;
            dragBox = Rectangle.Empty;
        }

        private void SelectFolder(string folder)
        {
            // The previous guard value is saved and restored instead of cleared, so a call from
            // inside cmbFolders_SelectedIndexChanged or Initialize leaves their guard set until
            // they finish themselves.
            bool selindex = selectedIndexChanging;
            selectedIndexChanging = true;
            try
            {
                if (folder == Resources.StdLayerSearchPath)
                {
                    this.cmbFolders.ToolTipText = SearchPath.Current.CurrentGeoPath;
                }
                if (!string.IsNullOrEmpty(folder) && (folder != Resources.StdLayerSearchPath))
                {
                    // Quotes are trimmed so a path pasted from Explorer, such as "C:\Maps",
                    // matches the folder on disk and in the recent list.
                    folder = folder.Trim(new char[1] { '"' });
                    // A path that has an extension and names an existing file is reduced to its
                    // directory, so typing or pasting a layer file opens the folder that holds it.
                    if (!string.IsNullOrEmpty(Path.GetExtension(folder)) && File.Exists(folder))
                    {
                        // Wenn eine Datei angegeben wurde wird der Dateipfad genommen.
                        folder = Path.GetDirectoryName(folder);
                    }

                    // Only real folders enter the recent list; the default search path entry is
                    // never added, because FillFolderCombo always puts it first itself.
                    mruList1.AddFile(folder, false);
                    this.cmbFolders.ToolTipText = folder;
                }

                // Clearing the selection and refilling the items raises SelectedIndexChanged; the
                // guard set above keeps that from recursing into SelectFolder and LoadDirectory.
                this.cmbFolders.SelectedIndex = -1;

                FillFolderCombo();

                // Setting Text after FillFolderCombo is needed because the refill restores the old
                // text; the new folder would otherwise be overwritten.
                this.cmbFolders.Text = folder;
            }
            finally
            {
                selectedIndexChanging = selindex;
            }
        }

        /// <summary>
        /// Zeigt den Ordner-Öffnen-Dialog an.
        /// </summary>
        /// <param name="owner">Das besitzende Formular.</param>
        /// <param name="folder">Das Startverzeichnis.</param>
        /// <param name="dlgDescription">Die Überschrift des Dialogs</param>
        /// <returns>Das gewählte Verzeichnis oder null, falls abgebrochen wurde.</returns>
        public static string OpenFolder(IWin32Window owner, string folder, string dlgDescription = null)
        {
            CommonFolderBrowserDialog dlg = new CommonFolderBrowserDialog();
            if (!string.IsNullOrEmpty(dlgDescription))
            {
                dlg.Description = dlgDescription;
            }
            else
            {
                // A temporary instance of the control is created only to read its localized dialog
                // title and is disposed right away.
                using(var self = new LayerAuswahl())
                {
                    dlg.Description = self.locTextBrowseFolderDlgTitle;
                }
            }
            dlg.ShowNewFolderButton = false;
            // The default entry is not a real path, so the dialog starts in the current geo search
            // path.
            if (folder == Resources.StdLayerSearchPath)
            {
                folder = SearchPath.Current.CurrentGeoPath;
            }
            if (!string.IsNullOrEmpty(folder) && folder != Resources.StdLayerSearchPath)
            {
                dlg.SelectedPath = folder;
            }
            if (dlg.ShowDialog(owner) == DialogResult.OK)
            {
                return dlg.SelectedPath;
            }
            return null;
        }

        private void btnOpenFolder_Click(object sender, EventArgs e)
        {
            // A null result means the dialog was cancelled, and the current folder stays as it is.
            var folder = OpenFolder(this, this.cmbFolders.Text, locTextBrowseFolderDlgTitle);
            if (folder != null)
            {
                this.SelectFolder(folder);
                this.LoadDirectory();
            }
        }

        private void toolStrip1_Resize(object sender, EventArgs e)
        {
            // The combo takes whatever width the three buttons leave, minus 5 pixels of slack; if
            // the toolbar is narrower than the buttons, this width turns negative.
            this.cmbFolders.Width = this.toolStrip1.Width - btnOpenFolder.Width - btnBrowseFolder.Width - btnReload.Width - 5;
        }

        private void cmbFolders_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changes made by code while the guard is set are ignored, so only user selections
            // select and load a folder.
            if (this.selectedIndexChanging)
                return;

            this.selectedIndexChanging = true;
            try
            {
                this.SelectFolder(this.cmbFolders.Text);
                this.LoadDirectory();
            }
            finally
            {
                this.selectedIndexChanging = false;
            }
        }

        /// <summary>
        /// Returns null when the folder can be read, otherwise the exception message to show in
        /// lblNothing.
        /// </summary>
        static string GetDirectoryReadError(string dir)
        {
            try
            {
                // Lesen von Directory.Exists hat dazu geführt, dass das Verzeichnis schon mal zu dauerhafter
                // Fehlermeldung geführt hat. Lesen von Directory.GetFiles gibt daher den richtigen Fehler.
                var dummy = Directory.GetFiles(dir, "*.ltgx");
                return null;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }

        }

        /// <summary>
        /// Occurs whenever the <see cref="CurrentFolder"/> property has been changed,
        /// because a different folder has been selected.
        /// </summary>
        public event EventHandler CurrentFolderChanged;

        /// <summary>
        /// Führt das Laden der Verzeichnisse im aktuellen Verzeichnis durch.
        /// </summary>
        /// <param name="clearCache">Optional anzuzeigen, dass der Cache geleert wurde, aber die Karten wieder aufgelistet werden sollen.</param>
        public void LoadDirectory(bool clearCache = false)
        {
            // Nothing is listed until Initialize has set m_Loaded, so setting CurrentFolder or
            // reloading before the first paint only changes the combo.
            if (!m_Loaded || DesignMode)
            {
                return;
            }
            try
            {
                string sPath = this.cmbFolders.Text;
                if (this.cmbFolders.Text == Resources.StdLayerSearchPath)
                {
                    sPath = null;
                }

                lblNothing.Text = this.m_DefaultText;

                bool isPathExisting = sPath != null && Directory.Exists(sPath);
                string dirReadError = null;
                if (isPathExisting)
                {
                    dirReadError = GetDirectoryReadError(sPath);

                }

                // A chosen folder that is missing or unreadable empties the combo text and the
                // tree and shows the reason in lblNothing; a null path means the default search
                // path and always goes to Fill.
                if (sPath != null && (!isPathExisting || dirReadError != null))
                {
                    string nextpath = this.cmbFolders.Text;
                    // The original text is kept in nextpath first, because clearing
                    // cmbFolders.Text here also clears what the message would be built from.
                    this.cmbFolders.Text = "";
                    // An empty combo text produces no message, so lblNothing keeps the default
                    // text set above.
                    if (nextpath != "")
                    {
                        if (!isPathExisting)
                        {
                            this.lblNothing.Text = string.Format(locTextFmtFolderNichtGefunden, sPath);
                        }
                        else
                        {
                            this.lblNothing.Text = dirReadError;
                        }
                    }
                    FillFolderCombo();
                    melraniaEbenenSelector21.Nodes.Clear();
                }
                else
                {
                    melraniaEbenenSelector21.Fill(sPath, clearCache);
                }

                // CurrentFolderChanged is raised on the error path as well, so listeners also see
                // the switch to an empty folder.
                CurrentFolderChanged?.Invoke(this, EventArgs.Empty);
            }
            finally
            {
                // The finally block runs even if Fill throws, so the placeholder label and
                // InitializeComplete always reflect the last attempt.
                this.UpdateNothing();
                this.InitializeComplete = true;
            }
        }

        private void cmbFolders_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                SelectFolder(this.cmbFolders.Text);
                this.LoadDirectory();
            }
        }

        /// <inheritdoc />
        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);
            // The saved path is dropped when it no longer exists, so Initialize then falls back to
            // the combo's current text or the default entry.
            savedPath = helper.GetAttribute("Path", savedPath);
            if (savedPath == null || !System.IO.Directory.Exists(savedPath))
            {
                savedPath = null;
            }
            helper.ReadElements(base.ReadXml);
        }

        /// <inheritdoc />
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);
            // Only an existing real folder is written; after initialization the default entry or a
            // missing folder is saved as a null Path attribute, before it the read path is kept.
            if (_isInitialized)
            {
                savedPath = null;
            }
            if (this.cmbFolders.Text != Resources.StdLayerSearchPath && System.IO.Directory.Exists(this.cmbFolders.Text))
            {
                savedPath = this.cmbFolders.Text;
            }
            helper.WriteAttributeString("Path", savedPath);
            helper.WriteBaseClass(base.WriteXml);
        }

        /// <summary>
        /// Positioniert und sizet die Control zur Laufzeit.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LayerAuswahl_Resize(object sender, EventArgs e)
        {
            this.lblNothing.Left = 5;
            this.lblNothing.Width = this.Width - 10;
            // The label sits at mid height but never above the bottom edge of the toolbar.
            this.lblNothing.Top = Math.Max(this.Height / 2 - this.lblNothing.Height, this.toolStrip1.Height + 1);
        }

        /// <summary>
        /// Gets a value indicating whether initializing has been completed.
        /// </summary>
        public bool InitializeComplete
        {
            get;
            protected set;
        }

        private void UpdateNothing()
        {
            this.lblNothing.Visible = melraniaEbenenSelector21.Nodes.Count <= 0;
        }

        /// <summary>
        /// tritt auf, wenn ein Layer durch Ziehen oder Doppelklick eingefügt werden soll.
        /// </summary>
        public event EventHandler InsertNode;

        private void melraniaEbenenSelector21_DoubleClick(object sender, EventArgs e)
        {
            TreeNode n = melraniaEbenenSelector21.SelectedNode;
            // A double-click does nothing when the tree has InsertLayers set; otherwise InsertNode
            // gets the selected node as sender.
            if (n == null || melraniaEbenenSelector21.InsertLayers)
            {
                return;
            }
            if (this.InsertNode != null)
            {
                InsertNode(n, e);
            }

        }

        /// <summary>
        /// Opens the given folder with the Windows explorer.
        /// </summary>
        public static void BrowseFolder(BriveVik.Common.UIElements.IWindow owner, string folder)
        {
            if (folder == Resources.StdLayerSearchPath)
            {
                folder = SearchPath.Current.CurrentGeoPath;
            }
            // Missing folders are ignored silently; an existing folder is passed to the shell,
            // which opens it in Explorer, and errors are shown to the owner.
            if (!Directory.Exists(folder))
            {
                return;
            }
            string arg = folder;
            try
            {
                System.Diagnostics.Process.Start(arg);
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(owner, ex, arg, true);
            }
        }

        private void btnBrowseFolder_Click(object sender, EventArgs e)
        {
            BrowseFolder(this.ToIWindow(), this.cmbFolders.Text);

            Telemetry.LogAction("LayerAuswahl.btnBrowseFolder");
        }

        /// <summary>
        /// Should the link to the map catalogue be shown?
        /// </summary>
        public bool ShowMapCatalogLink
        {
            get => lnkMapCatalog.Visible;
            set => lnkMapCatalog.Visible = value;
        }

        /// <summary>
        /// Raises when clicking on the link to the
        /// map catalogue.
        /// </summary>
        public event EventHandler MapCatalogLinkClicked;

        private void lnkMapCatalog_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            MapCatalogLinkClicked?.Invoke(sender, e);
        }
    }

}
