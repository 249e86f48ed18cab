/*
 * Edits the coloring of a two-axis grid analysis. The analysis is assigned through
 * BostonGridAnalyse, whose setter passes it to the embedded grid editor and then syncs the combos
 * and control visibility. Of the two classifications X and Y, the one whose "ColorMode" extended
 * property is "CLR" supplies hues and the other supplies brightness. The settings-grid combos
 * choose between composing colors and a predefined matrix, and pick which axis holds the hues;
 * their change handlers route into Apply, which swaps colors and mode markers between the axes.
 * Toolbar items load or save palettes, apply gradients or restore defaults, each bracketed by
 * BeginInit/EndInit on the grid editor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Classify;
using BriveVik.Classify.WinForms.UI;
using TypeConverter = BriveVik.Common.TypeConverter.BrushRGBTypeConverter;
using Brush = BriveVik.Drawing.Brush;
using Color = BriveVik.Drawing.Color;
using Size = System.Drawing.Size;
using GarlaRio = BriveVik.Common.GarlaRio;

namespace BriveVik.Maps.Analysis.PropertyPages
{
    [ToolboxItem(false)]
    public partial class PageBostonGrid : UserControl, IMinimumSizeEx
    {
        /// <summary>
        /// Armed when an analysis with color merging disabled is assigned, or after a palette load
        /// in that state. It is cleared by the first warning or by restoring defaults, so the
        /// warning appears at most once per arming.
        /// </summary>
        private bool m_bWarnIfSwitchToMerge;
        /// <summary>
        /// Backing field of BostonGridAnalyse. The menu and settings handlers dereference it
        /// directly, so they assume an analysis has already been assigned.
        /// </summary>
        private Mapbased.BostonGridFlaechenfaerbung m_analyse;

        public PageBostonGrid()
        {
            // Must run first, since every control field used below is created there.
            InitializeComponent();
            edit2dGrid2.Font = this.Font;
            edit2dGrid2.IgnoreAnalyseChangeIfInvisible = true;
            // Lets the rest-class item show and edit its value as a brush through the special
            // drop-down editor.
            settingsGridItemFarbeRestklasse.Converter = new TypeConverter();
            settingsGridItemFarbeRestklasse.Editor = new BriveVik.Classify.WinForms.TabbedEditCtrl.SpecialBrushDropDownEditor();
            toolStripSplitButtonFarben.DropDownDirection = ToolStripDropDownDirection.BelowRight;
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Detaches the analysis from the grid editor through the property setter; any
                // exception is swallowed so component disposal still runs.
                BostonGridAnalyse = null;
            }
            catch
            {
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private Size AddTablePanelToCalculatedSize(Size calculatedSize)
        {
            // The fixed spacing between the settings panel and the grid editor, scaled for the
            // current DPI.
            int offset = this.GetDpiAware(20);
            Size tablePanelSize = edit2dGrid2.PreferredSize;
            // Stacks the grid below the settings: heights add up, width is the wider of the two.
            // Example: settings 300x200, grid 250x150, offset 20 gives 300x370.
            calculatedSize.Height += tablePanelSize.Height + offset;
            calculatedSize.Width = Math.Max(
                calculatedSize.Width, tablePanelSize.Width + offset);
            return calculatedSize;
        }
        public override Size GetPreferredSize(Size proposedSize)
        {
            if (AutoSize)
            {
                AutoSizeHelper.GetPreferredAutoSize(this);
            }
            // Only the settings panel's children are measured here; the grid editor is added
            // afterwards.
            var size = PreferredSizeCalculations.CalcPreferredSizeFromChilds(this.panelEinstellungen, proposedSize);
            size = AddTablePanelToCalculatedSize(size);
            return size;
        }
        Size IMinimumSizeEx.GetScrollFreeMinimumSize()
        {
            var size = PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(this.panelEinstellungen);
            size = AddTablePanelToCalculatedSize(size);
            return size;
        }
        /// <summary>
        /// Always derived from the children; the setter discards assignments so the computed
        /// minimum cannot be overridden.
        /// </summary>
        public override Size MinimumSize
        {
            get
            {
                var size = PreferredSizeCalculations.CalcMinimumSizeFromChilds(this.panelEinstellungen);
                size = AddTablePanelToCalculatedSize(size);
                return size;
            }
            set
            {
                /* ignore */
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
        }

        protected override void OnLoad(EventArgs e)
        {
            // The category can only be collapsed once the settings grid is loaded, so this happens
            // on load rather than in the constructor.
            base.OnLoad(e);
            // Analysebereich einklappen
            settingsGrid1.SetExpanded(settingsGridCategoryItemAnalysebereich, false);
        }

        public Mapbased.BostonGridFlaechenfaerbung BostonGridAnalyse
        {
            get
            {
                return m_analyse;
            }
            set
            {
                // The grid editor receives the new analysis before the combos are synced, so it
                // shows the same object this page edits.
                m_analyse = value;
                edit2dGrid2.Analyse = m_analyse;
                if (m_analyse != null)
                {
                    // The switch warning is armed only when the assigned analysis does not yet
                    // merge colors; on null the previous flag value stays.
                    m_bWarnIfSwitchToMerge = !m_analyse.EnableColorMerge;
                }
                // Both calls return early when the analysis is null, leaving the controls as they
                // were.
                InitCombos();
                EnableControls();
            }
        }

        /// <summary>
        /// Returns the saturation label for the color label and the color label for anything else,
        /// so the two axis combos can be kept opposite.
        /// </summary>
        private object SelectOther(object value)
        {
            return Equals(value, localizedTextFarbe.Value)
                       ? (object)localizedTextSaettigung.Value
                       : (object)localizedTextFarbe.Value;
        }

        /// <summary>
        /// Needs both axis classifications; without them the combos and the rest-class value are
        /// left unchanged.
        /// </summary>
        private void InitCombos()
        {
            if (BostonGridAnalyse == null ||
                BostonGridAnalyse.KlassifizierungX == null ||
                BostonGridAnalyse.KlassifizierungY == null)
            {
                return;
            }
            /* set x/y axis combos according to the axis that holds the colors */
            if (XAxisHasColors)
            {
                settingsGridComboboxItemXAchse.PropertyValue = localizedTextFarbe.Value;
                settingsGridComboboxItemYAchse.PropertyValue = localizedTextSaettigung.Value;
            }
            else
            {
                settingsGridComboboxItemXAchse.PropertyValue = localizedTextSaettigung.Value;
                settingsGridComboboxItemYAchse.PropertyValue = localizedTextFarbe.Value;
            }
            // The rest-class brush comes from the common classification, not from either axis.
            settingsGridItemFarbeRestklasse.PropertyValue =
                BostonGridAnalyse.KlassifizierungCommon.Restklasse.farbe;
        }

        private bool XAxisHasColors
        {
            get
            {
                // True only when X is marked exactly "CLR"; any other marker makes Y count as the
                // color axis.
                return BostonGridAnalyse.KlassifizierungX.ExtendedProperties["ColorMode"] == "CLR";
            }
        }

        /// <summary>
        /// Always the opposite axis of KlassifizierungHell, both decided by the same marker.
        /// </summary>
        private Klassifizierung KlassifizierungClr
        {
            get
            {
                return XAxisHasColors ? BostonGridAnalyse.KlassifizierungX : BostonGridAnalyse.KlassifizierungY;
            }
        }
        private Klassifizierung KlassifizierungHell
        {
            get
            {
                return XAxisHasColors ? BostonGridAnalyse.KlassifizierungY : BostonGridAnalyse.KlassifizierungX;
            }
        }

        /// <summary>
        /// Brings the axis data in line with the X combo. Nothing happens when the combo already
        /// matches the axis marked "CLR".
        /// </summary>
        private void Apply()
        {
            if (BostonGridAnalyse == null)
            {
                return;
            }
            bool useXForColor = XAxisHasColors;
            bool userChoiceForXColor = Equals(settingsGridComboboxItemXAchse.PropertyValue, localizedTextFarbe.Value);
            // Example: X is "CLR" and the user picks saturation for X, so useXForColor is true,
            // userChoiceForXColor false, and the swap runs.
            if (useXForColor == userChoiceForXColor)
            {
                return;
            }
            // Both axes are cloned and their colors saved before either is restored, because
            // restoring X first would otherwise overwrite the colors Y needs.
            Klassifizierung klassifDummyX =
                (Klassifizierung)BostonGridAnalyse.KlassifizierungX.Clone();
            Klassifizierung klassifDummyY =
                (Klassifizierung)BostonGridAnalyse.KlassifizierungY.Clone();
            klassifDummyX.SaveColors();
            klassifDummyY.SaveColors();

            edit2dGrid2.BeginInit();

            // Swapping axes only makes sense in compose mode, so merging is forced on here.
            m_analyse.EnableColorMerge = true;
            BostonGridAnalyse.KlassifizierungX.RestoreColors(klassifDummyY);
            BostonGridAnalyse.KlassifizierungY.RestoreColors(klassifDummyX);
            // The mode markers are swapped too, so XAxisHasColors afterwards agrees with the combo
            // and a repeated call does nothing.
            BostonGridAnalyse.KlassifizierungX.ExtendedProperties["ColorMode"] =
                klassifDummyY.ExtendedProperties["ColorMode"];
            BostonGridAnalyse.KlassifizierungY.ExtendedProperties["ColorMode"] =
                klassifDummyX.ExtendedProperties["ColorMode"];

            edit2dGrid2.EndInit();
            edit2dGrid2.Redraw();
        }

        #region farbberechnung

        private void cbVerlaufX_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void cbVerlaufY_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Pushes the analysis's merge flag into the color-calculation combo, then updates the
        /// mode-dependent visibility.
        /// </summary>
        private void EnableControls()
        {
            if (m_analyse == null)
            {
                return;
            }
            if (m_analyse.EnableColorMerge)
            {
                settingsGridComboboxItemFarbberechnung.PropertyValue = this.localizedTextFarbenZusammensetzen.Value;
            }
            else
            {
                settingsGridComboboxItemFarbberechnung.PropertyValue = this.localizedTextVordefinierteFarbmatrix.Value;
            }
            EnableFarbmodusDependentControls();
        }

        /// <summary>
        /// Reads the combo, not the analysis, so it reflects the user's pending choice.
        /// </summary>
        private bool UseFarbzusammensetzung
        {
            get
            {
                return Equals(
                    this.settingsGridComboboxItemFarbberechnung.PropertyValue, localizedTextFarbenZusammensetzen.Value);
            }
        }

        /// <summary>
        /// Axis combos and the gradient items show only in compose mode; restoring defaults shows
        /// only in matrix mode.
        /// </summary>
        private void EnableFarbmodusDependentControls()
        {
            bool useCompose = UseFarbzusammensetzung;
            settingsGridComboboxItemXAchse.Visible = useCompose;
            settingsGridComboboxItemYAchse.Visible = useCompose;
            farbverlaufToolStripMenuItem.Visible = useCompose;
            sättigungsverlaufToolStripMenuItem.Visible = useCompose;
            standardfarbenWiederherstellenToolStripMenuItem.Visible = !useCompose;
        }

        /// <summary>
        /// Warns only when armed and compose mode is selected.
        /// </summary>
        private void WarnSwitch()
        {
            if (!m_bWarnIfSwitchToMerge)
            {
                return;
            }
            if (!UseFarbzusammensetzung)
            {
                return;
            }
            // Disarmed before the dialog, so the warning does not come back whichever button is
            // pressed.
            m_bWarnIfSwitchToMerge = false;
            if (MessageBox.Show(this.localizedTextWarnungWechsel,
                                 this.localizedTextHinweis,
                                 MessageBoxButtons.OKCancel,
                                 MessageBoxIcon.Warning,
                                 MessageBoxDefaultButton.Button1) == DialogResult.OK)
            {
                return;
            }
            // On cancel the combo returns to the predefined matrix, and the callers then copy that
            // choice into the analysis.
            settingsGridComboboxItemFarbberechnung.PropertyValue = localizedTextVordefinierteFarbmatrix.Value;
        }

        /// <summary>
        /// Both switch methods run the same steps: warn, copy the combo choice to the analysis,
        /// resync the controls, and apply the axis assignment if merging is on.
        /// </summary>
        private void SwitchFarbmodusZusammensetzen()
        {
            WarnSwitch();
            m_analyse.EnableColorMerge = UseFarbzusammensetzung;
            EnableControls();
            if (m_analyse.EnableColorMerge)
            {
                Apply();
            }
        }

        private void SwitchFarbmodusNichtZusammensetzen()
        {
            WarnSwitch();
            m_analyse.EnableColorMerge = UseFarbzusammensetzung;
            EnableControls();
            if (m_analyse.EnableColorMerge)
            {
                Apply();
            }
        }

        #endregion farbberechnung

        #region farben laden/speichern

        private void ladenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PalFileBrowserDialog fileBrowser = new PalFileBrowserDialog();
            // The open-file dialog is used only as a store for the filter and title; the palette
            // browser is what is shown.
            fileBrowser.Filter = this.openFileDialogPal.Filter;
            fileBrowser.Folder = GarlaRio.CommonPaths.PalettePath;
            if (!string.IsNullOrEmpty(openFileDialogPal.Title))
            {
                fileBrowser.Text = openFileDialogPal.Title;
            }
            DialogResult result = fileBrowser.ShowDialog(this);
            if (result == DialogResult.OK)
            {
                edit2dGrid2.BeginInit();
                try
                {
                    // In compose mode the palette goes to the hue axis; otherwise it goes to the
                    // common classification.
                    var klassif = m_analyse.EnableColorMerge
                                      ? KlassifizierungClr
                                      : m_analyse.KlassifizierungCommon;
                    // Explicit colors are removed first, so the loaded palette is not masked by
                    // earlier per-class overrides.
                    klassif.RemoveExplicitColors();
                    klassif.LoadPalFile(fileBrowser.SelectedFile);
                }
                finally
                {
                    // EndInit runs in finally, so a failed load does not leave the grid editor in
                    // init state.
                    edit2dGrid2.EndInit();
                }
                edit2dGrid2.SetDirty();
                edit2dGrid2.Invalidate();
                // Re-arms the warning when colors were loaded into the predefined matrix.
                m_bWarnIfSwitchToMerge = !m_analyse.EnableColorMerge;
            }
        }

        private void speichernToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.saveFileDialogPal.InitialDirectory = GarlaRio.CommonPaths.PalettePath;
            this.saveFileDialogPal.RestoreDirectory = true;
            var result = saveFileDialogPal.ShowDialog(this);
            // Only Cancel aborts; any other result saves to the chosen file name.
            if (result == DialogResult.Cancel)
            {
                return;
            }
            // Picks the same target classification as loading, so save and load round-trip the
            // same colors.
            var klassif = m_analyse.EnableColorMerge
                              ? KlassifizierungClr
                              : m_analyse.KlassifizierungCommon;
            klassif.SavePalFile(saveFileDialogPal.FileName);
        }
        #endregion farben laden/speichern

        #region settingsGrid

        private void settingsGridComboboxItemFarbberechnung_PropertyValueChanged(object sender, EventArgs e)
        {
            // Visibility is updated from the combo at once, before the warning dialog can reset
            // it.
            EnableFarbmodusDependentControls();
            if (UseFarbzusammensetzung)
            {
                SwitchFarbmodusZusammensetzen();
            }
            else
            {
                SwitchFarbmodusNichtZusammensetzen();
            }
        }

        private void settingsGridComboboxItemFarbberechnung_ValuesRequested(object sender, ValuesRequestedEventArgs e)
        {
            e.AvailableValues = new string[] { localizedTextFarbenZusammensetzen.Value,
                                               localizedTextVordefinierteFarbmatrix.Value};
        }

        /// <summary>
        /// Also wired to the Y-axis combo in InitializeComponent, so both combos offer the same two
        /// labels.
        /// </summary>
        private void settingsGridComboboxItemXAchse_ValuesRequested(object sender, ValuesRequestedEventArgs e)
        {
            e.AvailableValues = new string[] { localizedTextFarbe.Value,
                                               localizedTextSaettigung.Value};
        }

        private void settingsGridComboboxItemXAchse_PropertyValueChanged(object sender, EventArgs e)
        {
            // Both axes may not hold the same role, so Y is flipped to the other label before
            // Apply reads the X choice.
            if (Equals(settingsGridComboboxItemXAchse.PropertyValue, settingsGridComboboxItemYAchse.PropertyValue))
            {
                // swap axis values
                settingsGridComboboxItemYAchse.PropertyValue =
                    SelectOther(settingsGridComboboxItemYAchse.PropertyValue);
            }
            Apply();
        }

        private void settingsGridComboboxItemYAchse_PropertyValueChanged(object sender, EventArgs e)
        {
            // Mirrors the X handler: X is flipped so the axes stay opposite, and Apply again
            // decides from X.
            if (Equals(settingsGridComboboxItemXAchse.PropertyValue, settingsGridComboboxItemYAchse.PropertyValue))
            {
                // swap axis values
                settingsGridComboboxItemXAchse.PropertyValue =
                    SelectOther(settingsGridComboboxItemXAchse.PropertyValue);
            }
            Apply();
        }

        private void settingsGridItemFarbeRestklasse_PropertyValueChanged(object sender, EventArgs e)
        {
            // A value that is not a Brush is stored as null.
            BostonGridAnalyse.KlassifizierungCommon.Restklasse.farbe =
                settingsGridItemFarbeRestklasse.PropertyValue as Brush;
        }

        #endregion settingsGrid

        #region XamlToolStripDropDownButtonFarben

        private void farbverlaufToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using DlgFarbverlauf dlg = new DlgFarbverlauf();
            // The dialog is seeded with the hue axis's current gradient and class count.
            dlg.Farbverlauf = KlassifizierungClr.Farbverlauf;
            dlg.AnzahlFarben = KlassifizierungClr.Count;
            if (dlg.ShowDialog(this) == DialogResult.Cancel)
            {
                return;
            }

            edit2dGrid2.BeginInit();

            // A gradient implies compose mode, so merging is switched on and the combos resynced
            // before recoloring.
            m_analyse.EnableColorMerge = true;
            EnableControls();
            // Explicit colors on the common classes are cleared too, so the composed colors become
            // visible.
            BostonGridAnalyse.KlassifizierungCommon.RemoveExplicitColors();
            KlassifizierungClr.RemoveExplicitColors();
            KlassifizierungClr.ApplyColors(dlg.Farbverlauf);

            edit2dGrid2.EndInit();
            edit2dGrid2.SetDirty();
            edit2dGrid2.Refresh();
        }

        private void standardfarbenWiederherstellenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Drops per-class overrides in the common classification before both axes get their
            // default colors.
            foreach (Werteklasse wk in m_analyse.KlassifizierungCommon)
            {
                wk.FarbeExplizit = false;
            }
            edit2dGrid2.BeginInit();

            m_analyse.KlassifizierungX.RemoveExplicitColors();
            m_analyse.KlassifizierungY.RemoveExplicitColors();
            // The defaults are a green-yellow-red hue axis on X and a black-to-gray brightness
            // axis on Y, with the markers set to match.
            m_analyse.KlassifizierungX.ApplyColors(Color.Green, Color.Yellow, Color.Red);
            m_analyse.KlassifizierungY.ApplyColors(Color.Black, Color.Gray);
            m_analyse.KlassifizierungX.ExtendedProperties["ColorMode"] = "CLR";
            m_analyse.KlassifizierungY.ExtendedProperties["ColorMode"] = "BW";
            m_analyse.EnableColorMerge = true;
            // The switch to compose mode is what the user asked for here, so it is not warned of.
            m_bWarnIfSwitchToMerge = false;
            // The combos are resynced because the markers may have moved the hue axis back to X.
            InitCombos();
            EnableControls();

            edit2dGrid2.EndInit();
            edit2dGrid2.SetDirty();
            edit2dGrid2.Invalidate();
        }

        private void sättigungsverlaufToolStripMenuItem_Click(object sender, EventArgs e)
        {
            using Common.UI.SaettigungsverlaufDlg.SaettigungsverlaufDlg dlg = new Common.UI.SaettigungsverlaufDlg.SaettigungsverlaufDlg();
            // Only the red channel of the first and last brightness class is read, which assumes
            // those classes are gray.
            Color von = CommonBrush.GetRepresentativeColor(KlassifizierungHell[0].farbe);
            Color nach = CommonBrush.GetRepresentativeColor(KlassifizierungHell[KlassifizierungHell.Count - 1].farbe);
            // Maps 0..255 to 0..1; for example R=128 gives about 0.502.
            dlg.HelligkeitVon = von.R / 255f;
            dlg.HelligkeitNach = nach.R / 255f;
            dlg.StartPosition = FormStartPosition.CenterParent;
            if (dlg.ShowDialog(this) == DialogResult.Cancel)
            {
                return;
            }
            // Converts back with truncation: 0.502 gives 128, but 0.5 gives 127.
            int dlgFrom = (int)(dlg.HelligkeitVon * 255f);
            int dlgTo = (int)(dlg.HelligkeitNach * 255f);
            // Builds opaque grays from equal R, G and B values for the ramp ends.
            von = Color.FromArgb(255, dlgFrom, dlgFrom, dlgFrom);
            nach = Color.FromArgb(255, dlgTo, dlgTo, dlgTo);

            // A brightness ramp implies compose mode, so merging is forced on before the
            // brightness axis is recolored.
            m_analyse.EnableColorMerge = true;
            EnableControls();
            edit2dGrid2.BeginInit();
            BostonGridAnalyse.KlassifizierungCommon.RemoveExplicitColors();
            KlassifizierungHell.RemoveExplicitColors();
            KlassifizierungHell.ApplyColors(von, nach);

            edit2dGrid2.EndInit();
            edit2dGrid2.SetDirty();
            edit2dGrid2.Refresh();
        }

        #endregion XamlToolStripDropDownButtonFarben
    }
}
