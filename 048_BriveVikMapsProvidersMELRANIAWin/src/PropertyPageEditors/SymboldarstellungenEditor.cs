/*
 * Edits a layer's list of symbol representations in a list box beside a property grid. Init clones
 * each stored entry with a positive ID into an EditableSymboldarstellung wrapper, sorted by the
 * symbol-size comparer, and selecting wrappers in the list box hands them to the property grid.
 * The toolbar handlers add, duplicate, delete, copy and paste wrappers, and a link resizes the
 * selected symbols from a chosen text representation. Nothing reaches the layer until Commit
 * replaces its list with the wrapped objects and writes back the shared text shadow. Wrapper
 * change events set a dirty flag that HasModifications reports, and m_nextId supplies the IDs for
 * new entries.
 */
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Common.Interfaces;
using BriveVik.Drawing;
using BriveVik.BrinoVik;
using BriveVik.Maps.Providers.MELRANIA.PropertyPages;
using BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.SurrogateMelraniaObjects;
using BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors.SurrogateMelraniaObjects.Helper;
using Resources = BriveVik.Maps.Providers.MELRANIA.Properties.Resources;
using BriveVik.Maps.Providers.Properties;
using BriveVik.WinApi;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Size = System.Drawing.Size;
using EditableSymboldarstellung = BriveVik.Maps.Providers.MELRANIA.PropertyPages.SurrogateMelraniaObjects.EditableSymboldarstellung;
using EditableTextShadow = BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles.EditableTextShadow;

namespace BriveVik.Maps.Providers.MELRANIA.Winforms.PropertyPageEditors
{
    [ToolboxItem(false)]
    public partial class SymboldarstellungenEditor : System.Windows.Forms.UserControl, ICommitablePage, ILayoutMetricDependent, BriveVik.Common.Controls.Containers.IMinimumSizeEx
    {
        #region Private Fields

        /// <summary>
        /// Layer being edited; when it is null (parameterless constructor) Init only clears the
        /// list and returns.
        /// </summary>
        private MelraniaLogicalLayer m_layer;
        private MGeoEbene m_ebene;
        /// <summary>
        /// Next ID handed to new, duplicated or pasted entries; Init sets it to the template's
        /// highest ID plus one and each use post-increments it, e.g. highest 7 gives 8, then 9.
        /// </summary>
        private ushort m_nextId;

        /// <summary>
        /// Metric given to every wrapper at creation; the LayoutMetric setter also pushes it to
        /// wrappers already in the list.
        /// </summary>
        private BriveVik.Common.Graphics.Metric.IMetric m_layoutMetric;

        /// <summary>
        /// Single text shadow shared by all wrappers and written back to the layer in Commit; Init
        /// creates it from the layer when the constructor received none.
        /// </summary>
        private EditableTextShadow m_editTextSchatten;

        #endregion Private Fields

        /// <summary>
        /// Dirty flag, changed only through SetModifiedSinceCommit so the event logic stays in one
        /// place.
        /// </summary>
        private bool _modifiedSinceCommit = false;
        /// <summary>
        /// Set by InsertFromClipboard so the paste handler can select the last pasted wrapper after
        /// Paste returns; the handler clears it before each paste.
        /// </summary>
        private EditableSymboldarstellung m_lastAddedItem;

        /// <inheritdoc cref="BriveVik.Common.Controls.Containers.IMinimumSizeEx" />
        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            Size retValue = Size.Empty;
            // With AutoSize the helper measures the content; otherwise a fixed 400 by 400
            // preference is reconciled with the proposed size.
            if (AutoSize)
            {
                retValue = AutoSizeHelper.GetPreferredAutoSize(this);
            }
            else
            {
                retValue = this.CalcPreferredSizeFixed(400, 400, proposedSize);
            }

            return retValue;
        }

        /// <summary>
        /// The setter discards assigned values, so the minimum is always computed from the fixed
        /// 160 by 200 base.
        /// </summary>
        public override System.Drawing.Size MinimumSize
        {
            get
            {
                System.Drawing.Size retValue = BriveVik.Common.Controls.Containers.PreferredSizeCalculations.CalcMinimumSizeFixed(this, new System.Drawing.Size(160, 200));

                return retValue;
            }
            set
            {
            }
        }

        /// <inheritdoc cref="BriveVik.Common.Controls.Containers.IMinimumSizeEx" />
        System.Drawing.Size BriveVik.Common.Controls.Containers.IMinimumSizeEx.GetScrollFreeMinimumSize()
        {

            // Minimum size at which no scrolling is needed, derived from the child controls.
            System.Drawing.Size retValue = BriveVik.Common.Controls.Containers.PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(this);

            return retValue;
        }
        protected override void OnAutoSizeChanged(EventArgs e)
        {
            base.OnAutoSizeChanged(e);

            AutoSizeHelper.HandleAutoSizeChanged(this);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        #region Helpers

        /// <summary>
        /// Returns an array copy of the layer's entries sorted by symbol size, leaving the layer's
        /// own collection order untouched; Array.Sort is not stable, so entries that compare equal
        /// may come out in any order.
        /// </summary>
        private MSymboldarstellung[] GetSymboldarstellungen()
        {

            MSymboldarstellung[] arrSymbols = m_layer.Symboldarstellungen.ToArray();

            Array.Sort(arrSymbols, BriveVik.Maps.Providers.MELRANIA.PropertyPages.DarstellungenSortieren.CmpSdBySymbolsize);

            return arrSymbols;
        }

        #endregion Helpers




        #region Init
        protected void Init()
        {
            listBox1.Items.Clear();
            if (m_layer == null) return;


            // Called before the template is read, as Commit and the editing handlers also do.
            m_layer.WantModTemplate();

            if (m_editTextSchatten == null)
            {

                m_editTextSchatten = new EditableTextShadow();
                m_editTextSchatten.Init(m_layer);
            }

            MSymboldarstellung[] arrSymbols = GetSymboldarstellungen();

            for (int xl = 0; xl < arrSymbols.Length; xl++)
            {
                MSymboldarstellung sd = arrSymbols[xl];

                // Only entries with a positive ID are shown; entries with ID 0 are not in the list
                // box and so are absent from the list Commit writes back.
                if (sd.ID > 0)
                {


                    {
                        // The wrapper holds a clone, so edits affect only the copy until Commit
                        // replaces the layer's list.
                        EditableSymboldarstellung esd = new EditableSymboldarstellung((MSymboldarstellung)sd.Clone(m_layer.Geographie));
                        esd.EditableTextShadow = m_editTextSchatten;

                        esd.LayoutMetric = this.LayoutMetric;
                        esd.Geographie = m_layer.Geographie;
                        listBox1.Items.Add(esd);


                        // Subscribed here and unsubscribed in Dispose, so every wrapper in the
                        // list box has these handlers attached.
                        ListenForChanges(esd);
                    }
                }
            }
            if (listBox1.Items.Count > 0)
            {
                // Setting the index raises SelectedIndexChanged, which fills the property grid
                // with the first entry.
                listBox1.SelectedIndex = 0;
            }



            // IDs for new entries start one above the template's highest ID; the ushort cast wraps
            // to 0 in an unchecked context if that highest ID is 65535.
            this.m_nextId = (ushort)(m_layer.Template.GetMaxSymboldarstellungID() + 1);


            // In extended-editing mode copy and paste are shown and duplicate is hidden; otherwise
            // the reverse.
            bool bEditMode = AssemblyGlobalProperties.AllowExtendedEditing();
            toolStripButtonDuplicate.Visible = !bEditMode;
            toolStripButtonCopy.Visible = bEditMode;
            toolStripButtonPaste.Visible = bEditMode;


            CheckEnablePaste();
        }
        #endregion Init

        #region Construction
        /// <summary>
        /// Without a layer Init only empties the list; the text link panel stays hidden until
        /// RequestTextdarstellungenFunc is assigned.
        /// </summary>
        public SymboldarstellungenEditor()
        {
            InitializeComponent();
            panelMitLinks.Visible = false;


            Init();
        }
        public SymboldarstellungenEditor(MelraniaLogicalLayer layer)
            : this(layer, null)
        {

        }
        /// <summary>
        /// layer must be non-null because its Ebene is read at once; editTextSchatten may be null,
        /// in which case Init creates one from the layer.
        /// </summary>
        public SymboldarstellungenEditor(MelraniaLogicalLayer layer, EditableTextShadow editTextSchatten)
        {
            InitializeComponent();
            this.m_layer = layer;

            this.m_ebene = layer.Ebene;
            this.m_editTextSchatten = editTextSchatten;

            Init();
        }

        #endregion Construction

        #region Dispose


        protected override void Dispose(bool disposing)
        {

            // Detaches this control's handlers from every wrapper still listed before the
            // components are disposed.
            foreach (EditableSymboldarstellung esd in listBox1.Items)
            {
                this.UnlistenForChanges(esd);
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose



        #region Listen for Changes 

        private void ListenForChanges(EditableSymboldarstellung esd)
        {
            esd.PropertyChanged += new PropertyChangedEventHandler(esd_PropertyChanged);
            esd.PropertyChanging += new System.ComponentModel.PropertyChangingCancelEventHandler(esd_PropertyChanging);
            esd.LabelChanged += esd_LabelChanged;
        }



        private void UnlistenForChanges(EditableSymboldarstellung esd)
        {
            // Removing through a new delegate works because delegate equality compares target and
            // method.
            esd.PropertyChanged -= new PropertyChangedEventHandler(esd_PropertyChanged);
            esd.PropertyChanging -= new System.ComponentModel.PropertyChangingCancelEventHandler(esd_PropertyChanging);
            esd.LabelChanged -= esd_LabelChanged;

        }


        #endregion Listen for Changes

        #region ICommitablePage Members

        public bool HideSelectionPanel(bool bOnlyIfUnique)
        {
            // With bOnlyIfUnique and more than one entry nothing changes and false is returned;
            // e.g. three entries and bOnlyIfUnique false collapse the list and select all three.
            if (listBox1.Items.Count > 1 & bOnlyIfUnique)
            {
                return false;
            }


            splitContainer1.SplitState = BriveVik.Common.Controls.Containers.SplitState.Panel2Only;
            splitContainer1.Panel1Collapsed = true;
            splitContainer1.SplitBarsVisible = false;
            splitContainer1.BorderStyle = BorderStyle.None;


            // Selecting every item makes the property grid edit all entries at once while the list
            // is hidden.
            for (int i = 0; i < listBox1.Items.Count; i++)
            {
                listBox1.SetSelected(i, true);

            }
            return true;
        }

        /// <summary>
        /// Number of wrappers currently in the list box, including unsaved additions.
        /// </summary>
        public int DarstellungCount
        {
            get
            {
                return listBox1.Items.Count;

            }
        }

        /// <summary>
        /// Writes the wrapped objects in list-box order, which can differ from the sorted order
        /// after additions or label moves, then writes the shared shadow back; m_editTextSchatten
        /// is set whenever Init ran with a layer. Always returns true.
        /// </summary>
        public bool Commit()
        {
            m_layer.WantModTemplate();

            {
                List<MSymboldarstellung> items = new List<MSymboldarstellung>();
                for (int xl = 0; xl < listBox1.Items.Count; xl++)
                {
                    EditableSymboldarstellung esd = (EditableSymboldarstellung)listBox1.Items[xl];

                    items.Add(esd.Symboldarstellung);
                }

                m_layer.Symboldarstellungen = items;
            }
            m_editTextSchatten.WriteBack(m_layer);


            // Clearing the flag raises no event.
            this.SetModifiedSinceCommit(false);
            return true;
        }





        public bool HasModifications()
        {
            return _modifiedSinceCommit;
        }

        public event EventHandler HasModificationsChanged;


        /// <summary>
        /// HasModificationsChanged fires only on the change from false to true, so a series of
        /// edits raises it once and resetting it in Commit raises nothing.
        /// </summary>
        private void SetModifiedSinceCommit(bool value)
        {
            if (_modifiedSinceCommit == value)
                return;

            _modifiedSinceCommit = value;

            if (value && HasModificationsChanged != null)
                HasModificationsChanged(this, EventArgs.Empty);
        }

        #endregion



        /// <summary>
        /// Vetoes a change of InternalID when the current ID is used by the template or when the
        /// new ID already exists there; both checks can fire and show two messages.
        /// </summary>
        private void esd_PropertyChanging(object sender, System.ComponentModel.PropertyChangingCancelEventArgs e)
        {
            if (e.PropertyName == "InternalID")
            {
                EditableSymboldarstellung esd = (EditableSymboldarstellung)sender;
                // If the layer or its template is missing, the ?? true treats the ID as used and
                // cancels the change.
                if (m_layer?.Template?.IsSymboldarstellungUsed(esd.InternalID) ?? true)
                {
                    e.Cancel = true;
                    System.Windows.Forms.MessageBox.Show("Diese Symboldarstellung ist in Verwendung. Daher kann der interne ID nicht geändert werden.");
                }
                // Looks the new ID up in the template, not among the wrappers in the list box;
                // e.NewValue must be a boxed ushort for the unboxing cast to succeed.
                if (m_layer?.Template.GetSymboldarstellung((ushort)e.NewValue) != null)
                {
                    e.Cancel = true;
                    System.Windows.Forms.MessageBox.Show("Es gibt bereits eine Symboldarstellung mit diesem internen ID.");
                }
            }
        }

        private void esd_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetModifiedSinceCommit(true);
        }

        /// <summary>
        /// Moves the first item whose text equals the new label to the position Add gives it and
        /// restores its selection; only the first match is moved, and removing it raises
        /// SelectedIndexChanged.
        /// </summary>
        private void esd_LabelChanged(object sender, LabelChangedEventArgs e)
        {
            for (int i = 0; i < listBox1.Items.Count; i++) //Unschön wird immer geprüft, sorgt aber für automatische Sortierung bei Namens answendung
            {
                if (listBox1.Items[i].ToString() == e.NewLabel)
                {
                    var item = listBox1.Items[i];
                    bool cur_slected = listBox1.SelectedIndices.Contains(i);
                    listBox1.Items.RemoveAt(i);
                    int new_idx = listBox1.Items.Add(item);
                    if (cur_slected == true)
                    {
                        listBox1.SetSelected(new_idx, true);
                    }




                    return;
                }
            }
        }


        /// <summary>
        /// Copies the selection into an array so the grid edits all selected wrappers together;
        /// with nothing selected the grid receives an empty array.
        /// </summary>
        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            var itms = new object[listBox1.SelectedIndices.Count];
            int i = 0;
            foreach (var itm in listBox1.SelectedItems)
            {
                itms[i++] = itm;
            }
            this.propertyGrid1.SelectedObjects = itms;
        }


        private void toolStripButtonNew_Click(object sender, EventArgs e)
        {
            m_layer.WantModTemplate();

            // New entries get the next free ID and the placeholder label, then defaults of form 1,
            // size 12, gray fill and black line.
            EditableSymboldarstellung esd = new EditableSymboldarstellung(new MSymboldarstellung { Legendentext = "<Neu>", ID = m_nextId++ });
            esd.EditableTextShadow = m_editTextSchatten;

            esd.LayoutMetric = this.LayoutMetric;
            esd.Geographie = m_layer.Geographie;

            esd.Form = 1;
            esd.Symbolsize = 12;
            esd.FillColor = BriveVik.Drawing.Color.Gray;
            esd.LineColor = BriveVik.Drawing.Color.Black;

            listBox1.Items.Add(esd);
            // Clearing first leaves only the new entry selected despite the multi-select list box.
            listBox1.ClearSelected();
            listBox1.SelectedItem = esd;
            ListenForChanges(esd);
            SetModifiedSinceCommit(true);
        }

        private void toolStripButtonDuplicate_Click(object sender, EventArgs e)
        {
            m_layer.WantModTemplate();

            // The indices are copied with ToArray because adding and reselecting inside the loop
            // changes SelectedIndices; e.g. selected indices 1 and 3 with m_nextId 10 yield copies
            // with IDs 10 and 11, and only the last copy ends up selected.
            foreach (int j in this.listBox1.SelectedIndices.Cast<int>().ToArray())
            {
                EditableSymboldarstellung selectedesd = (EditableSymboldarstellung)this.listBox1.Items[j];
                MSymboldarstellung sd = (MSymboldarstellung)selectedesd.Symboldarstellung.Clone(m_layer.Geographie);
                sd.Legendentext = (string)("Kopie von " + sd.Legendentext);
                sd.ID = m_nextId++;

                EditableSymboldarstellung esd = new EditableSymboldarstellung(sd);
                esd.LayoutMetric = this.LayoutMetric;
                esd.Geographie = m_layer.Geographie;
                esd.EditableTextShadow = m_editTextSchatten;


                listBox1.Items.Add(esd);
                listBox1.ClearSelected();
                listBox1.SelectedItem = esd;
                ListenForChanges(esd);
            }
            SetModifiedSinceCommit(true);
        }

        private void toolStripButtonDelete_Click(object sender, EventArgs e)
        {
            // Aborts the whole delete when the user answers No.
            if (MessageBox.Show(this, Resources.WollenSieWirklichDieAugwaehltenDarstellungenLoeschen_SieKoennenDiesenVorgangNichtRueckgaengigMachen, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return;
            }

            bool bAtLeastOnRefused = false;
            m_layer.WantModTemplate();

            // Walks backwards so RemoveAt does not shift the indices still to be checked.
            for (int xl = listBox1.Items.Count - 1; xl >= 0; xl--)
            {
                if (this.listBox1.SelectedIndices.Contains(xl))
                {

                    EditableSymboldarstellung esd = (EditableSymboldarstellung)this.listBox1.Items[xl];
                    MSymboldarstellung sd = esd.Symboldarstellung;
                    // Entries the template uses are kept and reported once after the loop instead
                    // of per entry.
                    if (m_layer.Template.IsSymboldarstellungUsed(sd.ID))
                    {
                        bAtLeastOnRefused = true;
                    }
                    else
                    {

                        esd.LabelChanged -= this.esd_LabelChanged;

                        listBox1.Items.RemoveAt(xl);

                    }



                }
            }


            if (bAtLeastOnRefused)
            {
                MessageBox.Show(this, this.localizedTextNichtAlleKonntenGeloeschtWerden.Value, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

            // The flag is set even when every selected entry was refused.
            SetModifiedSinceCommit(true);
        }



        public BriveVik.Common.Graphics.Metric.IMetric LayoutMetric
        {
            get { return m_layoutMetric; }
            // Wrappers created later receive the metric when they are built.
            set
            {
                m_layoutMetric = value;


                {
                    for (int xl = 0; xl < listBox1.Items.Count; xl++)
                    {
                        EditableSymboldarstellung esd = (EditableSymboldarstellung)listBox1.Items[xl];
                        esd.LayoutMetric = LayoutMetric;
                    }
                }


            }
        }



        private void toolStripButtonCopy_Click(object sender, EventArgs e)
        {
            DarstellungenKopierenEinfuegen<MSymboldarstellung> dke = new DarstellungenKopierenEinfuegen<MSymboldarstellung>();

            // Passes the underlying objects of the selected wrappers, together with the layer's
            // coordinates per metre, to the copy helper.
            var elements = this.listBox1.SelectedIndices.Cast<int>().Select(_idx => this.listBox1.Items[_idx]).Cast<EditableSymboldarstellung>().Select(_etd => _etd.Symboldarstellung);

            dke.Copy(elements, dke.GetCoordsPerM(m_layer));

            // Refreshes the paste button right after the copy so it reflects the new clipboard
            // contents.
            CheckEnablePaste();
        }



        /// <summary>
        /// Callback for Paste, run once per pasted element: clones it, prefixes the label, assigns
        /// the next ID and scales Size by fRescale when it is not 1, e.g. factor 2 turns size 6
        /// into 12. It does not select the entry.
        /// </summary>
        private void InsertFromClipboard(MSymboldarstellung sd, float fRescale)
        {

            sd = sd.CloneTyped();
            sd.Legendentext = "Kopie von " + sd.Legendentext;
            sd.ID = m_nextId++;
            if (fRescale != 1f)
            {
                sd.Size *= fRescale;
            }

            EditableSymboldarstellung esd = new EditableSymboldarstellung(sd);
            esd.LayoutMetric = LayoutMetric;
            esd.Geographie = m_layer.Geographie;

            esd.EditableTextShadow = m_editTextSchatten;

            listBox1.Items.Add(esd);
            m_lastAddedItem = esd;
            ListenForChanges(esd);
            SetModifiedSinceCommit(true);
        }

        private void CheckEnablePaste()
        {
            DarstellungenKopierenEinfuegen<MSymboldarstellung> dke = new DarstellungenKopierenEinfuegen<MSymboldarstellung>();


            // A fresh helper is asked each time, so the button follows the current clipboard
            // state.
            toolStripButtonPaste.Enabled = dke.CanPaste();
        }



        private void toolStripButtonPaste_Click(object sender, EventArgs e)
        {
            DarstellungenKopierenEinfuegen<MSymboldarstellung> dke = new DarstellungenKopierenEinfuegen<MSymboldarstellung>();

            // Checked again because the button state is only refreshed at Init, after a copy and
            // on mouse enter, so it can be stale.
            if (!dke.CanPaste())
            {
                MessageBox.Show(this.localizedTextZuerstKopieren.Value);
                return;
            }

            m_lastAddedItem = null;
            dke.Paste(InsertFromClipboard, dke.GetCoordsPerM(m_layer));

            // Selects the last pasted entry only if at least one element was inserted.
            if (m_lastAddedItem != null)
            {
                listBox1.ClearSelected();
                listBox1.SelectedItem = m_lastAddedItem;
            }

            SetModifiedSinceCommit(true);

        }

        private void SymboldarstellungenEditor_MouseEnter(object sender, EventArgs e)
        {
            // Refreshes the paste button on mouse enter, since the clipboard can change while the
            // control is open.
            CheckEnablePaste();
        }


        /// <summary>
        /// Supplies the text representations the symbol size can be matched to; assigning a
        /// non-null function shows the link panel.
        /// </summary>
        private Func<IEnumerable<MTextdarstellung>> m_requestTextdarstellungenFunc;


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Func<IEnumerable<MTextdarstellung>> RequestTextdarstellungenFunc
        {
            get
            {
                return this.m_requestTextdarstellungenFunc;
            }
            set
            {

                this.m_requestTextdarstellungenFunc = value;
                panelMitLinks.Visible = (value != null);

            }
        }

        /// <summary>
        /// Selects which factor GetFaktor applies.
        /// </summary>
        public bool DisplayTextInsideSymbol { get; set; }

        /// <summary>
        /// Factor applied to the font size: 0.5 when text is not drawn inside the symbol, otherwise
        /// 1.9 for SymbolNumber 11 and 1.8 for the rest; e.g. font size 10 gives 5, 19 or 18.
        /// </summary>
        private float GetFaktor(MSymboldarstellung sd)
        {
            if (!this.DisplayTextInsideSymbol)
                return 0.5f;

            if (sd.SymbolNumber == 11)
            {
                return 1.9f;
            }

            return 1.8f;
        }


        private void linkLabelSymbolgroesseWieText_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Beeps and stops when nothing is selected or no text source is set.
            if (listBox1.SelectedIndices.Count == 0 || RequestTextdarstellungenFunc == null)
            {
                Win32.MessageBeep(Win32.MessageBeepStyle.Asterisk);
                return;
            }


            var textListe = RequestTextdarstellungenFunc().ToArray();
            if (textListe.Length == 0)
            {
                Win32.MessageBeep(Win32.MessageBeepStyle.Asterisk);
                return;
            }

            MTextdarstellung templateText = textListe[0];



            // With several texts the user picks one from a fresh call to the function; a cancelled
            // dialog returns null and ends the action.
            if (textListe.Length > 1)
            {
                templateText = (MTextdarstellung)ChooseItemDialog.ChooseItem(this, "Textdarstellung auswählen", "An welche Textdarstellung soll die Symbolgröße angepasst werden?", RequestTextdarstellungenFunc(), null);
                if (templateText == null) return;
            }


            this.m_layer.WantModTemplate();


            foreach (int j in this.listBox1.SelectedIndices)
            {
                EditableSymboldarstellung selectedesd = (EditableSymboldarstellung)this.listBox1.Items[j];

                // New size is the chosen font size times the factor for this symbol, written
                // directly to the underlying object, so the modified flag is set here explicitly.
                float newvalue = templateText.Schriftart.Size * GetFaktor(selectedesd.Symboldarstellung);

                selectedesd.Symboldarstellung.Size = newvalue;
                SetModifiedSinceCommit(true);
            }
            // Reassigns the grid's selection so it shows the changed sizes.
            this.listBox1_SelectedIndexChanged(listBox1, EventArgs.Empty);
        }
    }
}
