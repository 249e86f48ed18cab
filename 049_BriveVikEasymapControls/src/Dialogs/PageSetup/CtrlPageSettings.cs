/*
 * Shows and edits a logical page's size, margins, orientation and overlap on a wizard page, and
 * compares them with the physical printer page. Assigning LogicalPageSettings fills the text
 * boxes, rebuilds the paper-size list and selects the entry closest to the logical size.
 * PhysicalPageSettings and PhysicalPrinterSettings must be set before that, because the list is
 * built only there. Edits in the size and margin boxes write straight into the logical settings
 * object and raise a modification notice. One shared flag stops these handlers from writing back
 * while the code fills the boxes itself, and a second flag keeps the orientation buttons and the
 * width/height boxes from re-triggering each other.
 */
using System;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Buttons;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Printing;
using BriveVik.Drawing;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.Controls.WindowlessComponents.Printing;

namespace BriveVik.Easymap.Controls.Dialogs.PageSetup
{
    public class CtrlPageSettings : WizardPage
    {
        /// <summary>
        /// Page reported by the printer. Its margins are the lower limits checked in RandChanged
        /// and are copied into the boxes when the current-printer entry is chosen.
        /// </summary>
        private DeviceIndependentPageSettings m_physicalPageSettings;
        private PrinterSettings m_physicalPrinterSettings;
        /// <summary>
        /// Settings object being edited. The handlers change its OuterBounds and Margins in place
        /// rather than replacing the object.
        /// </summary>
        private DeviceIndependentPageSettings m_logicalPageSettings;
        /// <summary>
        /// List entry built from the physical page, kept so the selection handler can recognise it
        /// by reference.
        /// </summary>
        private PhysicalPageSizeF m_entryCurrentPrinter;
        /// <summary>
        /// Overlap. Only its Width appears in the text box, and edits set both components to the
        /// same value.
        /// </summary>
        private SizeF m_überlappung;
        /// <summary>
        /// While the first flag is false, every value-changed handler returns at once; it starts
        /// false, so edits do nothing until a setter turns it on. While the second flag is true,
        /// OrientierungChanged ignores the radio buttons' CheckedChanged events.
        /// </summary>
        private bool m_bEnableTextChagedEvents, m_bIgnoreOrientierungChanged;

        public CtrlPageSettings()
        {
            // Subclasses may hook in before and after the designer code runs.
            OnBeforeInitializeComponent();
            InitializeComponent();
            OnAfterInitializeComponent();
            EnableFormatDoubleClicks();

            // RandChanged uses these tags as indices into Margins, so they must agree with the
            // margin index constants of DeviceIndependentPageSettings.
            textBoxLinks.Tag = 0;
            textBoxOben.Tag = 1;
            textBoxRechts.Tag = 2;
            textBoxUnten.Tag = 3;

            // The converters are assigned after InitializeComponent because the designer code sets
            // each TypeConverter to null, which would overwrite earlier assignments.
            textBoxHöhe.TypeConverter = new Common.TypeConverter.SizeFloatConverterCm();
            textBoxÜberlappung.TypeConverter = new Common.TypeConverter.SizeFloatConverterCm();

            textBoxBreite.TypeConverter = new Common.TypeConverter.SizeFloatConverterCm();
            textBoxRechts.TypeConverter = new Common.TypeConverter.SizeFloatConverterCm();
            textBoxUnten.TypeConverter = new Common.TypeConverter.SizeFloatConverterCm();
            textBoxLinks.TypeConverter = new Common.TypeConverter.SizeFloatConverterCm();
            textBoxOben.TypeConverter = new Common.TypeConverter.SizeFloatConverterCm();
            textBoxNutzbarBreite.TypeConverter = new Common.TypeConverter.SizeFloatConverterCm();
            textBoxNutzbarHöhe.TypeConverter = new Common.TypeConverter.SizeFloatConverterCm();
        }

        #region Protected

        protected virtual void OnBeforeInitializeComponent()
        {
        }

        protected virtual void OnAfterInitializeComponent()
        {
        }

        #endregion

        #region Public

        #region Properties

        /// <summary>
        /// Its PaperSizes appear in the size list only when LogicalPageSettings is next assigned,
        /// so set this first.
        /// </summary>
        public PrinterSettings PhysicalPrinterSettings
        {
            get { return m_physicalPrinterSettings; }
            set
            {
                m_physicalPrinterSettings = value;
                UpdatePaperSettings();
            }
        }

        public DeviceIndependentPageSettings PhysicalPageSettings
        {
            get
            {
                return m_physicalPageSettings;
            }
            set
            {
                // Assigning the same object again does nothing and raises no notice.
                if (m_physicalPageSettings == value)
                    return;

                m_physicalPageSettings = value;

                UpdatePaperSettings();

                RaiseHasModificationsChanged();
            }
        }

        public DeviceIndependentPageSettings LogicalPageSettings
        {
            get
            {
                return m_logicalPageSettings;
            }
            set
            {
                if (m_logicalPageSettings == value)
                    return;

                m_logicalPageSettings = value;

                // Turned off so that filling the boxes does not run the value-changed handlers and
                // write the same values back into the model.
                EnableTextChangedEvents = false;
                {
                    textBoxBreite.Value = m_logicalPageSettings.OuterBounds.Width;
                    textBoxHöhe.Value = m_logicalPageSettings.OuterBounds.Height;

                    textBoxLinks.Value = m_logicalPageSettings.Margins[DeviceIndependentPageSettings.LeftMargin];
                    textBoxRechts.Value = m_logicalPageSettings.Margins[DeviceIndependentPageSettings.RightMargin];
                    textBoxOben.Value = m_logicalPageSettings.Margins[DeviceIndependentPageSettings.TopMargin];
                    textBoxUnten.Value = m_logicalPageSettings.Margins[DeviceIndependentPageSettings.BottomMargin];

                    UpdateNutzbarFields();
                }
                EnableTextChangedEvents = true;

                // Index 0 must be Userdefined, because selecting index 0 below relies on it and
                // the selection handler ignores that entry. The list is cleared first, so each
                // new assignment of LogicalPageSettings builds the entries afresh.
                comboBoxFlaechenauswahl.Items.Clear();
                comboBoxFlaechenauswahl.Items.Add(PhysicalPageSizeF.Userdefined);
                comboBoxFlaechenauswahl.SelectedIndex = 0;

                if (m_physicalPageSettings != null)     // Eintrag: Drukkereinstellungen
                {
                    // Width and height are sorted so the entry is stored portrait-wise like the
                    // DIN entries; for example, a physical page of 29.7 by 21 becomes an entry of
                    // 21 by 29.7.
                    float flMax = Math.Max(m_physicalPageSettings.OuterBounds.Width, m_physicalPageSettings.OuterBounds.Height);
                    float flMin = Math.Min(m_physicalPageSettings.OuterBounds.Width, m_physicalPageSettings.OuterBounds.Height);
                    m_entryCurrentPrinter = new PhysicalPageSizeF(flMin, flMax,
                            (string)locTextWieAktDruckereinstellung);

                    comboBoxFlaechenauswahl.Items.Add(m_entryCurrentPrinter);
                }
                comboBoxFlaechenauswahl.Items.Add(new Common.Controls.Boxes.ImageComboBox.Separator());

                comboBoxFlaechenauswahl.Items.Add(
                    new PhysicalPageSizeF(21f, 29.7f, "Din A4"));
                comboBoxFlaechenauswahl.Items.Add(
                    new PhysicalPageSizeF(29.7f, 42, "Din A3"));
                comboBoxFlaechenauswahl.Items.Add(
                    new PhysicalPageSizeF(42f, 59.4f, "Din A2"));
                comboBoxFlaechenauswahl.Items.Add(
                    new PhysicalPageSizeF(59.4f, 84, "Din A1"));
                comboBoxFlaechenauswahl.Items.Add(
                    new PhysicalPageSizeF(84f, 118.8f, "Din A0"));

                // The second separator and the printer's paper list are added only when printer
                // settings exist, so the scan below may see one or two separators.
                if (m_physicalPrinterSettings != null)
                    comboBoxFlaechenauswahl.Items.Add(new Common.Controls.Boxes.ImageComboBox.Separator());

                if (m_physicalPrinterSettings != null)
                {
                    // PaperSize reports its sizes in hundredths of an inch, hence the unit passed
                    // along.
                    foreach (PaperSize aPaper in m_physicalPrinterSettings.PaperSizes)
                    {
                        comboBoxFlaechenauswahl.Items.Add(
                            new PhysicalPageSizeF(aPaper.Width, aPaper.Height, aPaper.PaperName,
                                DeviceIndependentPageSettings.MeasurementUnit.HundrethInches));
                    }
                }
                // Same flag as EnableTextChangedEvents. Selecting an item below runs the selection
                // handler, and its box updates must not reach the model.
                m_bEnableTextChagedEvents = false;
                try
                {
                    // The scan runs from the last entry backward, so printer paper sizes are tried
                    // before the DIN sizes, the current-printer entry and Userdefined. An entry
                    // matches when both sides differ by at most 0.5 from the logical size, either
                    // as given (portrait) or swapped (landscape). A match replaces the selection
                    // only if its summed difference is smaller than the best so far.
                    bool bGefunden = false;
                    float flSchwellwert = 0.5f;
                    float flAbstand = float.MaxValue;
                    float flThresoldZero = 0.01f;
                    for (int i = comboBoxFlaechenauswahl.Items.Count - 1; i >= 0; i--)
                    {
                        if (comboBoxFlaechenauswahl.Items[i] is Common.Controls.Boxes.ImageComboBox.Separator)
                        {
                            // Once a match with a summed difference below 0.01 exists, reaching a
                            // separator ends the scan, so a near-exact entry in a later group wins
                            // over earlier groups.
                            if (bGefunden && flAbstand < flThresoldZero)
                                break;
                            continue;
                        }

                        PhysicalPageSizeF pele = (PhysicalPageSizeF)comboBoxFlaechenauswahl.Items[i];
                        float flBreitenAbstand = Math.Abs(m_logicalPageSettings.OuterBounds.Width - pele.CmWidth);
                        float flHöhenAbstand = Math.Abs(m_logicalPageSettings.OuterBounds.Height - pele.CmHeight);

                        float flBreitenAbstandQ = Math.Abs(m_logicalPageSettings.OuterBounds.Height - pele.CmWidth);
                        float flHöhenAbstandQ = Math.Abs(m_logicalPageSettings.OuterBounds.Width - pele.CmHeight);
                        // Example: a logical page of 21 by 29.6 against Din A4 gives differences
                        // of 0 and 0.1, so A4 is selected in portrait with best distance 0.1. A
                        // page of 29.7 by 21 passes only the swapped test and selects landscape.
                        if (flBreitenAbstand <= flSchwellwert && flHöhenAbstand <= flSchwellwert &&
                            flBreitenAbstand + flHöhenAbstand < flAbstand)
                        {
                            comboBoxFlaechenauswahl.SelectedItem = pele;
                            rbHochformat.Checked = true;
                            bGefunden = true;
                            flAbstand = flBreitenAbstand + flHöhenAbstand;
                        }
                        else if (flBreitenAbstandQ <= flSchwellwert && flHöhenAbstandQ <= flSchwellwert &&
                            flBreitenAbstandQ + flHöhenAbstandQ < flAbstand)
                        {
                            comboBoxFlaechenauswahl.SelectedItem = pele;
                            rbQuerformat.Checked = true;
                            bGefunden = true;
                            flAbstand = flBreitenAbstandQ + flHöhenAbstandQ;
                        }
                    }

                    // With no match, the selection stays on Userdefined and the buttons follow the
                    // logical width and height.
                    if (!bGefunden)
                        UpdateOrientation();
                }
                finally
                {
                    m_bEnableTextChagedEvents = true;
                }

                RaiseHasModificationsChanged();
            }
        }

        /// <summary>
        /// Sets the radio buttons from the logical width and height, while the flag keeps
        /// OrientierungChanged from swapping the boxes in response. A square page leaves the
        /// buttons as they are.
        /// </summary>
        private void UpdateOrientation()
        {
            m_bIgnoreOrientierungChanged = true;
            if (m_logicalPageSettings.OuterBounds.Width < m_logicalPageSettings.OuterBounds.Height)
            {
                rbHochformat.Checked = true;
                rbQuerformat.Checked = false;
            }
            else if (m_logicalPageSettings.OuterBounds.Width > m_logicalPageSettings.OuterBounds.Height)
            {
                rbHochformat.Checked = false;
                rbQuerformat.Checked = true;
            }
            m_bIgnoreOrientierungChanged = false;
        }

        /// <summary>
        /// Shows the inner bounds that the logical settings report. It is called after every size
        /// or margin change so the read-only boxes stay current.
        /// </summary>
        private void UpdateNutzbarFields()
        {
            textBoxNutzbarBreite.Value = m_logicalPageSettings.InnerBounds.Width;
            textBoxNutzbarHöhe.Value = m_logicalPageSettings.InnerBounds.Height;
        }

        /// <summary>
        /// Setting this shows only the Width in the text box; the Height is kept but not displayed.
        /// </summary>
        public SizeF Overlapping
        {
            get
            {
                return m_überlappung;
            }

            set
            {
                if (m_überlappung == value)
                    return;

                m_überlappung = value;

                EnableTextChangedEvents = false;
                {
                    textBoxÜberlappung.Value = m_überlappung.Width;
                }
                EnableTextChangedEvents = true;

                RaiseHasModificationsChanged();
            }
        }

        /// <summary>
        /// Reads and writes the check box directly; the designer starts it checked.
        /// </summary>
        public bool AdaptElementsToNewSize
        {
            get { return checkBoxAdaptElements.Checked; }
            set { checkBoxAdaptElements.Checked = value; }
        }

        #endregion

        #endregion

        #region Private

        #region Methods

        /// <summary>
        /// Stores one margin, chosen by the box's Tag index. A negative value shows an error and
        /// leaves the model unchanged. A value below the printer's margin for that side shows a
        /// warning but is still stored; for example, a printer left margin of 0.5 and an entry of
        /// 0.3 give a warning, and 0.3 is saved.
        /// </summary>
        private void RandChanged(Common.Controls.Textfields.ConvertingTextBox tb)
        {
            if (!m_bEnableTextChagedEvents)
                return;

            int iWhich = (int)tb.Tag;
            float flWert;

            flWert = ((float)tb.Value);

            // Clears any earlier error or warning first, so a corrected value removes the icon.
            errorProvider1.SetError(tb, null);
            if (flWert >= 0)
            {
                if (m_physicalPageSettings != null)
                {
                    float flMaxAbzug = m_physicalPageSettings.Margins[iWhich];
                    if (flWert < flMaxAbzug)
                        errorProvider1.SetError(tb, (string)locTextWarnungZuKleinerRand);
                }
                m_logicalPageSettings.Margins[iWhich] = flWert;

                UpdateNutzbarFields();

                RaiseHasModificationsChanged();
            }
            else
                errorProvider1.SetError(tb, (string)locTextErrUngueltigerWert);
        }

        /// <summary>
        /// Wraps the same field that the handlers test directly.
        /// </summary>
        protected bool EnableTextChangedEvents
        {
            get
            {
                return m_bEnableTextChagedEvents;
            }
            set
            {
                m_bEnableTextChagedEvents = value;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Shared by the four margin boxes; the box's Tag tells RandChanged which side to change.
        /// </summary>
        private void textBoxMargin_TextChanged(object sender, EventArgs e)
        {
            RandChanged(sender as Common.Controls.Textfields.ConvertingTextBox);
        }

        private void textBoxHöhe_TextChanged(object sender, EventArgs e)
        {
            if (!m_bEnableTextChagedEvents)
                return;

            float flWert = ((float)textBoxHöhe.Value);
            errorProvider1.SetError(textBoxHöhe, null);
            // Zero is accepted; only negative values are rejected, and they leave OuterBounds
            // unchanged.
            if (flWert >= 0)
            {
                // OuterBounds returns a RectangleF struct, so a copy is edited and then assigned
                // back.
                RectangleF rec = m_logicalPageSettings.OuterBounds;
                rec.Height = flWert;
                m_logicalPageSettings.OuterBounds = rec;

                UpdateNutzbarFields();
                // The new height may turn the page between portrait and landscape, so the buttons
                // are set again.
                UpdateOrientation();

                RaiseHasModificationsChanged();
            }
            else
                errorProvider1.SetError(textBoxHöhe, (string)locTextErrUngueltigerWert);
        }

        private void textBoxBreite_TextChanged(object sender, EventArgs e)
        {
            if (!m_bEnableTextChagedEvents)
                return;

            float flWert = ((float)textBoxBreite.Value);
            errorProvider1.SetError(textBoxBreite, null);
            // Same rules as the height handler: negatives are rejected, and then the usable size
            // and orientation follow.
            if (flWert >= 0)
            {
                RectangleF rec = m_logicalPageSettings.OuterBounds;
                rec.Width = flWert;
                m_logicalPageSettings.OuterBounds = rec;

                UpdateNutzbarFields();
                UpdateOrientation();

                RaiseHasModificationsChanged();
            }
            else
                errorProvider1.SetError(textBoxBreite, (string)locTextErrUngueltigerWert);
        }

        private void textBoxÜberlappung_TextChanged(object sender, EventArgs e)
        {
            if (!m_bEnableTextChagedEvents)
                return;

            // Only one value is entered, so the same overlap is used for both width and height.
            // This handler raises a modification notice like the other fields.
            float flWert = (float)textBoxÜberlappung.Value;
            m_überlappung = new SizeF(flWert, flWert);

            RaiseHasModificationsChanged();
        }

        /// <summary>
        /// Sets the size boxes from the chosen entry: in portrait, height gets CmHeight and width
        /// gets CmWidth, and in landscape they are exchanged. For example, Din A3 (29.7 by 42) with
        /// landscape checked gives a height of 29.7 and a width of 42. Choosing Userdefined leaves
        /// the boxes unchanged.
        /// </summary>
        private void comboBoxFlaechenauswahl_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedItem = (PhysicalPageSizeF)comboBoxFlaechenauswahl.SelectedItem;

            if ((object)selectedItem == PhysicalPageSizeF.Userdefined)
                return;

            if (rbHochformat.Checked)
            {
                textBoxHöhe.Value = selectedItem.CmHeight;
                textBoxBreite.Value = selectedItem.CmWidth;
            }
            else
            {
                textBoxHöhe.Value = selectedItem.CmWidth;
                textBoxBreite.Value = selectedItem.CmHeight;
            }
            // The current-printer entry also brings in the printer's four margins; this entry
            // exists only when physical page settings were present at list building.
            if ((object)selectedItem == m_entryCurrentPrinter)
            {
                textBoxLinks.Value = m_physicalPageSettings.Margins[DeviceIndependentPageSettings.LeftMargin];
                textBoxOben.Value = m_physicalPageSettings.Margins[DeviceIndependentPageSettings.TopMargin];
                textBoxRechts.Value = m_physicalPageSettings.Margins[DeviceIndependentPageSettings.RightMargin];
                textBoxUnten.Value = m_physicalPageSettings.Margins[DeviceIndependentPageSettings.BottomMargin];
            }

            return;
        }

        private void UpdatePaperSettings()
        {
        }

        #endregion

        #region Orientation

        /// <summary>
        /// Exchanges the values of two boxes through a temporary.
        /// </summary>
        private void SwapTextBoxes(Common.Controls.Textfields.ConvertingTextBox tb1, Common.Controls.Textfields.ConvertingTextBox tb2)
        {
            object objTemp = tb1.Value;
            tb1.Value = tb2.Value;
            tb2.Value = objTemp;
        }

        private void SwapHöheBreite()
        {
            SwapTextBoxes(textBoxHöhe, textBoxBreite);
        }

        /// <summary>
        /// One click raises CheckedChanged on both buttons, so the flag stops re-entry while the
        /// boxes are swapped. The boxes are swapped only when they contradict the chosen button;
        /// for example, portrait with a height of 21 and a width of 29.7 is swapped. The final
        /// UpdateOrientation then sets the buttons from the logical settings.
        /// </summary>
        private void OrientierungChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreOrientierungChanged)
                return;
            m_bIgnoreOrientierungChanged = true;
            if (rbHochformat.Checked)
            {
                if ((float)textBoxHöhe.Value < (float)textBoxBreite.Value)
                    SwapHöheBreite();
            }
            else if (rbQuerformat.Checked)
            {
                if ((float)textBoxHöhe.Value > (float)textBoxBreite.Value)
                    SwapHöheBreite();
            }
            m_bIgnoreOrientierungChanged = false;
            UpdateOrientation();
        }

        #endregion

        #region Doubleclick to accept

        /// <summary>
        /// Double-clicking either orientation button finishes the wizard; EnableDoubleClick is
        /// called on each button before its MouseDoubleClick handler is attached.
        /// </summary>
        private void EnableFormatDoubleClicks()
        {
            rbHochformat.EnableDoubleClick();
            rbHochformat.MouseDoubleClick += FormatDoubleClick;

            rbQuerformat.EnableDoubleClick();
            rbQuerformat.MouseDoubleClick += FormatDoubleClick;
        }

        private void FormatDoubleClick(object sender, MouseEventArgs e)
        {
            ParentWizard.GoFinish();
        }

        #endregion

        #endregion

        private void textBoxRechts_CommitChange(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disposes the designer's component container, which holds the error provider, the tool
        /// tip and the localized texts.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Designer generierter Code

        private System.ComponentModel.IContainer components;

        private CheckBox checkBoxAdaptElements;
        private Label labelMasze;
        private Common.Controls.Boxes.ImageComboBox comboBoxFlaechenauswahl;
        private Common.Controls.Textfields.ConvertingTextBox textBoxHöhe;
        private Label labelCmMal;
        private Common.Controls.Textfields.ConvertingTextBox textBoxÜberlappung;
        private Common.Controls.Textfields.ConvertingTextBox textBoxBreite;
        private Common.Controls.Textfields.ConvertingTextBox textBoxRechts;
        private Label labelRechts;
        private Common.Controls.Textfields.ConvertingTextBox textBoxUnten;
        private Label labelUnten;
        private Common.Controls.Textfields.ConvertingTextBox textBoxLinks;
        private Label labelLinks;
        private Common.Controls.Textfields.ConvertingTextBox textBoxOben;
        private Label labelOben;
        private Label labelNutzbar;
        private Common.Controls.Textfields.ConvertingTextBox textBoxNutzbarBreite;
        private Common.Controls.Textfields.ConvertingTextBox textBoxNutzbarHöhe;
        private Label labelNbMal;
        /// <summary>
        /// Shows the invalid-value errors and the too-small-margin warnings beside the boxes.
        /// </summary>
        private Common.Controls.HighDPI.ErrorProvider errorProvider1;
        private Common.Controls.Boxes.HorizontalRule horizontalRule1;
        private RadioButton rbHochformat;
        private RadioButton rbQuerformat;
        private Label label2;
        private Label label1;
        private Common.Controls.Boxes.HorizontalRule horizontalRule4;
        private Panel panel1;
        private Label label3;
        private Common.Controls.Boxes.HorizontalRule horizontalRule2;
        protected ToolTip toolTip1;
        /// <summary>
        /// Localized messages: the invalid-value error, the too-small-margin warning and the label
        /// of the current-printer entry.
        /// </summary>
        private Common.Controls.Localization.LocalizedText locTextErrUngueltigerWert;
        private Common.Controls.Localization.LocalizedText locTextWarnungZuKleinerRand;
        private Common.Controls.Localization.LocalizedText locTextWieAktDruckereinstellung;

        /// <summary>
        /// Erforderliche Methode für die Designerfunktion -
        /// Inhalt der Methode nicht mit dem Code-Editor ändern.
        /// </summary>


        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlPageSettings));
            this.checkBoxAdaptElements = new System.Windows.Forms.CheckBox();
            this.labelMasze = new System.Windows.Forms.Label();
            this.comboBoxFlaechenauswahl = new BriveVik.Common.Controls.Boxes.ImageComboBox();
            this.textBoxHöhe = new BriveVik.Common.Controls.Textfields.ConvertingTextBox();
            this.labelCmMal = new System.Windows.Forms.Label();
            this.textBoxÜberlappung = new BriveVik.Common.Controls.Textfields.ConvertingTextBox();
            this.textBoxBreite = new BriveVik.Common.Controls.Textfields.ConvertingTextBox();
            this.textBoxRechts = new BriveVik.Common.Controls.Textfields.ConvertingTextBox();
            this.labelRechts = new System.Windows.Forms.Label();
            this.textBoxUnten = new BriveVik.Common.Controls.Textfields.ConvertingTextBox();
            this.labelUnten = new System.Windows.Forms.Label();
            this.textBoxLinks = new BriveVik.Common.Controls.Textfields.ConvertingTextBox();
            this.labelLinks = new System.Windows.Forms.Label();
            this.textBoxOben = new BriveVik.Common.Controls.Textfields.ConvertingTextBox();
            this.labelOben = new System.Windows.Forms.Label();
            this.labelNutzbar = new System.Windows.Forms.Label();
            this.textBoxNutzbarBreite = new BriveVik.Common.Controls.Textfields.ConvertingTextBox();
            this.textBoxNutzbarHöhe = new BriveVik.Common.Controls.Textfields.ConvertingTextBox();
            this.labelNbMal = new System.Windows.Forms.Label();
            this.errorProvider1 = new BriveVik.Common.Controls.HighDPI.ErrorProvider(this.components);
            this.horizontalRule1 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.rbHochformat = new System.Windows.Forms.RadioButton();
            this.rbQuerformat = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.horizontalRule4 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.panel1 = new System.Windows.Forms.Panel();
            this.label3 = new System.Windows.Forms.Label();
            this.horizontalRule2 = new BriveVik.Common.Controls.Boxes.HorizontalRule();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.locTextErrUngueltigerWert = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextWarnungZuKleinerRand = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.locTextWieAktDruckereinstellung = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBoxAdaptElements
            // 
            resources.ApplyResources(this.checkBoxAdaptElements, "checkBoxAdaptElements");
            this.checkBoxAdaptElements.Checked = true;
            this.checkBoxAdaptElements.CheckState = System.Windows.Forms.CheckState.Checked;
            this.errorProvider1.SetError(this.checkBoxAdaptElements, resources.GetString("checkBoxAdaptElements.Error"));
            this.errorProvider1.SetIconAlignment(this.checkBoxAdaptElements, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("checkBoxAdaptElements.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.checkBoxAdaptElements, ((int)(resources.GetObject("checkBoxAdaptElements.IconPadding"))));
            this.checkBoxAdaptElements.Name = "checkBoxAdaptElements";
            this.toolTip1.SetToolTip(this.checkBoxAdaptElements, resources.GetString("checkBoxAdaptElements.ToolTip"));
            this.checkBoxAdaptElements.UseVisualStyleBackColor = true;
            // 
            // labelMasze
            // 
            resources.ApplyResources(this.labelMasze, "labelMasze");
            this.errorProvider1.SetError(this.labelMasze, resources.GetString("labelMasze.Error"));
            this.errorProvider1.SetIconAlignment(this.labelMasze, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelMasze.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.labelMasze, ((int)(resources.GetObject("labelMasze.IconPadding"))));
            this.labelMasze.Name = "labelMasze";
            this.toolTip1.SetToolTip(this.labelMasze, resources.GetString("labelMasze.ToolTip"));
            // 
            // comboBoxFlaechenauswahl
            // 
            resources.ApplyResources(this.comboBoxFlaechenauswahl, "comboBoxFlaechenauswahl");
            this.comboBoxFlaechenauswahl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.errorProvider1.SetError(this.comboBoxFlaechenauswahl, resources.GetString("comboBoxFlaechenauswahl.Error"));
            this.comboBoxFlaechenauswahl.FormattingEnabled = true;
            this.errorProvider1.SetIconAlignment(this.comboBoxFlaechenauswahl, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("comboBoxFlaechenauswahl.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.comboBoxFlaechenauswahl, ((int)(resources.GetObject("comboBoxFlaechenauswahl.IconPadding"))));
            this.comboBoxFlaechenauswahl.Name = "comboBoxFlaechenauswahl";
            this.comboBoxFlaechenauswahl.ShowImageTextSeparator = true;
            this.toolTip1.SetToolTip(this.comboBoxFlaechenauswahl, resources.GetString("comboBoxFlaechenauswahl.ToolTip"));
            this.comboBoxFlaechenauswahl.SelectedIndexChanged += new System.EventHandler(this.comboBoxFlaechenauswahl_SelectedIndexChanged);
            // 
            // textBoxHöhe
            // 
            resources.ApplyResources(this.textBoxHöhe, "textBoxHöhe");
            this.errorProvider1.SetError(this.textBoxHöhe, resources.GetString("textBoxHöhe.Error"));
            this.textBoxHöhe.FireCommitEventAtTextPropertyChange = false;
            this.textBoxHöhe.FireCommitOnLeave = true;
            this.errorProvider1.SetIconAlignment(this.textBoxHöhe, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBoxHöhe.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.textBoxHöhe, ((int)(resources.GetObject("textBoxHöhe.IconPadding"))));
            this.textBoxHöhe.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.Double;
            this.textBoxHöhe.Name = "textBoxHöhe";
            this.toolTip1.SetToolTip(this.textBoxHöhe, resources.GetString("textBoxHöhe.ToolTip"));
            this.textBoxHöhe.TypeConverter = null;
            this.textBoxHöhe.Value = null;
            this.textBoxHöhe.ValueChanged += new System.EventHandler(this.textBoxHöhe_TextChanged);
            // 
            // labelCmMal
            // 
            resources.ApplyResources(this.labelCmMal, "labelCmMal");
            this.errorProvider1.SetError(this.labelCmMal, resources.GetString("labelCmMal.Error"));
            this.errorProvider1.SetIconAlignment(this.labelCmMal, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelCmMal.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.labelCmMal, ((int)(resources.GetObject("labelCmMal.IconPadding"))));
            this.labelCmMal.Name = "labelCmMal";
            this.toolTip1.SetToolTip(this.labelCmMal, resources.GetString("labelCmMal.ToolTip"));
            // 
            // textBoxÜberlappung
            // 
            resources.ApplyResources(this.textBoxÜberlappung, "textBoxÜberlappung");
            this.errorProvider1.SetError(this.textBoxÜberlappung, resources.GetString("textBoxÜberlappung.Error"));
            this.textBoxÜberlappung.FireCommitEventAtTextPropertyChange = false;
            this.textBoxÜberlappung.FireCommitOnLeave = true;
            this.errorProvider1.SetIconAlignment(this.textBoxÜberlappung, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBoxÜberlappung.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.textBoxÜberlappung, ((int)(resources.GetObject("textBoxÜberlappung.IconPadding"))));
            this.textBoxÜberlappung.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.Double;
            this.textBoxÜberlappung.Name = "textBoxÜberlappung";
            this.toolTip1.SetToolTip(this.textBoxÜberlappung, resources.GetString("textBoxÜberlappung.ToolTip"));
            this.textBoxÜberlappung.TypeConverter = null;
            this.textBoxÜberlappung.Value = null;
            this.textBoxÜberlappung.ValueChanged += new System.EventHandler(this.textBoxÜberlappung_TextChanged);
            // 
            // textBoxBreite
            // 
            resources.ApplyResources(this.textBoxBreite, "textBoxBreite");
            this.errorProvider1.SetError(this.textBoxBreite, resources.GetString("textBoxBreite.Error"));
            this.textBoxBreite.FireCommitEventAtTextPropertyChange = false;
            this.textBoxBreite.FireCommitOnLeave = true;
            this.errorProvider1.SetIconAlignment(this.textBoxBreite, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBoxBreite.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.textBoxBreite, ((int)(resources.GetObject("textBoxBreite.IconPadding"))));
            this.textBoxBreite.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.Double;
            this.textBoxBreite.Name = "textBoxBreite";
            this.toolTip1.SetToolTip(this.textBoxBreite, resources.GetString("textBoxBreite.ToolTip"));
            this.textBoxBreite.TypeConverter = null;
            this.textBoxBreite.Value = null;
            this.textBoxBreite.ValueChanged += new System.EventHandler(this.textBoxBreite_TextChanged);
            // 
            // textBoxRechts
            // 
            resources.ApplyResources(this.textBoxRechts, "textBoxRechts");
            this.errorProvider1.SetError(this.textBoxRechts, resources.GetString("textBoxRechts.Error"));
            this.textBoxRechts.FireCommitEventAtTextPropertyChange = false;
            this.textBoxRechts.FireCommitOnLeave = true;
            this.errorProvider1.SetIconAlignment(this.textBoxRechts, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBoxRechts.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.textBoxRechts, ((int)(resources.GetObject("textBoxRechts.IconPadding"))));
            this.textBoxRechts.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.Double;
            this.textBoxRechts.Name = "textBoxRechts";
            this.toolTip1.SetToolTip(this.textBoxRechts, resources.GetString("textBoxRechts.ToolTip"));
            this.textBoxRechts.TypeConverter = null;
            this.textBoxRechts.Value = null;
            this.textBoxRechts.ValueChanged += new System.EventHandler(this.textBoxMargin_TextChanged);
            this.textBoxRechts.CommitChange += new System.EventHandler(this.textBoxRechts_CommitChange);
            // 
            // labelRechts
            // 
            resources.ApplyResources(this.labelRechts, "labelRechts");
            this.errorProvider1.SetError(this.labelRechts, resources.GetString("labelRechts.Error"));
            this.errorProvider1.SetIconAlignment(this.labelRechts, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelRechts.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.labelRechts, ((int)(resources.GetObject("labelRechts.IconPadding"))));
            this.labelRechts.Name = "labelRechts";
            this.toolTip1.SetToolTip(this.labelRechts, resources.GetString("labelRechts.ToolTip"));
            // 
            // textBoxUnten
            // 
            resources.ApplyResources(this.textBoxUnten, "textBoxUnten");
            this.errorProvider1.SetError(this.textBoxUnten, resources.GetString("textBoxUnten.Error"));
            this.textBoxUnten.FireCommitEventAtTextPropertyChange = false;
            this.textBoxUnten.FireCommitOnLeave = true;
            this.errorProvider1.SetIconAlignment(this.textBoxUnten, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBoxUnten.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.textBoxUnten, ((int)(resources.GetObject("textBoxUnten.IconPadding"))));
            this.textBoxUnten.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.Double;
            this.textBoxUnten.Name = "textBoxUnten";
            this.toolTip1.SetToolTip(this.textBoxUnten, resources.GetString("textBoxUnten.ToolTip"));
            this.textBoxUnten.TypeConverter = null;
            this.textBoxUnten.Value = null;
            this.textBoxUnten.ValueChanged += new System.EventHandler(this.textBoxMargin_TextChanged);
            // 
            // labelUnten
            // 
            resources.ApplyResources(this.labelUnten, "labelUnten");
            this.errorProvider1.SetError(this.labelUnten, resources.GetString("labelUnten.Error"));
            this.errorProvider1.SetIconAlignment(this.labelUnten, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelUnten.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.labelUnten, ((int)(resources.GetObject("labelUnten.IconPadding"))));
            this.labelUnten.Name = "labelUnten";
            this.toolTip1.SetToolTip(this.labelUnten, resources.GetString("labelUnten.ToolTip"));
            // 
            // textBoxLinks
            // 
            resources.ApplyResources(this.textBoxLinks, "textBoxLinks");
            this.errorProvider1.SetError(this.textBoxLinks, resources.GetString("textBoxLinks.Error"));
            this.textBoxLinks.FireCommitEventAtTextPropertyChange = false;
            this.textBoxLinks.FireCommitOnLeave = true;
            this.errorProvider1.SetIconAlignment(this.textBoxLinks, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBoxLinks.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.textBoxLinks, ((int)(resources.GetObject("textBoxLinks.IconPadding"))));
            this.textBoxLinks.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.Double;
            this.textBoxLinks.Name = "textBoxLinks";
            this.toolTip1.SetToolTip(this.textBoxLinks, resources.GetString("textBoxLinks.ToolTip"));
            this.textBoxLinks.TypeConverter = null;
            this.textBoxLinks.Value = null;
            this.textBoxLinks.ValueChanged += new System.EventHandler(this.textBoxMargin_TextChanged);
            // 
            // labelLinks
            // 
            resources.ApplyResources(this.labelLinks, "labelLinks");
            this.errorProvider1.SetError(this.labelLinks, resources.GetString("labelLinks.Error"));
            this.errorProvider1.SetIconAlignment(this.labelLinks, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelLinks.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.labelLinks, ((int)(resources.GetObject("labelLinks.IconPadding"))));
            this.labelLinks.Name = "labelLinks";
            this.toolTip1.SetToolTip(this.labelLinks, resources.GetString("labelLinks.ToolTip"));
            // 
            // textBoxOben
            // 
            resources.ApplyResources(this.textBoxOben, "textBoxOben");
            this.errorProvider1.SetError(this.textBoxOben, resources.GetString("textBoxOben.Error"));
            this.textBoxOben.FireCommitEventAtTextPropertyChange = false;
            this.textBoxOben.FireCommitOnLeave = true;
            this.errorProvider1.SetIconAlignment(this.textBoxOben, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBoxOben.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.textBoxOben, ((int)(resources.GetObject("textBoxOben.IconPadding"))));
            this.textBoxOben.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.Double;
            this.textBoxOben.Name = "textBoxOben";
            this.toolTip1.SetToolTip(this.textBoxOben, resources.GetString("textBoxOben.ToolTip"));
            this.textBoxOben.TypeConverter = null;
            this.textBoxOben.Value = null;
            this.textBoxOben.ValueChanged += new System.EventHandler(this.textBoxMargin_TextChanged);
            // 
            // labelOben
            // 
            resources.ApplyResources(this.labelOben, "labelOben");
            this.errorProvider1.SetError(this.labelOben, resources.GetString("labelOben.Error"));
            this.errorProvider1.SetIconAlignment(this.labelOben, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelOben.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.labelOben, ((int)(resources.GetObject("labelOben.IconPadding"))));
            this.labelOben.Name = "labelOben";
            this.toolTip1.SetToolTip(this.labelOben, resources.GetString("labelOben.ToolTip"));
            // 
            // labelNutzbar
            // 
            resources.ApplyResources(this.labelNutzbar, "labelNutzbar");
            this.errorProvider1.SetError(this.labelNutzbar, resources.GetString("labelNutzbar.Error"));
            this.errorProvider1.SetIconAlignment(this.labelNutzbar, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelNutzbar.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.labelNutzbar, ((int)(resources.GetObject("labelNutzbar.IconPadding"))));
            this.labelNutzbar.Name = "labelNutzbar";
            this.toolTip1.SetToolTip(this.labelNutzbar, resources.GetString("labelNutzbar.ToolTip"));
            // 
            // textBoxNutzbarBreite
            // 
            resources.ApplyResources(this.textBoxNutzbarBreite, "textBoxNutzbarBreite");
            this.errorProvider1.SetError(this.textBoxNutzbarBreite, resources.GetString("textBoxNutzbarBreite.Error"));
            this.textBoxNutzbarBreite.FireCommitEventAtTextPropertyChange = false;
            this.textBoxNutzbarBreite.FireCommitOnLeave = true;
            this.errorProvider1.SetIconAlignment(this.textBoxNutzbarBreite, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBoxNutzbarBreite.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.textBoxNutzbarBreite, ((int)(resources.GetObject("textBoxNutzbarBreite.IconPadding"))));
            this.textBoxNutzbarBreite.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.Double;
            this.textBoxNutzbarBreite.Name = "textBoxNutzbarBreite";
            this.textBoxNutzbarBreite.ReadOnly = true;
            this.textBoxNutzbarBreite.TabStop = false;
            this.toolTip1.SetToolTip(this.textBoxNutzbarBreite, resources.GetString("textBoxNutzbarBreite.ToolTip"));
            this.textBoxNutzbarBreite.TypeConverter = null;
            this.textBoxNutzbarBreite.Value = null;
            // 
            // textBoxNutzbarHöhe
            // 
            resources.ApplyResources(this.textBoxNutzbarHöhe, "textBoxNutzbarHöhe");
            this.errorProvider1.SetError(this.textBoxNutzbarHöhe, resources.GetString("textBoxNutzbarHöhe.Error"));
            this.textBoxNutzbarHöhe.FireCommitEventAtTextPropertyChange = false;
            this.textBoxNutzbarHöhe.FireCommitOnLeave = true;
            this.errorProvider1.SetIconAlignment(this.textBoxNutzbarHöhe, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("textBoxNutzbarHöhe.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.textBoxNutzbarHöhe, ((int)(resources.GetObject("textBoxNutzbarHöhe.IconPadding"))));
            this.textBoxNutzbarHöhe.InputFormat = BriveVik.Common.Controls.Textfields.EditCommitFormat.Double;
            this.textBoxNutzbarHöhe.Name = "textBoxNutzbarHöhe";
            this.textBoxNutzbarHöhe.ReadOnly = true;
            this.textBoxNutzbarHöhe.TabStop = false;
            this.toolTip1.SetToolTip(this.textBoxNutzbarHöhe, resources.GetString("textBoxNutzbarHöhe.ToolTip"));
            this.textBoxNutzbarHöhe.TypeConverter = null;
            this.textBoxNutzbarHöhe.Value = null;
            // 
            // labelNbMal
            // 
            resources.ApplyResources(this.labelNbMal, "labelNbMal");
            this.errorProvider1.SetError(this.labelNbMal, resources.GetString("labelNbMal.Error"));
            this.errorProvider1.SetIconAlignment(this.labelNbMal, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("labelNbMal.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.labelNbMal, ((int)(resources.GetObject("labelNbMal.IconPadding"))));
            this.labelNbMal.Name = "labelNbMal";
            this.toolTip1.SetToolTip(this.labelNbMal, resources.GetString("labelNbMal.ToolTip"));
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            resources.ApplyResources(this.errorProvider1, "errorProvider1");
            this.errorProvider1.XamlImageDefinition = resources.GetString("errorProvider1.XamlImageDefinition");
            // 
            // horizontalRule1
            // 
            resources.ApplyResources(this.horizontalRule1, "horizontalRule1");
            this.errorProvider1.SetError(this.horizontalRule1, resources.GetString("horizontalRule1.Error"));
            this.errorProvider1.SetIconAlignment(this.horizontalRule1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("horizontalRule1.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.horizontalRule1, ((int)(resources.GetObject("horizontalRule1.IconPadding"))));
            this.horizontalRule1.Name = "horizontalRule1";
            this.toolTip1.SetToolTip(this.horizontalRule1, resources.GetString("horizontalRule1.ToolTip"));
            // 
            // rbHochformat
            // 
            resources.ApplyResources(this.rbHochformat, "rbHochformat");
            this.rbHochformat.Checked = true;
            this.errorProvider1.SetError(this.rbHochformat, resources.GetString("rbHochformat.Error"));
            this.rbHochformat.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.rbHochformat.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.MenuHighlight;
            this.errorProvider1.SetIconAlignment(this.rbHochformat, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("rbHochformat.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.rbHochformat, ((int)(resources.GetObject("rbHochformat.IconPadding"))));
            this.rbHochformat.Image = global::BriveVik.Easymap.Controls.Properties.Resources.Orientation_Hochformat;
            this.rbHochformat.Name = "rbHochformat";
            this.rbHochformat.TabStop = true;
            this.toolTip1.SetToolTip(this.rbHochformat, resources.GetString("rbHochformat.ToolTip"));
            this.rbHochformat.UseVisualStyleBackColor = true;
            this.rbHochformat.CheckedChanged += new System.EventHandler(this.OrientierungChanged);
            // 
            // rbQuerformat
            // 
            resources.ApplyResources(this.rbQuerformat, "rbQuerformat");
            this.errorProvider1.SetError(this.rbQuerformat, resources.GetString("rbQuerformat.Error"));
            this.rbQuerformat.FlatAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.rbQuerformat.FlatAppearance.CheckedBackColor = System.Drawing.SystemColors.MenuHighlight;
            this.errorProvider1.SetIconAlignment(this.rbQuerformat, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("rbQuerformat.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.rbQuerformat, ((int)(resources.GetObject("rbQuerformat.IconPadding"))));
            this.rbQuerformat.Image = global::BriveVik.Easymap.Controls.Properties.Resources.Orientation_Querformat;
            this.rbQuerformat.Name = "rbQuerformat";
            this.toolTip1.SetToolTip(this.rbQuerformat, resources.GetString("rbQuerformat.ToolTip"));
            this.rbQuerformat.UseVisualStyleBackColor = true;
            this.rbQuerformat.CheckedChanged += new System.EventHandler(this.OrientierungChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.errorProvider1.SetError(this.label1, resources.GetString("label1.Error"));
            this.errorProvider1.SetIconAlignment(this.label1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label1.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.label1, ((int)(resources.GetObject("label1.IconPadding"))));
            this.label1.Name = "label1";
            this.toolTip1.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.errorProvider1.SetError(this.label2, resources.GetString("label2.Error"));
            this.errorProvider1.SetIconAlignment(this.label2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label2.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.label2, ((int)(resources.GetObject("label2.IconPadding"))));
            this.label2.Name = "label2";
            this.toolTip1.SetToolTip(this.label2, resources.GetString("label2.ToolTip"));
            // 
            // horizontalRule4
            // 
            resources.ApplyResources(this.horizontalRule4, "horizontalRule4");
            this.errorProvider1.SetError(this.horizontalRule4, resources.GetString("horizontalRule4.Error"));
            this.errorProvider1.SetIconAlignment(this.horizontalRule4, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("horizontalRule4.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.horizontalRule4, ((int)(resources.GetObject("horizontalRule4.IconPadding"))));
            this.horizontalRule4.Name = "horizontalRule4";
            this.toolTip1.SetToolTip(this.horizontalRule4, resources.GetString("horizontalRule4.ToolTip"));
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.rbQuerformat);
            this.panel1.Controls.Add(this.rbHochformat);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.label2);
            this.errorProvider1.SetError(this.panel1, resources.GetString("panel1.Error"));
            this.errorProvider1.SetIconAlignment(this.panel1, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("panel1.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.panel1, ((int)(resources.GetObject("panel1.IconPadding"))));
            this.panel1.Name = "panel1";
            this.toolTip1.SetToolTip(this.panel1, resources.GetString("panel1.ToolTip"));
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.errorProvider1.SetError(this.label3, resources.GetString("label3.Error"));
            this.errorProvider1.SetIconAlignment(this.label3, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("label3.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.label3, ((int)(resources.GetObject("label3.IconPadding"))));
            this.label3.Name = "label3";
            this.toolTip1.SetToolTip(this.label3, resources.GetString("label3.ToolTip"));
            // 
            // horizontalRule2
            // 
            resources.ApplyResources(this.horizontalRule2, "horizontalRule2");
            this.horizontalRule2.Caption = WindowlessComponents_Resources.Description_Druckbereich;
            this.errorProvider1.SetError(this.horizontalRule2, resources.GetString("horizontalRule2.Error"));
            this.errorProvider1.SetIconAlignment(this.horizontalRule2, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("horizontalRule2.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this.horizontalRule2, ((int)(resources.GetObject("horizontalRule2.IconPadding"))));
            this.horizontalRule2.Name = "horizontalRule2";
            this.toolTip1.SetToolTip(this.horizontalRule2, resources.GetString("horizontalRule2.ToolTip"));
            // 
            // locTextErrUngueltigerWert
            // 
            resources.ApplyResources(this.locTextErrUngueltigerWert, "locTextErrUngueltigerWert");
            // 
            // locTextWarnungZuKleinerRand
            // 
            resources.ApplyResources(this.locTextWarnungZuKleinerRand, "locTextWarnungZuKleinerRand");
            // 
            // locTextWieAktDruckereinstellung
            // 
            resources.ApplyResources(this.locTextWieAktDruckereinstellung, "locTextWieAktDruckereinstellung");
            // 
            // CtrlPageSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.textBoxNutzbarHöhe);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.textBoxÜberlappung);
            this.Controls.Add(this.textBoxRechts);
            this.Controls.Add(this.labelRechts);
            this.Controls.Add(this.textBoxUnten);
            this.Controls.Add(this.labelUnten);
            this.Controls.Add(this.textBoxLinks);
            this.Controls.Add(this.labelLinks);
            this.Controls.Add(this.checkBoxAdaptElements);
            this.Controls.Add(this.labelMasze);
            this.Controls.Add(this.textBoxOben);
            this.Controls.Add(this.labelOben);
            this.Controls.Add(this.comboBoxFlaechenauswahl);
            this.Controls.Add(this.textBoxHöhe);
            this.Controls.Add(this.labelCmMal);
            this.Controls.Add(this.textBoxBreite);
            this.Controls.Add(this.labelNutzbar);
            this.Controls.Add(this.textBoxNutzbarBreite);
            this.Controls.Add(this.labelNbMal);
            this.Controls.Add(this.horizontalRule1);
            this.Controls.Add(this.horizontalRule4);
            this.Controls.Add(this.horizontalRule2);
            this.errorProvider1.SetError(this, resources.GetString("$this.Error"));
            this.errorProvider1.SetIconAlignment(this, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("$this.IconAlignment"))));
            this.errorProvider1.SetIconPadding(this, ((int)(resources.GetObject("$this.IconPadding"))));
            this.Name = "CtrlPageSettings";
            this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
