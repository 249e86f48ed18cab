/*
 * Edits a continuous colour classification in a WinForms user control, working on a private clone
 * of a Klassifizierung. Setting Klassifizierung clones the input, regenerates it as a linear
 * classless classification and pushes its gradient, residual-class brush, forced range and
 * midpoint value into the histogram, settings grid and trackbar. Klassifizierung must be set
 * before Daten, because the Daten setter reads its DataType. Setting Daten then rebuilds the
 * bounds from the data. Grid edits, trackbar scrolls and histogram double-clicks write back into
 * m_klassifizierung and reapply m_verlauf, while the toolbar's drop-down commands are also copied
 * into the histogram's context menu.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Drawing;
using BriveVik.Common;
using BriveVik.Common.CommandSupport.Controls;
using BriveVik.Common.Controls.TypeEditors.Forms;
using BriveVik.Common.Graphics;
using BriveVik.Classify.WinForms.UI.EditCtrlCommands;
using BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands;
using BriveVik.Classify.WinForms.Controls;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.CommandSupport.CommandUpdater;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.Logging;
using BriveVik.Common.TypeConverter;
using BriveVik.Classify.WinForms.TabbedEditCtrl.AnalysebereichUI;
using BriveVik.Common.Controls.PropertyEditors;
using Color = BriveVik.Drawing.Color;
using CmdEditFarbverlauf = BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands.CmdEditFarbverlauf;
using CmdLoadFarbverlaufFromPal = BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands.CmdLoadFarbverlaufFromPal;
using CmdSaveFarbverlaufAsPal = BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands.CmdSaveFarbverlaufAsPal;
using CmdRevertFarbverlauf = BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands.CmdRevertFarbverlauf;
using CmdSaveKlassifizierungAsXml = BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands.CmdSaveKlassifizierungAsXml;
using CmdLoadKlassifizierungFromXml = BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands.CmdLoadKlassifizierungFromXml;
using CmdCopyKlassifizierung = BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands.CmdCopyKlassifizierung;
using CmdPasteKlassifizierung = BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands.CmdPasteKlassifizierung;
using Size = System.Drawing.Size;
using SizeF = System.Drawing.SizeF;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl
{
    /// <summary>
    /// The control is hidden from the designer toolbox and implements IEditKlassifizierungPage so a
    /// tabbed editor can host it as one page.
    /// </summary>
    [ToolboxItem(false)]
    public class StetigeFarbKlassifizierung : UserControl, IEditKlassifizierungPage
    {
        /// <summary>
        /// This is the key in ExtendedProperties that holds the midpoint slider value as text; a
        /// value of 50 is stored by leaving the key out.
        /// </summary>
        private static string TrackBarMittelpunktStuetzpunktPropName = "FvStgMp";
        /// <summary>
        /// This is the slider value the gradient was last moved to, used as the "old" position by
        /// OnUpdateMittelpunktStuetzpunkt; it starts at 50 to match the default that Load returns.
        /// </summary>
        private int m_nLastMittelpunktStuetzpunktValue = 50;

        /// <summary>
        /// The range cells accept null so an empty entry clears a forced bound, and the residual
        /// class is edited as a brush through an RGB converter and drop-down editor.
        /// </summary>
        public StetigeFarbKlassifizierung()
        {
            InitializeComponent();

            settingsGridItemAnalysebereichVon.TreatAsNullable = true;
            settingsGridItemAnalysebereichBis.TreatAsNullable = true;

            settingsGridItemRestklasse.Converter = new BrushRGBTypeConverter();
            settingsGridItemRestklasse.Editor = new SpecialBrushDropDownEditor();

            toolStripDropDownButtonKlassifizierung.XamlImageDefinition = Command_Resources.HeaderWerteklassenXaml;
            toolStripDropDownButtonFarben.XamlImageDefinition = Command_Resources.HeaderFarbenXaml;
            // AddCommands must run after InitializeComponent, because it copies the drop-down
            // items created there.
            AddCommands();
        }

        #region "Dynamikanpassung"

        /// <summary>
        /// The analysis-range category starts collapsed unless a forced minimum or maximum is set;
        /// OnAfterKlassifizierungChanged expands it again when bounds exist.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (Klassifizierung == null || (Klassifizierung.ForceMin == null && Klassifizierung.ForcedMax == null))
            {
                settingsGrid1.SetExpanded(settingsGridCategoryItem1, false);
            }
            AdaptPanelSizes();
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            Size sz = BriveVik.Common.Controls.Containers.PreferredSizeCalculations.CalcPreferredSizeFixed(this, 350, 240, proposedSize);
            return sz;
        }

        /// <summary>
        /// The minimum size is always computed from the child controls, and the setter discards any
        /// assigned value, so neither the designer nor a caller can fix a different minimum.
        /// </summary>
        public override Size MinimumSize
        {
            get
            {
                return PreferredSizeCalculations.CalcMinimumSizeFromChilds(this);
            }
            set
            {
                // Override to use the Boundscontrol's minimum
            }
        }

        /// <summary>
        /// The top panel is resized later at lowest priority through the Deferrer instead of inside
        /// the grid's size-change notification.
        /// </summary>
        private void settingsGrid1_PreferredSizeChanged(object sender, EventArgs e)
        {
            Deferrer.EnqueueDeferredAction(AdaptPanelSizes, Deferrer.Priority.Lowest);
        }

        /// <summary>
        /// Only the height changes: panelOben takes the height its children prefer at the panel's
        /// current size.
        /// </summary>
        private void AdaptPanelSizes()
        {
            panelOben.Height = panelOben.CalcPreferredSizeFromChilds(panelOben.Size).Height;
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            AdaptPanelSizes();
        }
        #endregion

        #region " Datenbindung "

        /// <summary>
        /// Kontextmenü mit den Commands der Toolbuttons befüllen
        /// </summary>
        private void AddCommands()
        {
            //----------------------
            // Contextmenü Farbfeld
            //----------------------

            // Menüitems im ContextMenü von den Menü-Items der Toolbuttons bereitstellen.
            CommandBoundItemCloner.CopyItems<CommandBoundToolStripMenuItem>(contextMenuFarbfeld.Items, toolStripDropDownButtonKlassifizierung.DropDownItems);
            // The separator splits the copied classification items from the copied colour items in
            // the context menu.
            contextMenuFarbfeld.Items.Add(new ToolStripSeparator());
            CommandBoundItemCloner.CopyItems<CommandBoundToolStripMenuItem>(contextMenuFarbfeld.Items, toolStripDropDownButtonFarben.DropDownItems);

            //-----------------
            // Buttons updaten
            //-----------------
            contextMenuFarbfeld.UpdateItems();
            // Both the context menu and the toolbar refresh their command-bound items once the
            // copies exist.
            toolStripCommands.UpdateItems();
        }
        #endregion
        #region " Interface-Implementationen "

        /// <summary>
        /// The setter stores the data first, so InitHistogramm can use it even when regeneration is
        /// skipped for an unsupported type.
        /// </summary>
        public System.Collections.IEnumerable Daten
        {
            get
            {
                return m_daten;
            }
            set
            {
                m_daten = value;
                // Classes and histogram range are rebuilt only for numeric or DateTime data types;
                // for any other type the new data is kept but nothing is recomputed.
                if (!(Klassifizierung.DataType.IsNumeric() || Klassifizierung.DataType == typeof(DateTime)))
                {
                    return;
                }
                InitKlassifizierung();
                InitHistogramm();
            }
        }

        private System.Collections.IEnumerable m_daten;
        private Verlauf<Color> m_verlauf;
        /// <summary>
        /// This converter formats histogram values and, when EditFormattedValues is true, also
        /// parses and formats the range cells.
        /// </summary>
        private TypeConverter _DatenConverter;

        [Description("TypeConverter für formatierte Ausgabe der Daten.")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TypeConverter DatenConverter
        {
            get
            {
                return _DatenConverter;
            }
            set
            {
                _DatenConverter = value;
                colorHistogramm1.ValuesConverter = _DatenConverter;
                UpdateAnalysebereichConverter();
            }
        }

        private bool _EditFormattedValues;

        [Description("Sollen beim Editieren die formatierten Werte verwendet werden?")]
        [DefaultValue(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool EditFormattedValues
        {
            get
            {
                return _EditFormattedValues;
            }
            set
            {
                _EditFormattedValues = value;
                UpdateAnalysebereichConverter();
            }
        }

        /// <summary>
        /// The formatting converter is used only when EditFormattedValues is set and a
        /// DatenConverter exists. Otherwise the data type's default converter is used, for example
        /// DoubleConverter for a double DataType, or a StringConverter before any classification is
        /// set. The result is always wrapped in AnalysebereichTolerantConverter.
        /// </summary>
        private TypeConverter GetAnalysebereichConverter()
        {
            TypeConverter usedConverter = EditFormattedValues ? DatenConverter : null;
            if (usedConverter == null)
            {
                usedConverter = Klassifizierung == null
                  ? new System.ComponentModel.StringConverter()
                  : TypeDescriptor.GetConverter(Klassifizierung.DataType);
            }
            return new AnalysebereichTolerantConverter(usedConverter);
        }

        /// <summary>
        /// One converter instance is shared by both range cells, so Von and Bis always parse and
        /// format alike.
        /// </summary>
        private void UpdateAnalysebereichConverter()
        {
            TypeConverter conv = GetAnalysebereichConverter();
            settingsGridItemAnalysebereichVon.Converter = conv;
            settingsGridItemAnalysebereichBis.Converter = conv;
        }

        private Klassifizierung m_klassifizierung;

        public Klassifizierung Klassifizierung
        {
            get
            {
                return m_klassifizierung;
            }
            // Null is rejected, and the value is cloned, so later edits never change the caller's
            // object.
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                m_klassifizierung = value.CloneTyped();
                // a und b sollten immer als Parameter angegeben werden
                var a = (IComparable) 0d.GetFromDouble(m_klassifizierung.DataType);
                var b = (IComparable) 1d.GetFromDouble(m_klassifizierung.DataType);

                m_klassifizierung.GenKlassenlos(a, b, KlassenlosModes.Linear);
                OnAfterKlassifizierungChanged(true);
            }
        }

        /// <summary>
        /// This updates the held instance in place from k instead of replacing it, so the histogram
        /// and commands keep referencing the same object, and the classes are not regenerated.
        /// </summary>
        internal void UpdateKlassifizierung(Klassifizierung k)
        {
            Klassifizierung.CopyInto(k, m_klassifizierung);
            OnAfterKlassifizierungChanged(false);
        }
        /// <summary>
        /// The gradient is set first, so InitKlassifizierung can apply it. The converter is set
        /// before the range values, so the cells format with the matching type.
        /// </summary>
        private void OnAfterKlassifizierungChanged(bool callInitKlassifizierung)
        {
            SetVerlaufAusKlassifizierung(Klassifizierung);

            colorHistogramm1.Klassifizierung = Klassifizierung;
            settingsGridItemRestklasse.PropertyValue = Klassifizierung.Restklasse.farbe;

            TraceHelper.Assert(Klassifizierung.DataType == Klassifizierung.DataType);
            UpdateAnalysebereichConverter();
            settingsGridItemAnalysebereichVon.PropertyValue = Klassifizierung.ForceMin;
            settingsGridItemAnalysebereichBis.PropertyValue = Klassifizierung.ForcedMax;
            if (Klassifizierung.ForceMin != null || Klassifizierung.ForcedMax != null)
            {
                settingsGrid1.SetExpanded(settingsGridCategoryItem1, true);
            }

            if (callInitKlassifizierung)
            {
                InitKlassifizierung();
            }
            // Assigning the property also resets m_nLastMittelpunktStuetzpunktValue and writes the
            // value back, so a later scroll measures its shift from the loaded position.
            TrackBarMittelpunktStuetzpunkt = LoadTrackBarMittelpunktStuetzpunkt(Klassifizierung.ExtendedProperties);
            InitHistogramm();
        }

        /// <summary>
        /// The gradient comes from k's Farbverlauf and is simplified through
        /// SpecialVerlaufInterpolation before it is edited.
        /// </summary>
        internal void SetVerlaufAusKlassifizierung(Klassifizierung k)
        {
            if (k == null)
            {
                throw new ArgumentNullException();
            }
            m_verlauf = k.Farbverlauf;
            SpecialVerlaufInterpolation.SimplifyVerlauf(m_verlauf);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TrackBarMittelpunktStuetzpunkt
        {
            get
            {
                return trackBarMittelpunktStuetzpunkt.Value;
            }
            // Setting the value only records and persists it; unlike a user scroll, it does not
            // move any gradient stops.
            set
            {
                trackBarMittelpunktStuetzpunkt.Value = value;
                m_nLastMittelpunktStuetzpunktValue = TrackBarMittelpunktStuetzpunkt;
                SaveTrackBarMittelpunktStuetzpunkt();
            }
        }

        /// <summary>
        /// The key is removed before Add, because Dictionary.Add throws on a duplicate key. For
        /// example, 70 stores "70", while 50 leaves no entry.
        /// </summary>
        private void SaveTrackBarMittelpunktStuetzpunkt()
        {
            m_klassifizierung.ExtendedProperties.Remove(TrackBarMittelpunktStuetzpunktPropName);
            if (TrackBarMittelpunktStuetzpunkt != 50)
            {
                m_klassifizierung.ExtendedProperties.Add(TrackBarMittelpunktStuetzpunktPropName,
                  TrackBarMittelpunktStuetzpunkt.ToString());
            }
        }

        /// <summary>
        /// The method returns 50 when the key is missing or its text is not an integer; for
        /// example, "abc" yields 50.
        /// </summary>
        private int LoadTrackBarMittelpunktStuetzpunkt(System.Collections.Generic.Dictionary<string, string> extendedProperties)
        {
            string valueStr;
            if (!extendedProperties.TryGetValue(TrackBarMittelpunktStuetzpunktPropName, out valueStr))
            {
                return 50;
            }
            int valueInt;
            return int.TryParse(valueStr, out valueInt) ? valueInt : 50;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public string Description { get; set; }

        /// <summary>
        /// The text box shows the extended property's value, or defText when the key is missing or
        /// holds null.
        /// </summary>
        private void InitBezeichnungsbox(TextBox tb, string prop, string defText)
        {
            var ep = m_klassifizierung.ExtendedProperties;
            if (!ep.TryGetValue(prop, out var val))
            {
                val = null;
            }
            if (val == null)
            {
                tb.Text = defText;
            }
            else
            {
                tb.Text = val;
            }
        }

        /// <summary>
        /// Without data both limits are null; with data, GetMinMaxForced computes them from the
        /// data and the classification's forced bounds.
        /// </summary>
        private void InitHistogramm()
        {
            IComparable min, max;
            if (Daten != null)
                this.Klassifizierung.GetMinMaxForced(Daten, out min, out max);
            else
                min = max = null;
            colorHistogramm1.MinimumValue = min;
            colorHistogramm1.MaximumValue = max;
        }

        /// <summary>
        /// With data, the classes are generated from the values; without data, the placeholder
        /// range 0 to 1 is used. The gradient's colours are then applied when a gradient exists.
        /// </summary>
        private void InitKlassifizierung()
        {
            if (m_daten != null)
            {
                m_klassifizierung.GenKlassenlos(m_daten, KlassenlosModes.Linear);
            }
            else
            {
                m_klassifizierung.GenKlassenlos(0d, 1d, KlassenlosModes.Linear);
            }

            if (m_verlauf != null)
            {
                m_klassifizierung.ApplyColors(m_verlauf);
            }

            // The commands are refreshed only when both a gradient and data are present; otherwise
            // their state stays as it was.
            if (m_verlauf == null || m_daten == null)
            {
                return;
            }

            //-------------------
            // Commands updaten
            //-------------------
            cmdEditFarbverlauf.Update(this);
            cmdFarbverlaufUmdrehen.Update(this);
            cmdTransparenzSetzen.Update(this);
            cmdLoadFarbverlaufFromPal.Update(this);
            cmdSaveFarbverlaufAsPal.Update(this);
            cmdLoadKlassifizierungFromXml.Update(this);
            cmdSaveKlassifizierungToXml.Update(this);
            cmdCopyKlassifizierung.Update(this);
            cmdPasteKlassifizierung.Update(this);
        }

        #endregion
        #region " Ereignisbehandlung "

        /// <summary>
        /// The paste command is refreshed every time this drop-down opens, not only when the
        /// classification is rebuilt.
        /// </summary>
        private void toolStripDropDownButtonKlassifizierung_DropDownOpening(object sender, EventArgs e)
        {
            cmdPasteKlassifizierung.Update(this);
        }

        private void settingsGridItemRestklasse_PropertyValueChanged(object sender, EventArgs e)
        {
            // Only brush values are applied; any other value, such as null, leaves the previous
            // residual-class colour in place.
            if (settingsGridItemRestklasse.PropertyValue is Drawing.Brush brush)
            {
                m_klassifizierung.Restklasse.farbe = brush;
            }
        }

        private void settingsGridItemAnalysebereichVon_PropertyValueChanged(object sender, EventArgs e)
        {
            // A value that is not IComparable, including an empty cell, becomes null and clears
            // the forced minimum. Bounds are recomputed only when data exists, but the histogram
            // range is refreshed either way.
            m_klassifizierung.ForceMin = settingsGridItemAnalysebereichVon.PropertyValue as IComparable;
            if (m_daten != null)
            {
                m_klassifizierung.CalcAndSetKlassenlosBounds(m_daten);
            }
            InitHistogramm();
        }

        private void settingsGridItemAnalysebereichBis_PropertyValueChanged(object sender, EventArgs e)
        {
            // This mirrors the Von handler for the forced maximum.
            m_klassifizierung.ForcedMax = settingsGridItemAnalysebereichBis.PropertyValue as IComparable;
            if (m_daten != null)
            {
                m_klassifizierung.CalcAndSetKlassenlosBounds(m_daten);
            }
            InitHistogramm();
        }

        private void trackBarMittelpunktStuetzpunkt_Scroll(object sender, EventArgs e)
        {
            // The gradient shift is deferred at lowest priority. The tooltip shows Maximum minus
            // Value, so with a Maximum of 99 a Value of 30 displays 69.
            Deferrer.EnqueueDeferredAction(OnUpdateMittelpunktStuetzpunkt, Deferrer.Priority.Lowest);
            toolTip1.SetToolTip(trackBarMittelpunktStuetzpunkt, (trackBarMittelpunktStuetzpunkt.Maximum - trackBarMittelpunktStuetzpunkt.Value).ToString());
        }

        private void OnUpdateMittelpunktStuetzpunkt()
        {
            // Slider values become inverted fractions, so a last value of 50 gives 0.5 and a value
            // of 30 gives 0.7. The last value is updated before the command runs, so the next
            // scroll starts from here.
            var oldPos = 1f - m_nLastMittelpunktStuetzpunktValue / 100f;
            var newPos = 1f - trackBarMittelpunktStuetzpunkt.Value / 100f;
            m_nLastMittelpunktStuetzpunktValue = trackBarMittelpunktStuetzpunkt.Value;
            SaveTrackBarMittelpunktStuetzpunkt();

            CmdVerlaufAuf0Zentrieren.DoCommand(m_klassifizierung, oldPos, newPos);
        }

        private void colorHistogramm1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The click height becomes a fraction of the histogram height, and clicks within 10%
            // of either edge snap to 0 or 1. For example, Y 190 on a height of 200 gives 0.95,
            // which becomes 1.
            float position = (float) e.Y/colorHistogramm1.Height;
            if (position < 0.1f) position = 0f;
            if (position > 0.9f) position = 1f;

            // A right double-click removes the first inner stop within 0.2 of the position and
            // reapplies the colours. The loop bounds never touch the first or last stop.
            if (e.Button == MouseButtons.Right)
            {
                // In Kandidaten suchen und löschen
                for (int i = 1; i < m_verlauf.Count - 1; i++)
                {
                    var s = m_verlauf[i];
                    if (Math.Abs(s.Anteil - position) < 0.2f)
                    {
                        m_verlauf.RemoveAt(i);
                        break;
                    }
                }
                m_klassifizierung.ApplyColors(m_verlauf);
                return;
            }

            // When any modifier key is held, the other stops are kept and only the nearest one is
            // recoloured or a stop is added. Without a modifier, all inner stops are cleared
            // first.
            var replace = ModifierKeys != 0;

            // Farbe austauschen
            var dlg = new BrushEditForm();
            // The dialog opens with the gradient's colour at the clicked position and accepts only
            // solid and hatch brushes.
            var inputValue = SpecialVerlaufInterpolation.GetColorInVerlauf(m_verlauf, position);
            dlg.Pinsel = new Drawing.SolidBrush(inputValue);
            dlg.AllowedTypes = BrushTypes.SolidBrush | BrushTypes.HatchBrush;
            var result = dlg.ShowDialog(this);
            if (result == DialogResult.Cancel)
            {
                dlg.Dispose();
                return;
            }

            // The gradient stores colours rather than brushes, so the chosen brush is reduced to
            // its representative colour.
            inputValue = CommonBrush.GetRepresentativeColor(dlg.Pinsel);
            dlg.Dispose();
            if (!replace)
            {
                // The loop runs backwards, so RemoveAt does not shift indices it has yet to visit;
                // index 0 and the last stop are kept.
                for (int i = m_verlauf.Count - 2; i >= 1; i--)
                {
                    m_verlauf.RemoveAt(i);
                }
            }

            // A stop within 0.1 of the position receives the new colour; otherwise a new stop is
            // added at that position.
            bool found = false;
            foreach (var s in m_verlauf)
            {
                if (Math.Abs(s.Anteil - position) < 0.1f)
                {
                    s.Wert = inputValue;
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                m_verlauf.AddStuetzpunkt(position, inputValue);
            }
            m_klassifizierung.ApplyColors(m_verlauf);
        }

        #endregion
        #region " Designer "

        /// <summary>
        /// This container owns the non-control components (commands, drop-down updaters, context
        /// menu, tooltip, localized texts) and disposes them in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private ColorHistogramm colorHistogramm1;
        private LocalizedText localizedTextErrMinimalwert;
        private LocalizedText localizedTextErrMaximalwert;
        private System.Windows.Forms.TrackBar trackBarMittelpunktStuetzpunkt;
        private System.Windows.Forms.Panel panelControls;
        private DialogControlsToolStrip toolStripCommands;
        private XamlToolStripDropDownButton toolStripDropDownButtonFarben;
        private CmdEditFarbverlauf cmdEditFarbverlauf;
        private CmdLoadFarbverlaufFromPal cmdLoadFarbverlaufFromPal;
        private CmdSaveFarbverlaufAsPal cmdSaveFarbverlaufAsPal;
        private CmdRevertFarbverlauf cmdFarbverlaufUmdrehen;
        private CmdTransparenzSetzen cmdTransparenzSetzen;
        private CommandBoundToolStripMenuItem commandBoundToolStripMenuItemLoadFromPal;
        private CommandBoundToolStripMenuItem commandBoundToolStripMenuItemSaveAsPal;
        private CommandBoundToolStripMenuItem commandBoundToolStripMenuItemEditFarben;
        private CommandBoundToolStripMenuItem commandBoundToolStripMenuItemUmdrehen;
        private CommandBoundToolStripMenuItem commandBoundToolStripMenuItemTransparenzSetzen;
        private System.Windows.Forms.ContextMenuStrip contextMenuFarbfeld;
        private XamlToolStripDropDownButton toolStripDropDownButtonKlassifizierung;
        private CmdSaveKlassifizierungAsXml cmdSaveKlassifizierungToXml;
        private CmdLoadKlassifizierungFromXml cmdLoadKlassifizierungFromXml;
        private CmdCopyKlassifizierung cmdCopyKlassifizierung;
        private CmdPasteKlassifizierung cmdPasteKlassifizierung;
        private CommandBoundToolStripMenuItem commandBoundToolStripMenuItemLoadXml;
        private CommandBoundToolStripMenuItem commandBoundToolStripMenuItemSaveXml;
        private CommandBoundToolStripMenuItem commandBoundToolStripMenuItemCopy;
        private CommandBoundToolStripMenuItem commandBoundToolStripMenuItemPaste;
        private System.Windows.Forms.Panel panelFarbverlauf;
        private DropDownItemAutoUpdater werteklassenDropDownUpdater;
        private DropDownItemAutoUpdater farbenDropDownUpdater;
        private System.Windows.Forms.Panel panelOben;
        private SettingsGrid settingsGrid1;
        private SettingsGridItem settingsGridItemRestklasse;
        private SettingsGridCategoryItem settingsGridCategoryItem1;
        private SettingsGridItem settingsGridItemAnalysebereichVon;
        private SettingsGridItem settingsGridItemAnalysebereichBis;
        private System.Windows.Forms.ToolTip toolTip1;

        /// <summary>
        /// Components are disposed here only when called with disposing true, while the child
        /// controls are disposed by the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The trackbar is limited to 1..99, and every command is given this control as its
        /// UserControl. The Farben button's resources and Name use the key
        /// toolStripSplitButtonFarben, so localized texts must be stored under that key.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new ComponentResourceManager(typeof(StetigeFarbKlassifizierung));
            colorDialog1 = new System.Windows.Forms.ColorDialog();
            colorHistogramm1 = new ColorHistogramm();
            contextMenuFarbfeld = new System.Windows.Forms.ContextMenuStrip(components);
            trackBarMittelpunktStuetzpunkt = new System.Windows.Forms.TrackBar();
            localizedTextErrMinimalwert = new LocalizedText(components);
            localizedTextErrMaximalwert = new LocalizedText(components);
            panelControls = new System.Windows.Forms.Panel();
            toolStripCommands = new DialogControlsToolStrip();
            toolStripDropDownButtonKlassifizierung = new XamlToolStripDropDownButton();
            commandBoundToolStripMenuItemLoadXml = new CommandBoundToolStripMenuItem();
            cmdLoadKlassifizierungFromXml = new CmdLoadKlassifizierungFromXml(components);
            commandBoundToolStripMenuItemSaveXml = new CommandBoundToolStripMenuItem();
            cmdSaveKlassifizierungToXml = new CmdSaveKlassifizierungAsXml(components);
            commandBoundToolStripMenuItemCopy = new CommandBoundToolStripMenuItem();
            cmdCopyKlassifizierung = new CmdCopyKlassifizierung(components);
            commandBoundToolStripMenuItemPaste = new CommandBoundToolStripMenuItem();
            cmdPasteKlassifizierung = new CmdPasteKlassifizierung(components);
            toolStripDropDownButtonFarben = new XamlToolStripDropDownButton();
            commandBoundToolStripMenuItemLoadFromPal = new CommandBoundToolStripMenuItem();
            cmdLoadFarbverlaufFromPal = new CmdLoadFarbverlaufFromPal(components);
            commandBoundToolStripMenuItemSaveAsPal = new CommandBoundToolStripMenuItem();
            cmdSaveFarbverlaufAsPal = new CmdSaveFarbverlaufAsPal(components);
            commandBoundToolStripMenuItemEditFarben = new CommandBoundToolStripMenuItem();
            cmdEditFarbverlauf = new CmdEditFarbverlauf(components);
            commandBoundToolStripMenuItemUmdrehen = new CommandBoundToolStripMenuItem();
            cmdFarbverlaufUmdrehen = new CmdRevertFarbverlauf(components);
            commandBoundToolStripMenuItemTransparenzSetzen = new CommandBoundToolStripMenuItem();
            cmdTransparenzSetzen = new CmdTransparenzSetzen(components);
            panelFarbverlauf = new System.Windows.Forms.Panel();
            werteklassenDropDownUpdater = new DropDownItemAutoUpdater(components);
            farbenDropDownUpdater = new DropDownItemAutoUpdater(components);
            panelOben = new System.Windows.Forms.Panel();
            settingsGrid1 = new SettingsGrid();
            settingsGridCategoryItem1 = new SettingsGridCategoryItem();
            settingsGridItemAnalysebereichVon = new SettingsGridItem();
            settingsGridItemAnalysebereichBis = new SettingsGridItem();
            settingsGridItemRestklasse = new SettingsGridItem();
            toolTip1 = new System.Windows.Forms.ToolTip(components);
            ((ISupportInitialize)trackBarMittelpunktStuetzpunkt).BeginInit();
            panelControls.SuspendLayout();
            toolStripCommands.SuspendLayout();
            panelFarbverlauf.SuspendLayout();
            panelOben.SuspendLayout();
            SuspendLayout();
            //
            // colorDialog1
            //
            colorDialog1.FullOpen = true;
            //
            // colorHistogramm1
            //
            resources.ApplyResources(colorHistogramm1, "colorHistogramm1");
            colorHistogramm1.ContextMenuStrip = contextMenuFarbfeld;
            colorHistogramm1.Daten = null;
            colorHistogramm1.Klassifizierung = null;
            colorHistogramm1.MaximumValue = null;
            colorHistogramm1.MinimumValue = null;
            colorHistogramm1.Name = "colorHistogramm1";
            //
            // contextMenuFarbfeld
            //
            contextMenuFarbfeld.Name = "contextMenuFarbfeld";
            resources.ApplyResources(contextMenuFarbfeld, "contextMenuFarbfeld");
            //
            // trackBarMittelpunktStuetzpunkt
            //
            resources.ApplyResources(trackBarMittelpunktStuetzpunkt, "trackBarMittelpunktStuetzpunkt");
            trackBarMittelpunktStuetzpunkt.Maximum = 99;
            trackBarMittelpunktStuetzpunkt.Minimum = 1;
            trackBarMittelpunktStuetzpunkt.Name = "trackBarMittelpunktStuetzpunkt";
            trackBarMittelpunktStuetzpunkt.TickFrequency = 10;
            trackBarMittelpunktStuetzpunkt.Value = 1;
            trackBarMittelpunktStuetzpunkt.Scroll += trackBarMittelpunktStuetzpunkt_Scroll;
            //
            // localizedTextErrMinimalwert
            //
            resources.ApplyResources(localizedTextErrMinimalwert, "localizedTextErrMinimalwert");
            //
            // localizedTextErrMaximalwert
            //
            resources.ApplyResources(localizedTextErrMaximalwert, "localizedTextErrMaximalwert");
            //
            // panelControls
            //
            panelControls.Controls.Add(toolStripCommands);
            resources.ApplyResources(panelControls, "panelControls");
            panelControls.Name = "panelControls";
            //
            // toolStripCommands
            //
            resources.ApplyResources(toolStripCommands, "toolStripCommands");
            toolStripCommands.GripStyle = ToolStripGripStyle.Hidden;
            toolStripCommands.ImageScalingSize = new System.Drawing.Size(24, 24);
            toolStripCommands.ImageSizingMode = ImageSizingModes.DpiDependent;
            toolStripCommands.Items.AddRange(new ToolStripItem[]
            {
                toolStripDropDownButtonKlassifizierung,
                toolStripDropDownButtonFarben
            });
            toolStripCommands.LayoutStyle = ToolStripLayoutStyle.Flow;
            toolStripCommands.Name = "toolStripCommands";
            toolStripCommands.Stretch = true;
            //
            // toolStripDropDownButtonKlassifizierung
            //
            toolStripDropDownButtonKlassifizierung.DropDownDirection = ToolStripDropDownDirection.BelowRight;
            toolStripDropDownButtonKlassifizierung.DropDownItems.AddRange(new ToolStripItem[]
            {
                commandBoundToolStripMenuItemLoadXml,
                commandBoundToolStripMenuItemSaveXml,
                commandBoundToolStripMenuItemCopy,
                commandBoundToolStripMenuItemPaste
            });
            resources.ApplyResources(toolStripDropDownButtonKlassifizierung, "toolStripDropDownButtonKlassifizierung");
            toolStripDropDownButtonKlassifizierung.Margin = new System.Windows.Forms.Padding(0, 3, 16, 2);
            toolStripDropDownButtonKlassifizierung.Name = "toolStripDropDownButtonKlassifizierung";
            toolStripDropDownButtonKlassifizierung.Padding = new System.Windows.Forms.Padding(1);
            toolStripDropDownButtonKlassifizierung.XamlImageDefinition = null;
            toolStripDropDownButtonKlassifizierung.DropDownOpening += toolStripDropDownButtonKlassifizierung_DropDownOpening;
            //
            // commandBoundToolStripMenuItemLoadXml
            //
            commandBoundToolStripMenuItemLoadXml.Command = cmdLoadKlassifizierungFromXml;
            resources.ApplyResources(commandBoundToolStripMenuItemLoadXml, "commandBoundToolStripMenuItemLoadXml");
            commandBoundToolStripMenuItemLoadXml.Name = "commandBoundToolStripMenuItemLoadXml";
            //
            // cmdLoadKlassifizierungFromXml
            //
            cmdLoadKlassifizierungFromXml.UserControl = this;
            //
            // commandBoundToolStripMenuItemSaveXml
            //
            commandBoundToolStripMenuItemSaveXml.Command = cmdSaveKlassifizierungToXml;
            resources.ApplyResources(commandBoundToolStripMenuItemSaveXml, "commandBoundToolStripMenuItemSaveXml");
            commandBoundToolStripMenuItemSaveXml.Name = "commandBoundToolStripMenuItemSaveXml";
            //
            // cmdSaveKlassifizierungToXml
            //
            cmdSaveKlassifizierungToXml.UserControl = this;
            //
            // commandBoundToolStripMenuItemCopy
            //
            commandBoundToolStripMenuItemCopy.Command = cmdCopyKlassifizierung;
            resources.ApplyResources(commandBoundToolStripMenuItemCopy, "commandBoundToolStripMenuItemCopy");
            commandBoundToolStripMenuItemCopy.Name = "commandBoundToolStripMenuItemCopy";
            //
            // cmdCopyKlassifizierung
            //
            cmdCopyKlassifizierung.UserControl = this;
            //
            // commandBoundToolStripMenuItemPaste
            //
            commandBoundToolStripMenuItemPaste.Command = cmdPasteKlassifizierung;
            resources.ApplyResources(commandBoundToolStripMenuItemPaste, "commandBoundToolStripMenuItemPaste");
            commandBoundToolStripMenuItemPaste.Name = "commandBoundToolStripMenuItemPaste";
            //
            // cmdPasteKlassifizierung
            //
            cmdPasteKlassifizierung.UserControl = this;
            //
            // toolStripDropDownButtonFarben
            //
            toolStripDropDownButtonFarben.DropDownDirection = ToolStripDropDownDirection.BelowRight;
            toolStripDropDownButtonFarben.DropDownItems.AddRange(new ToolStripItem[]
            {
                commandBoundToolStripMenuItemLoadFromPal,
                commandBoundToolStripMenuItemSaveAsPal,
                commandBoundToolStripMenuItemEditFarben,
                commandBoundToolStripMenuItemUmdrehen,
                commandBoundToolStripMenuItemTransparenzSetzen
            });
            resources.ApplyResources(toolStripDropDownButtonFarben, "toolStripSplitButtonFarben");
            toolStripDropDownButtonFarben.Margin = new System.Windows.Forms.Padding(0, 3, 16, 2);
            toolStripDropDownButtonFarben.Name = "toolStripSplitButtonFarben";
            toolStripDropDownButtonFarben.Padding = new System.Windows.Forms.Padding(1);
            //
            // commandBoundToolStripMenuItemLoadFromPal
            //
            commandBoundToolStripMenuItemLoadFromPal.Command = cmdLoadFarbverlaufFromPal;
            resources.ApplyResources(commandBoundToolStripMenuItemLoadFromPal, "commandBoundToolStripMenuItemLoadFromPal");
            commandBoundToolStripMenuItemLoadFromPal.Name = "commandBoundToolStripMenuItemLoadFromPal";
            //
            // cmdLoadFarbverlaufFromPal
            //
            cmdLoadFarbverlaufFromPal.UserControl = this;
            //
            // commandBoundToolStripMenuItemSaveAsPal
            //
            commandBoundToolStripMenuItemSaveAsPal.Command = cmdSaveFarbverlaufAsPal;
            resources.ApplyResources(commandBoundToolStripMenuItemSaveAsPal, "commandBoundToolStripMenuItemSaveAsPal");
            commandBoundToolStripMenuItemSaveAsPal.Name = "commandBoundToolStripMenuItemSaveAsPal";
            //
            // cmdSaveFarbverlaufAsPal
            //
            cmdSaveFarbverlaufAsPal.UserControl = this;
            //
            // commandBoundToolStripMenuItemEditFarben
            //
            commandBoundToolStripMenuItemEditFarben.Command = cmdEditFarbverlauf;
            resources.ApplyResources(commandBoundToolStripMenuItemEditFarben, "commandBoundToolStripMenuItemEditFarben");
            commandBoundToolStripMenuItemEditFarben.Name = "commandBoundToolStripMenuItemEditFarben";
            //
            // cmdEditFarbverlauf
            //
            cmdEditFarbverlauf.UserControl = this;
            //
            // commandBoundToolStripMenuItemUmdrehen
            //
            commandBoundToolStripMenuItemUmdrehen.Command = cmdFarbverlaufUmdrehen;
            resources.ApplyResources(commandBoundToolStripMenuItemUmdrehen, "commandBoundToolStripMenuItemUmdrehen");
            commandBoundToolStripMenuItemUmdrehen.Name = "commandBoundToolStripMenuItemUmdrehen";
            //
            // cmdFarbverlaufUmdrehen
            //
            cmdFarbverlaufUmdrehen.UserControl = this;
            //
            // commandBoundToolStripMenuItemTransparenzSetzen
            //
            commandBoundToolStripMenuItemTransparenzSetzen.Command = cmdTransparenzSetzen;
            resources.ApplyResources(commandBoundToolStripMenuItemTransparenzSetzen, "commandBoundToolStripMenuItemTransparenzSetzen");
            commandBoundToolStripMenuItemTransparenzSetzen.Name = "commandBoundToolStripMenuItemTransparenzSetzen";
            //
            // cmdTransparenzSetzen
            //
            cmdTransparenzSetzen.UserControl = this;
            //
            // panelFarbverlauf
            //
            panelFarbverlauf.Controls.Add(colorHistogramm1);
            panelFarbverlauf.Controls.Add(trackBarMittelpunktStuetzpunkt);
            resources.ApplyResources(panelFarbverlauf, "panelFarbverlauf");
            panelFarbverlauf.Name = "panelFarbverlauf";
            //
            // werteklassenDropDownUpdater
            //
            werteklassenDropDownUpdater.DropDownItem = toolStripDropDownButtonKlassifizierung;
            //
            // farbenDropDownUpdater
            //
            farbenDropDownUpdater.DropDownItem = toolStripDropDownButtonFarben;
            //
            // panelOben
            //
            panelOben.Controls.Add(settingsGrid1);
            resources.ApplyResources(panelOben, "panelOben");
            panelOben.Name = "panelOben";
            //
            // settingsGrid1
            //
            resources.ApplyResources(settingsGrid1, "settingsGrid1");
            settingsGrid1.GridItems.AddRange(new SettingsGridItem[]
            {
                settingsGridCategoryItem1,
                settingsGridItemAnalysebereichVon,
                settingsGridItemAnalysebereichBis,
                settingsGridItemRestklasse
            });
            settingsGrid1.Name = "settingsGrid1";
            settingsGrid1.PreferredSizeChanged += settingsGrid1_PreferredSizeChanged;
            //
            // settingsGridCategoryItem1
            //
            resources.ApplyResources(settingsGridCategoryItem1, "settingsGridCategoryItem1");
            settingsGridCategoryItem1.ReadOnly = true;
            //
            // settingsGridItemAnalysebereichVon
            //
            resources.ApplyResources(settingsGridItemAnalysebereichVon, "settingsGridItemAnalysebereichVon");
            settingsGridItemAnalysebereichVon.PropertyValueChanged += settingsGridItemAnalysebereichVon_PropertyValueChanged;
            //
            // settingsGridItemAnalysebereichBis
            //
            resources.ApplyResources(settingsGridItemAnalysebereichBis, "settingsGridItemAnalysebereichBis");
            settingsGridItemAnalysebereichBis.PropertyValueChanged += settingsGridItemAnalysebereichBis_PropertyValueChanged;
            //
            // settingsGridItemRestklasse
            //
            resources.ApplyResources(settingsGridItemRestklasse, "settingsGridItemRestklasse");
            settingsGridItemRestklasse.PropertyValueChanged += settingsGridItemRestklasse_PropertyValueChanged;
            //
            // StetigeFarbKlassifizierung
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panelFarbverlauf);
            Controls.Add(panelControls);
            Controls.Add(panelOben);
            Name = "StetigeFarbKlassifizierung";
            ((ISupportInitialize)trackBarMittelpunktStuetzpunkt).EndInit();
            panelControls.ResumeLayout(false);
            toolStripCommands.ResumeLayout(false);
            toolStripCommands.PerformLayout();
            panelFarbverlauf.ResumeLayout(false);
            panelFarbverlauf.PerformLayout();
            panelOben.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
