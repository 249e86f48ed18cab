/*
 * Shows a layer's text representations in a multi-select list and edits the selected ones in a
 * property grid. Each stored entry with an ID above zero is wrapped in an editable object;
 * area-text layers get a wrapper that also carries a horizontal alignment. All wrappers share one
 * text-shadow object and one layout metric. Toolbar actions add, duplicate, delete, copy and paste
 * entries, and every new entry takes its ID from a counter that starts above the template's
 * highest ID. Any wrapper change sets a modified flag, and Commit writes the list, the alignments
 * and the shadow settings back to the layer, then clears the flag.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Graphics.Metric;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.PropertyPages;
using BriveVik.Maps.Providers.MELRANIA.Layer;
using BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.SurrogateMelraniaObjects;
using BriveVik.Maps.Providers.Properties;
using Resources = BriveVik.Maps.Providers.MELRANIA.Properties.Resources;
using BriveVik.Common.Interfaces;
using EditableTextdarstellung = BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects.EditableTextdarstellung;
using EditableTextdarstellungExt = BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects.EditableTextdarstellungExt;
using EditableTextShadow = BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles.EditableTextShadow;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors
{
    [ToolboxItem(false)]
    public class TextdarstellungenEditor : UserControl, ICommitablePage, ILayoutMetricDependent, Common.Controls.Containers.IMinimumSizeEx
    {
        #region Constructors

        /// <summary>
        /// A null editTextSchatten is allowed: Init then builds one from the layer. Only a
        /// MelraniaAreatextLayer turns on alignment editing.
        /// </summary>
        public TextdarstellungenEditor(MelraniaLogicalLayer layer, EditableTextShadow editTextSchatten)
        {
            // Must run before Init, because Init fills listBox1 and sets the toolbar buttons that
            // this call creates.
            this.InitializeComponent();
            this.m_layer = layer;
            this.m_ebene = layer.Ebene;
            this.m_editTextSchatten = editTextSchatten;
            this.m_editAusrichtung = (layer is MelraniaAreatextLayer);
            Init();
        }

        public TextdarstellungenEditor(MelraniaLogicalLayer layer)
            : this(layer, null)
        {
        }

        /// <summary>
        /// Designer constructor: m_layer stays null, so Init only clears the list and returns
        /// early.
        /// </summary>
        public TextdarstellungenEditor()
        {
            //
            // Erforderlich für die Windows Form-Designerunterstützung
            //
            InitializeComponent();
            Init();
        }
        
        /// <summary>
        /// With AutoSize on, the size comes from the auto-size helper. Otherwise a fixed 400 x 400
        /// basis is handed, together with the proposed size, to the size calculation.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            if (this.AutoSize)
            {
                return AutoSizeHelper.GetPreferredAutoSize(this);
            }
            else
            {
                Size minsizeScrollFree = PreferredSizeCalculationsExtensions.CalcPreferredSizeFixed(this, 400, 400, proposedSize);
                return minsizeScrollFree;
            }}

        /// <summary>
        /// The getter always computes the minimum from a fixed 160 x 200 basis, and the empty
        /// setter discards any assigned value.
        /// </summary>
        public override Size MinimumSize
        {
            get
            {
                Size minsize = PreferredSizeCalculations.CalcMinimumSizeFixed(this, new Size(160, 200));
                return minsize;
            }
            set
            {
            }
        }

        /// <summary>
        /// The scroll-free minimum is derived from the child controls rather than from the fixed
        /// basis used by MinimumSize.
        /// </summary>
        Size Common.Controls.Containers.IMinimumSizeEx.GetScrollFreeMinimumSize()
        {
            Size minsizeScrollFree = PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(this);
            return minsizeScrollFree;
        }

        protected override void OnAutoSizeChanged(EventArgs e)
        {
            base.OnAutoSizeChanged(e);
            AutoSizeHelper.HandleAutoSizeChanged(this);
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
        }

        #endregion
        #region Private stuff

        /// <summary>
        /// Passed to every wrapper when LayoutMetric is set, and to each wrapper created by New,
        /// Duplicate or paste.
        /// </summary>
        private IMetric m_layoutMetric;

        MelraniaLogicalLayer m_layer = null;
        MGeoEbene m_ebene = null;
        /// <summary>
        /// Next ID to hand out. Init sets it to the template's highest ID plus one, and New,
        /// Duplicate and paste each take one and increment it; for example, a highest ID of 7 gives
        /// 8, then 9.
        /// </summary>
        ushort m_nextId;
        /// <summary>
        /// One shadow object shared by every wrapper; Commit writes it back to the layer.
        /// </summary>
        EditableTextShadow m_editTextSchatten = null;
        /// <summary>
        /// True only for area-text layers; it selects the Ext wrapper with alignment in Init and
        /// enables the alignment write-back in the Textdarstellungen getter.
        /// </summary>
        bool m_editAusrichtung;
        /// <summary>
        /// Changed only through SetModifiedSinceCommit, so that HasModificationsChanged fires on
        /// the transition to true.
        /// </summary>
        bool _modifiedSinceCommit = false;


        /// <summary>
        /// Sorts a new array taken from ToArray, so the order of the layer's own collection is not
        /// changed.
        /// </summary>
        private MTextdarstellung[] GetTextdarstellungen()
        {
            MTextdarstellung[] atd = m_layer.Textdarstellungen.ToArray();
            Array.Sort(atd, DarstellungenSortieren.CmpTdByFontsize);
            return atd;
        }

        /// <summary>
        /// Rebuilds the list from the layer. With no layer it leaves an empty list and does not
        /// touch the toolbar.
        /// </summary>
        protected void Init()
        {
            listBox1.Items.Clear();

            if (m_layer == null) 
                return;

            m_layer.WantModTemplate();

            if (m_editTextSchatten == null)
            {
                m_editTextSchatten = new EditableTextShadow();
                m_editTextSchatten.Init(m_layer);
            }

            MTextdarstellung[] atd = GetTextdarstellungen();

            for (int iItem = 0; iItem < atd.Length; iItem++)
            {
                // Entries with ID 0 are not listed, and the list assigned in Commit is built only
                // from listed items, so they are not part of it.
                if (atd[iItem].ID > 0)
                {
                    EditableTextdarstellung etd = null;
                    if (m_editAusrichtung)
                    {
                        etd = new EditableTextdarstellungExt((MTextdarstellung)atd[iItem].Clone(m_layer.Geographie));
                        ((EditableTextdarstellungExt)etd).HAlign = (BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects.StringAlignmentExt)SurrogateMelraniaObjects.Helper.MultiStringAlignments.GetForTextdarstellungByAreatexts((MelraniaAreatextLayer)m_layer, atd[iItem].ID);
                    }
                    else
                        etd = new EditableTextdarstellung((MTextdarstellung)atd[iItem].Clone(m_layer.Geographie));

                    // Every wrapper gets the same shadow object, so a shadow edit made through one
                    // selected entry is seen by all of them.
                    etd.EditableTextShadow = m_editTextSchatten;
                    etd.Geographie = m_layer.Geographie;
                    listBox1.Items.Add(etd);
                    ListenForChanges(etd);
                }
            }

            // Selecting the first item fills the property grid through
            // listBox1_SelectedIndexChanged.
            if (listBox1.Items.Count > 0)
                listBox1.SelectedIndex = 0;

            // Seeded from the template, not from the listed items, so IDs skipped above (ID 0) or
            // held elsewhere in the template are not reused.
            m_nextId = (ushort)(m_layer.Template.GetMaxTextdarstellungID() + 1);

            propertyGrid1.RemoveSelectedGridItem();
            bool allowExtendedEditing = AssemblyGlobalProperties.AllowExtendedEditing();
            // Duplicate and Copy/Paste are mutually exclusive: Duplicate shows only without
            // extended editing, and Copy and Paste show only with it.
            toolStripButtonDuplicate.Visible = !allowExtendedEditing;
            toolStripButtonCopy.Visible = allowExtendedEditing;
            toolStripButtonPaste.Visible = allowExtendedEditing;
            CheckEnablePaste();
        }

        /// <summary>
        /// Unsubscribes from every listed wrapper before the components are disposed, so the
        /// wrappers keep no references to this control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            foreach(EditableTextdarstellung etd in listBox1.Items)
            {
                UnlistenForChanges(etd);
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void ListenForChanges(EditableTextdarstellung etd)
        {
            etd.PropertyChanged += etd_PropertyChanged;
            etd.PropertyChanging += etd_PropertyChanging;
            etd.LabelChanged += etd_LabelChanged;
        }

        private void UnlistenForChanges(EditableTextdarstellung etd)
        {
            etd.PropertyChanged -= etd_PropertyChanged;
            etd.PropertyChanging -= etd_PropertyChanging;
            etd.LabelChanged -= etd_LabelChanged;
        }

        /// <summary>
        /// Looks for the first item whose text equals the new label, removes it and appends it
        /// again at the end, then restores its selection. With duplicate labels, the first match is
        /// moved, which need not be the sender.
        /// </summary>
        void etd_LabelChanged(object sender, SurrogateMelraniaObjects.Helper.LabelChangedEventArgs e)
        {
            for (int i = 0; i < listBox1.Items.Count; i++)
            {
                if (listBox1.Items[i].ToString() == e.NewLabel)
                {
                    object item = listBox1.Items[i];
                    bool wasSelected = listBox1.SelectedIndices.Contains(i);
                    listBox1.Items.RemoveAt(i);
                    int idx = listBox1.Items.Add(item);
                    if (wasSelected)
                    {
                        listBox1.SetSelected(idx, true);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Guards changes to InternalID. The change is cancelled if the current ID is used in the
        /// template, or if another template entry already has the new ID. Only the template is
        /// checked, not unsaved list entries.
        /// </summary>
        void etd_PropertyChanging(object sender, PropertyChangingCancelEventArgs e)
        {
            if (e.PropertyName == "InternalID")
            {
                EditableTextdarstellung etd = (EditableTextdarstellung)sender;
                // If the layer or its template is null the expression is null, ?? makes it true,
                // and the change is cancelled.
                if (m_layer?.Template?.IsTextdarstellungUsed(etd.InternalID) ?? true)
                {
                    e.Cancel = true;
                    MessageBox.Show("Diese Textdarstellung ist in Verwendung. Daher kann der interne ID nicht geändert werden.");
                }
                else if (m_layer?.Template.GetTextdarstellung((ushort)e.NewValue) != null)
                {
                    e.Cancel = true;
                    MessageBox.Show("Es gibt bereits eine Textdarstellung mit diesem internen ID.");
                }
            }
        }

        private void etd_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetModifiedSinceCommit(true);
        }

        #endregion

        #region IPropertyPage Members

        /// <summary>
        /// With bOnlyIfUnique and more than one item it returns false and changes nothing.
        /// Otherwise it collapses the list panel and selects every item, so the grid edits them all
        /// at once.
        /// </summary>
        public bool HideSelectionPanel(bool bOnlyIfUnique)
        {
            if (listBox1.Items.Count > 1 & bOnlyIfUnique)
                return false;

            this.splitContainer1.SplitState = Common.Controls.Containers.SplitState.Panel2Visible;
            this.splitContainer1.Panel1Collapsed = true;
            this.splitContainer1.SplitBarsVisible = false;
            this.splitContainer1.BorderStyle = BorderStyle.None;

            for (int i = 0; i < listBox1.Items.Count; i++)
            {
                listBox1.SetSelected(i, true);
            }

            return true;
        }

        /// <summary>
        /// Builds the list in list-box order. Reading it also writes each Ext wrapper's alignment
        /// into the area-text layer, so even a plain read changes the layer.
        /// </summary>
        public List<MTextdarstellung> Textdarstellungen
        {
            get
            {
                List<MTextdarstellung> lTextdarstellungen = new List<MTextdarstellung>();

                for (int iItem = 0; iItem < listBox1.Items.Count; iItem++)
                {
                    EditableTextdarstellung etd = (EditableTextdarstellung)listBox1.Items[iItem];
                    lTextdarstellungen.Add(etd.Textdarstellung);

                    if ((etd is EditableTextdarstellungExt) && (m_layer is MelraniaAreatextLayer))
                        SurrogateMelraniaObjects.Helper.MultiStringAlignments.SetForTextdarstellungByAreatexts((MelraniaAreatextLayer)m_layer, etd.Textdarstellung.ID, (StringAlignmentExt)((EditableTextdarstellungExt)etd).HAlign);
                }

                return lTextdarstellungen;
            }
        }

        #endregion

        #region ICommitablePage Members

        /// <summary>
        /// The order matters: WantModTemplate runs first, then the assignment (which also stores
        /// the alignments through the getter), then the shadow write-back. It always returns true.
        /// </summary>
        public bool Commit()
        {
            m_layer.WantModTemplate();
            m_layer.Textdarstellungen = Textdarstellungen;
            m_editTextSchatten.WriteBack(m_layer);
            SetModifiedSinceCommit(false);
            return true;
        }

        #endregion
        public bool HasModifications()
        {
            return _modifiedSinceCommit;
        }

        public event EventHandler HasModificationsChanged;

        /// <summary>
        /// The event fires only when the flag goes from false to true; clearing it in Commit raises
        /// nothing.
        /// </summary>
        private void SetModifiedSinceCommit(bool value)
        {
            if (_modifiedSinceCommit == value)
                return;

            _modifiedSinceCommit = value;
            if (value)
                if (HasModificationsChanged != null)
                    HasModificationsChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Copies every selected item into an array, so the grid edits the whole multi-selection
        /// together.
        /// </summary>
        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            object[] items = new object[listBox1.SelectedIndices.Count];
            int i = 0;
            foreach (object selected in listBox1.SelectedItems)
            {
                items[i++] = selected;
            }
            this.propertyGrid1.SelectedObjects = items;
        }

        /// <summary>
        /// A new entry is always a plain wrapper, even on an area-text layer, so it starts with no
        /// alignment. Its defaults are "&lt;Neu&gt;", Arial 12 and a transparent background.
        /// </summary>
        private void toolStripButtonNew_Click(object sender, EventArgs e)
        {
            m_layer.WantModTemplate();
            EditableTextdarstellung etdNew = new EditableTextdarstellung(new MTextdarstellung() { Legendentext = "<Neu>", ID = m_nextId++ });
            etdNew.LayoutMetric = this.LayoutMetric;
            etdNew.Geographie = m_layer.Geographie;
            etdNew.EditableTextShadow = m_editTextSchatten;
            etdNew.Font = new Drawing.Font("Arial", 12);
            etdNew.BackgroundColor = Drawing.Color.Transparent;
            listBox1.Items.Add(etdNew);
            listBox1.ClearSelected();
            listBox1.SelectedItem = etdNew;
            ListenForChanges(etdNew);
            SetModifiedSinceCommit(true);
        }

        private void toolStripButtonDuplicate_Click(object sender, EventArgs e)
        {
            m_layer.WantModTemplate();
            // Each pass clears the selection and selects only the new copy. The loop enumerates
            // a snapshot of SelectedIndices taken before the loop.
            foreach (int idx in listBox1.SelectedIndices.Cast<int>().ToList())
            {
                // The index comes from the snapshot. The loop only appends items, so snapshot
                // indices still point to the original entries.
                EditableTextdarstellung etd = (EditableTextdarstellung)listBox1.Items[idx];
                MTextdarstellung newTd = (MTextdarstellung)etd.Textdarstellung.Clone(m_layer.Geographie);
                newTd.Legendentext = $"Kopie von {newTd.Legendentext}";
                newTd.ID = m_nextId++;
                EditableTextdarstellung etdNew = new EditableTextdarstellung(newTd);
                etdNew.LayoutMetric = this.LayoutMetric;
                etdNew.Geographie = m_layer.Geographie;
                etdNew.EditableTextShadow = m_editTextSchatten;
                listBox1.Items.Add(etdNew);
                listBox1.ClearSelected();
                listBox1.SelectedItem = etdNew;
                ListenForChanges(etdNew);
            }

            SetModifiedSinceCommit(true);
        }

        /// <summary>
        /// Asks for confirmation, then walks from the last index down, so RemoveAt never shifts an
        /// index still to be visited. Entries the template still uses stay in the list and trigger
        /// one error message at the end.
        /// </summary>
        private void toolStripButtonDelete_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show(this, Resources.WollenSieWirklichDieAugwaehltenDarstellungenLoeschen_SieKoennenDiesenVorgangNichtRueckgaengigMachen, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                return;

            bool bCouldNotDelete = false;
            m_layer.WantModTemplate();
            for (int idx = listBox1.Items.Count - 1; idx >= 0; idx--)
                if (listBox1.SelectedIndices.Contains(idx))
                {
                    EditableTextdarstellung etd = (EditableTextdarstellung)listBox1.Items[idx];
                    MTextdarstellung td = etd.Textdarstellung;

                    if (m_layer.Template.IsTextdarstellungUsed(td.ID))
                    {
                        bCouldNotDelete = true;
                    }
                    else
                    { 
                        // Only the LabelChanged handler is removed here; the removed wrapper stays
                        // subscribed to PropertyChanged and PropertyChanging.
                        etd.LabelChanged -= etd_LabelChanged;
                        listBox1.Items.RemoveAt(idx);
                    }
                }

            if (bCouldNotDelete)
                MessageBox.Show(this, Resources.NichtAlleDarstellungenKonntenGeloeschtWerden, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);

            // Set even when every selected entry was in use and nothing was removed.
            SetModifiedSinceCommit(true);
        }

        /// <summary>
        /// Setting the metric pushes it to every listed wrapper; new wrappers get it when they are
        /// created.
        /// </summary>
        public IMetric LayoutMetric
        {
            get => m_layoutMetric;
            set
            {
                m_layoutMetric = value;
                for (int i = 0; i < listBox1.Items.Count; i++)
                {
                    EditableTextdarstellung font = (EditableTextdarstellung)listBox1.Items[i];
                    font.LayoutMetric = LayoutMetric;
                }
            }
        }

        private void toolStripButtonCopy_Click(object sender, EventArgs e)
        {
            DarstellungenKopierenEinfuegen<MTextdarstellung> kopierenEinfuegen = new DarstellungenKopierenEinfuegen<MTextdarstellung>();
            // Hands the selected items' representations, in selection-index order, to the
            // clipboard helper along with the layer's coordinates-per-metre value. Paste passes
            // that helper the same kind of value for the current layer.
            kopierenEinfuegen.Copy(listBox1.SelectedIndices.Cast<int>().Select(_idx => listBox1.Items[_idx]).Cast<EditableTextdarstellung>().Select(_etd => _etd.Textdarstellung), kopierenEinfuegen.GetCoordsPerM(m_layer));
            CheckEnablePaste();
        }

        /// <summary>
        /// Paste calls this once for each pasted entry. The entry gets a new ID and a "Kopie von"
        /// label, and its font is scaled unless the factor is exactly 1; for example, a factor of 2
        /// calls Schriftart.Scale(2).
        /// </summary>
        private void InsertFromClipboard(MTextdarstellung td, float fRescale)
        {
            td = td.CloneTyped();
            td.Legendentext = $"Kopie von {td.Legendentext}";
            td.ID = m_nextId++;
            if (fRescale != 1f)
                td.Schriftart = td.Schriftart.Scale(fRescale);
            EditableTextdarstellung etd = new EditableTextdarstellung(td);
            etd.LayoutMetric = this.LayoutMetric;
            etd.Geographie = m_layer.Geographie;
            etd.EditableTextShadow = m_editTextSchatten;
            listBox1.Items.Add(etd);
            // Remembered so that toolStripButtonPaste_Click can select the last pasted entry once
            // Paste returns.
            m_lastAddedItem = etd;
            ListenForChanges(etd);
            SetModifiedSinceCommit(true);
        }

        /// <summary>
        /// Enables Paste only when the clipboard helper reports something pasteable.
        /// </summary>
        private void CheckEnablePaste()
        {
            DarstellungenKopierenEinfuegen<MTextdarstellung> kopierenEinfuegen = new DarstellungenKopierenEinfuegen<MTextdarstellung>();
            this.toolStripButtonPaste.Enabled = kopierenEinfuegen.CanPaste();
        }

        private void toolStripButtonPaste_Click(object sender, EventArgs e)
        {
            DarstellungenKopierenEinfuegen<MTextdarstellung> kopierenEinfuegen = new DarstellungenKopierenEinfuegen<MTextdarstellung>();

            if (!kopierenEinfuegen.CanPaste())
            {
                MessageBox.Show(localizedTextZuerstKopieren.Value);
                return;
            }

            // Reset so that the selection changes only if the Paste callback actually added an
            // entry.
            m_lastAddedItem = null;
            kopierenEinfuegen.Paste(InsertFromClipboard, kopierenEinfuegen.GetCoordsPerM(m_layer));
            if (m_lastAddedItem != null)
            {
                listBox1.ClearSelected();
                listBox1.SelectedItem = m_lastAddedItem;
            }
        }

        EditableTextdarstellung m_lastAddedItem;

        /// <summary>
        /// The clipboard can change outside this control, so the Paste state is rechecked whenever
        /// the mouse enters.
        /// </summary>
        private void TextdarstellungenEditor_MouseEnter(object sender, EventArgs e)
        {
            CheckEnablePaste();
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private BriveVik.Common.Controls.HighDPI.ErrorProvider errorProvider1;
        private BriveVik.Common.Controls.Containers.ExpandableSplitter splitContainer1;
        /// <summary>
        /// MultiExtended selection is set in InitializeComponent. Duplicate, Delete, Copy and the
        /// grid binding all work on SelectedIndices or SelectedItems.
        /// </summary>
        private System.Windows.Forms.ListBox listBox1;
        private BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid propertyGrid1;
        private System.Windows.Forms.Panel panel3;
        private BriveVik.Common.Controls.Toolstrips.DialogControlsToolStrip toolStrip1;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonNew;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonDuplicate;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonDelete;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonCopy;
        private BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton toolStripButtonPaste;
        /// <summary>
        /// Supplies the message shown when Paste is clicked with nothing to paste.
        /// </summary>
        private BriveVik.Common.Controls.Localization.LocalizedText localizedTextZuerstKopieren;

        /// <summary>
        /// Builds the split layout: the list and toolbar on one side, the property grid on the
        /// other. It wires the click, selection and mouse-enter handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextdarstellungenEditor));
            this.splitContainer1 = new BriveVik.Common.Controls.Containers.ExpandableSplitter();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.toolStrip1 = new BriveVik.Common.Controls.Toolstrips.DialogControlsToolStrip();
            this.toolStripButtonNew = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.toolStripButtonDuplicate = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.toolStripButtonDelete = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.toolStripButtonCopy = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.toolStripButtonPaste = new BriveVik.Common.Controls.Toolstrips.XamlImageItems.XamlToolStripButton();
            this.propertyGrid1 = new BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGrid(this.components);
            this.colorDialog1 = new System.Windows.Forms.ColorDialog();
            this.errorProvider1 = new BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
            this.localizedTextZuerstKopieren = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.listBox1);
            this.splitContainer1.Panel1.Controls.Add(this.panel3);
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.propertyGrid1);
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this.splitContainer1.RenderMode = System.Windows.Forms.ToolStripRenderMode.ManagerRenderMode;
            this.splitContainer1.SplitState = BriveVik.Common.Controls.Containers.SplitState.Normal;
            // 
            // listBox1
            // 
            resources.ApplyResources(this.listBox1, "listBox1");
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Name = "listBox1";
            this.listBox1.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.toolStrip1);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonNew,
            this.toolStripButtonDuplicate,
            this.toolStripButtonDelete,
            this.toolStripButtonCopy,
            this.toolStripButtonPaste});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // toolStripButtonNew
            // 
            this.toolStripButtonNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonNew, "toolStripButtonNew");
            this.toolStripButtonNew.Name = "toolStripButtonNew";
            this.toolStripButtonNew.Padding = new System.Windows.Forms.Padding(1);
            this.toolStripButtonNew.XamlImageDefinition = BriveVik.Common.Resources.Hinzufuegen_16x;
            this.toolStripButtonNew.Click += new System.EventHandler(this.toolStripButtonNew_Click);
            // 
            // toolStripButtonDuplicate
            // 
            this.toolStripButtonDuplicate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonDuplicate, "toolStripButtonDuplicate");
            this.toolStripButtonDuplicate.Name = "toolStripButtonDuplicate";
            this.toolStripButtonDuplicate.Padding = new System.Windows.Forms.Padding(1);
            this.toolStripButtonDuplicate.XamlImageDefinition = BriveVik.Common.Resources.Copy;
            this.toolStripButtonDuplicate.Click += new System.EventHandler(this.toolStripButtonDuplicate_Click);
            // 
            // toolStripButtonDelete
            // 
            this.toolStripButtonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonDelete, "toolStripButtonDelete");
            this.toolStripButtonDelete.Name = "toolStripButtonDelete";
            this.toolStripButtonDelete.Padding = new System.Windows.Forms.Padding(1);
            this.toolStripButtonDelete.XamlImageDefinition = BriveVik.Common.Resources.Delete;
            this.toolStripButtonDelete.Click += new System.EventHandler(this.toolStripButtonDelete_Click);
            // 
            // toolStripButtonCopy
            // 
            this.toolStripButtonCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonCopy, "toolStripButtonCopy");
            this.toolStripButtonCopy.Name = "toolStripButtonCopy";
            this.toolStripButtonCopy.Padding = new System.Windows.Forms.Padding(1);
            this.toolStripButtonCopy.XamlImageDefinition = BriveVik.Common.Resources.Copy;
            this.toolStripButtonCopy.Click += new System.EventHandler(this.toolStripButtonCopy_Click);
            // 
            // toolStripButtonPaste
            // 
            this.toolStripButtonPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonPaste, "toolStripButtonPaste");
            this.toolStripButtonPaste.Name = "toolStripButtonPaste";
            this.toolStripButtonPaste.Padding = new System.Windows.Forms.Padding(1);
            this.toolStripButtonPaste.XamlImageDefinition = BriveVik.Common.Resources.Paste;
            this.toolStripButtonPaste.Click += new System.EventHandler(this.toolStripButtonPaste_Click);
            // 
            // propertyGrid1
            // 
            resources.ApplyResources(this.propertyGrid1, "propertyGrid1");
            this.propertyGrid1.Name = "propertyGrid1";
            // 
            // colorDialog1
            // 
            this.colorDialog1.FullOpen = true;
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // localizedTextZuerstKopieren
            // 
            resources.ApplyResources(this.localizedTextZuerstKopieren, "localizedTextZuerstKopieren");
            // 
            // TextdarstellungenEditor
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "TextdarstellungenEditor";
            this.MouseEnter += new System.EventHandler(this.TextdarstellungenEditor_MouseEnter);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
