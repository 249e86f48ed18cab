/*
 * Hosts a macro text editor: a tag-aware text box, a macro picker button and a reset button in a
 * top header, and settings grids for choosing the source table and the text used when data is
 * missing. Setting TargetTable builds the target tag list, either from the table's predefined
 * macros or from its visible columns. Setting SourceTable builds the data tag list from its
 * columns. Both lists are merged into the text box and handed to the picker button, whose
 * selections insert tags into the text. MakroText converts between the plain-text names shown to
 * the user and the stored macro codes. Minimum size is computed from the child controls and cached
 * until font, AutoSize or bottom panel height changes.
 */
using DataSourceEditor = BriveVik.Data.Common.Winforms.TypeEditors.DataSourceEditor;
using BriveVik.Common.Controls.Containers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Data.Matching.Tags;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Common.TypeEditors;
using BriveVik.Data.Common.Winforms.TypeEditors;
using BriveVik.Data.Common.TypeConverters;
using BriveVik.Data.List;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.Textfields;
using BriveVik.Data.Aggregation;
using BriveVik.Common.Controls;
using BriveVik.Data.Matching.Internal;
using BriveVik.Data.Common.Winforms;
using BriveVik.Common.Logging;
using BriveVik.Drawing.Design;

namespace BriveVik.Data.Matching
{
    /// <summary>
    /// Grundsätzlicher Aufteilung der Komponente
    /// - Alles außer dem Textfeld nehmen wir als Kopfbereich
    /// - Der Kopfbereich ist per Dock Top positioniert, die Textbox per Dock Fill
    /// </summary>
    public class GenericMacroCtrl : UserControl, INotifyPropertyChanged, IMinimumSizeEx
    {

        /// <summary>
        /// Cached result of MinimumSize; null means it must be recomputed on the next read.
        /// </summary>
        private Nullable<Size> _cachedMinimumSize;

        /// <summary>
        /// Welches Auswählen einer Tabelle wird erlaubt?
        /// </summary>
        protected TableEditModes m_AllowChangeTable;
        /// <summary>
        /// Tabelle in der die Werte eingefügt werden.
        /// </summary>
        protected object m_TargetTable;
        /// <summary>
        /// Datenbasis, aus der die Makros abgeleitet sind.
        /// </summary>
        protected object m_SourceTable;
        /// <summary>
        /// Für DataSource: der Spaltenname oder null, wenn keine keys
        /// </summary>
        private string m_SourceKeyColumnName;

        /// <summary>
        /// Für DataSource: der Spaltenname oder null, wenn keine keys
        /// </summary>
        private string m_TargetKeyColumnName;


        /// <summary>
        /// wird beim Einfügen als Kopfbereich verwendet. Falls 
        /// null, liegt der Typ=String zugrunde.
        /// </summary>
        private Nullable<AggregationMode> m_fixedAggregationMode;
        /// <summary>
        /// Card: Mapmakros aktivieren?
        /// </summary>
        protected internal bool m_UseMapMakros = true;
        /// <summary>
        /// Card: Mapmakros anzeigen
        /// </summary>
        protected bool m_EnableMapMakros = true;

        /// <summary>
        /// When false the picker button gets no source tags, although they are still merged into
        /// the text box.
        /// </summary>
        protected bool m_UseDataMakros = true;
        /// <summary>
        /// Controls whether the missing-data item and its category are visible in settingsGrid1.
        /// </summary>
        protected bool m_ShowMissingData = true;

        /// <summary>
        /// Container that owns the tooltip, the localized text and the context menu, and is
        /// disposed with the control.
        /// </summary>
        private IContainer components;

        protected TagTextBox txtTagTextBox;
        protected ToolTip toolTip1;
        protected TextBoxBausteinContextMenu textBoxBausteinContextMenu1;
        private LocalizedText localizedTextKeineTabelleAusgewaehlt;
        protected Label label6;
        protected Panel panelTopHeader;
        /// <summary>
        /// Bottom panel holding settingsGrid1; its height is fitted to its children by
        /// AdaptPanelSize.
        /// </summary>
        private Panel panelUnten;
        /// <summary>
        /// Macro picker button; it receives the current source and target tag lists and raises
        /// TagSelected and AggregationModesForTagRequested.
        /// </summary>
        private TextMakroButton textMakroToolStrip1;
        private SettingsGrid settingsGrid1;
        private SettingsGridItem settingsGridItemTabelle;
        private SettingsGridItem settingsGridItemMissingData;
        private SettingsGridCategoryItem settingsGridCategoryItemTabelleFuerMakros;
        private Button buttonReset;
        private SettingsGrid settingsGrid2;
        /// <summary>
        /// Flow panel with the picker and reset buttons; MinimumSize and GetScrollFreeMinimumSize
        /// widen the control until every control in it fits.
        /// </summary>
        private FlowLayoutPanel panelSteuerungTextBox;

        /// <summary>
        /// Calls the before-hook, the designer setup and the after-hook in that order, so
        /// subclasses can change settings around the designer layout.
        /// </summary>
        public GenericMacroCtrl()
        {
            // Im this.InitializeComponents() müssen die Controls mit den Positionen erzeugt werden, die sie als minimale Größe haben.
            // Dafür muss TextMakroButton die Fontgröße kennen
            OnBeforeInitializeComponent();
            InitializeComponent();
            OnAfterInitializeComponent();

            // The picker and reset buttons sit side by side in the same flow panel, so they are
            // forced to the same height; the asserts check that they also share the same top.
            textMakroToolStrip1.Height = buttonReset.Height;
            TraceHelper.Assert(buttonReset.Height == textMakroToolStrip1.Height);
            TraceHelper.Assert(buttonReset.Top == textMakroToolStrip1.Top);

            // The target table is still null here, so this only clears the target tags and fills
            // the text box with the empty lists.
            InsertMapMakros();
            this.AddResetToContextMenu();

            // Hands the initial empty lists to the picker; the Insert methods later replace these
            // lists with new ones and pass those on.
            this.textMakroToolStrip1.SourceTags = m_CurrentSourceTags;
            this.textMakroToolStrip1.TargetTags = this.m_CurrentTargetTags;


            // With no source table the grid item shows the localized "no table selected" text
            // instead of an empty value.
            var converter = new SourceTableConverter();
            converter.NullString = localizedTextKeineTabelleAusgewaehlt.Value;
            this.settingsGridItemTabelle.Converter = converter;
            this.settingsGridItemTabelle.Editor = (LTTypeEditor)TypeEditorImplementations.CreateEditorInstance<DataSourceEditor>();
            settingsGridItemMissingData.Converter = new StringConverter();
        }




        /// <summary>
        /// Hook for subclasses, run before the designer creates the child controls.
        /// </summary>
        protected virtual void OnBeforeInitializeComponent()
        {
        }

        /// <summary>
        /// Hook for subclasses, run after the designer has created the child controls.
        /// </summary>
        protected virtual void OnAfterInitializeComponent()
        {
        }


        /// <summary>
        /// In AutoSize mode the size follows the children; otherwise the fixed values 500 and 365
        /// are passed with the proposed size to the shared helper.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize)
        {
            if (this.AutoSize)
            {
                return this.GetPreferredAutoSize();
            }
            else
            {
                return PreferredSizeCalculations.CalcPreferredSizeFixed(this, 500, 365, proposedSize);
            }
        }

        /// <summary>
        /// Height of the text box for the given line count, never fewer than two lines, plus three
        /// quarters of a line of padding. Example: Font.Height 16 and one line gives 16*2 + 12 =
        /// 44, plus the system scroll bar height when word wrap is off and a horizontal scroll bar
        /// is shown.
        /// </summary>
        private int GetTagTextboxHeight(int lineCount)
        {
            // In Einzeiler werden die String-Enden mit [ ] nicht angezeigt, in Mehrzeiler schon.
            // Deshalb erhöhen wir für die Mindestgröße der Textbox die Größe im Einzeiler-Modus
            int minLineCount = Math.Max(2, lineCount);
            int tagTextboxHeight = TagTextBox.Font.Height * minLineCount + TagTextBox.Font.Height * 3 / 4;
            // platz für horizontales Sroll balken holen:
            if (!TagTextBox.WordWrap && ((TagTextBox.ScrollBars & ScrollBars.Horizontal) == ScrollBars.Horizontal))
            {
                tagTextboxHeight += SystemInformation.HorizontalScrollBarHeight;
            }
            return tagTextboxHeight;
        }


        /// <summary>
        /// Called whenever an input of MinimumSize changes: AutoSize, font, or the height of the
        /// bottom panel.
        /// </summary>
        private void InvalidateCachedMinimumSize()
        {
            this._cachedMinimumSize = null;
        }

        /// <summary>
        /// The setter ignores its value, so the minimum size is always the computed one.
        /// </summary>
        public override Size MinimumSize
        {
            get
            {
                if (this._cachedMinimumSize.HasValue)
                {
                    return _cachedMinimumSize.Value;
                }
                else
                {
                    // Starts from the size the children need, then replaces the text box's own
                    // minimum with ten font heights wide and two lines high. Example: Font.Height
                    // 16 swaps it for 160 by 44.
                    Size computedMinimumSize = this.CalcMinimumSizeFromChilds();


                    Size tagMinSize = TagTextBox.MinimumSize;
                    Size tagMinSize2 = new Size(TagTextBox.Font.Height * 10, GetTagTextboxHeight(2));

                    computedMinimumSize -= tagMinSize;
                    computedMinimumSize += tagMinSize2;

                    // Each control in the command panel must fit: its right edge, plus the panel's
                    // left offset, plus its right margin.
                    foreach (Control c in this.panelSteuerungTextBox.Controls)
                    {
                        computedMinimumSize.Width = Math.Max(computedMinimumSize.Width, c.Right + this.panelSteuerungTextBox.Left + c.Margin.Right);
                    }

                    _cachedMinimumSize = computedMinimumSize;
                    return computedMinimumSize;
                }
            }
            set
            {
                // nothing
            }
        }

        /// <summary>
        /// Widens MinimumSize so that the command buttons and settingsGrid1 fit without scrolling,
        /// and in AutoSize mode adds room for the current number of text lines.
        /// </summary>
        Size IMinimumSizeEx.GetScrollFreeMinimumSize()
        {
            // Steuerung von TextArea hat eine scrollmindestbreite, die von ihren größen abhängt
            int maxWidth = 0;
            foreach (Control c in this.panelSteuerungTextBox.Controls)
            {
                maxWidth = Math.Max(c.Right, maxWidth);
            }
            Size sz = this.MinimumSize;
            // Three pixels are added to the right edge of the widest command control.
            sz.Width = Math.Max(sz.Width, maxWidth + 3);
            Size settingsGridSz = ((IMinimumSizeEx)this.settingsGrid1).GetScrollFreeMinimumSize();
            // Das Grid hat extra padding. Das Panel für das Grid muss also entsprechend vergrößert werden
            sz.Width = Math.Max(sz.Width, settingsGridSz.Width + 10);
            if (this.AutoSize)
            {
                // Im AutoSize-Modus haben wir die Textbox normalerweise nur einzeilig. Falls wir im Mehrzeilenmodus sind, muss
                // diese Zeile aber angezeigt werden können.
                int tagTextboxHeight = GetTagTextboxHeight(2);
                // im AutoSize-Modus hängt die Größe außerdem von der Anzahl Zeilen ab, da die Textbox vergrößert wird
                int tagTextBoxHeightWithMoreLines = GetTagTextboxHeight(this.TagTextBox.Lines.Length);
                sz.Height -= tagTextboxHeight;
                sz.Height += tagTextBoxHeightWithMoreLines;
            }
            return sz;
        }




        protected override void OnAutoSizeChanged(EventArgs e)
        {
            base.OnAutoSizeChanged(e);
            // In AutoSize mode the control grows with the lines, so only a horizontal scroll bar
            // is kept. The cache is invalidated because the text box height depends on the scroll
            // bar setting.
            txtTagTextBox.ScrollBars = this.AutoSize ? ScrollBars.Horizontal : ScrollBars.Both;
            this.InvalidateCachedMinimumSize();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Fits the bottom panel first, then realigns the picker button with the reset button
            // once the layout has run.
            AdaptPanelSize();
            // Der Bug mit der zu hohen textbox geht durch diese Setzung hier weg.
            textMakroToolStrip1.Height = buttonReset.Height;
            textMakroToolStrip1.Top = buttonReset.Top;
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            this.InvalidateCachedMinimumSize();
            // Font height feeds both the text box height and the child sizes, so the cache is
            // dropped before the panel is refitted.
            AdaptPanelSize();

        }

        /// <summary>
        /// In Unterkomponenten zugreifbar, damit auch deren Größe anpassen können
        /// </summary>
        public void AdaptPanelSize()
        {
            var unusedMinimumSize =this.MinimumSize;
            int oldHeight = this.panelUnten.Height;
            int newHeight = this.panelUnten.CalcPreferredSizeFromChilds(this.panelUnten.Size).Height;
            if (panelUnten.Height != newHeight)
            {
                this.InvalidateCachedMinimumSize();
            }
            panelUnten.Height = newHeight;
        }

        /// <summary>
        /// Exposes the bottom settings grid so other code can add its own items.
        /// </summary>
        public SettingsGrid GetSettingsGrid()
        {
            return this.settingsGrid1;
        }

        /// <summary>
        /// Exposes the command panel; controls added to it are counted by the minimum size
        /// calculations.
        /// </summary>
        public FlowLayoutPanel GetCommandsPanel()
        {
            return this.panelSteuerungTextBox;
        }

        [DefaultValue(true)]
        public bool UseMapMakros
        {
            get { return m_UseMapMakros; }
            // Set this before TargetTable: while true, the TargetTable setter accepts only
            // macro-supporting tables. Turning it off hides the target tags in the picker.
            set
            {
                m_UseMapMakros = value;
                if (UseMapMakros)
                {
                    this.textMakroToolStrip1.TargetTags = this.m_CurrentTargetTags;
                }
                else
                {
                    this.textMakroToolStrip1.TargetTags = null;
                }
            }
        }

        [DefaultValue(true)]
        public bool EnableMapMakros
        {
            get { return m_EnableMapMakros; }
            set
            {
                m_EnableMapMakros = value;
            }
        }

        [DefaultValue(true)]
        public bool UseDataMakros
        {
            get { return m_UseDataMakros; }
            set
            {
                // Only switches the picker between the current source tags and none; the text box
                // keeps all tags.
                m_UseDataMakros = value;
                if (UseDataMakros)
                {
                    this.textMakroToolStrip1.SourceTags = this.m_CurrentSourceTags;
                }
                else
                {
                    this.textMakroToolStrip1.SourceTags = null;
                }
            }
        }

        [DefaultValue(null)]
        public string MissingSourceTagsInfoText
        {
            // Passed straight through to the picker button.
            get { return textMakroToolStrip1.MissingSourceTagsInfoText; }
            set { textMakroToolStrip1.MissingSourceTagsInfoText = value; }
        }

        [DefaultValue(null)]
        public string NoTagsInfoText
        {
            get { return textMakroToolStrip1.NoTagsInfoText; }
            set { textMakroToolStrip1.NoTagsInfoText = value; }
        }

        [DefaultValue(true)]
        public bool ShowMissingData
        {
            get { return m_ShowMissingData; }
            set
            {
                // The missing-data item and its category are shown or hidden together.
                this.m_ShowMissingData = value;
                settingsGridItemMissingData.Visible = m_ShowMissingData;
                settingsGridCategoryItemTabelleFuerMakros.Visible = m_ShowMissingData;
            }
        }

        [DefaultValue(TableEditModes.AllowChange)]
        public TableEditModes AllowChangeTable
        {
            get { return m_AllowChangeTable; }
            set
            {
                // AllowChange makes the table item editable, Hide removes it, and any other mode
                // leaves it visible but read-only.
                this.m_AllowChangeTable = value;
                this.settingsGridItemTabelle.ReadOnly = value != TableEditModes.AllowChange;
                this.settingsGridItemTabelle.Visible = value != TableEditModes.Hide;
            }
        }

        public TagTextBox TagTextBox
        {
            get { return txtTagTextBox; }
        }

        /// <summary>
        /// Used for target tables without macro support: builds one tag per visible column. If the
        /// target table is null it returns at once and the previous target tags stay in place.
        /// </summary>
        protected void InsertTargetMakros()
        {
            if (m_TargetTable == null)
            {
                return;
            }

            PropertyDescriptorCollection dsColumns = ListHelper.GetListColumns(m_TargetTable);
            dsColumns = ListHelper.FilterVisibleColumns(dsColumns);
            // Replaces the list with a new one, so the picker must be given the new reference
            // below.
            this.m_CurrentTargetTags = Tags.Tag.TagsFromPropertyDescriptorCollection(dsColumns);

            foreach (var t in this.m_CurrentTargetTags)
            {
                // Target column tags never ask the user for an aggregation mode.
                t.AggregationModeRequired = Tags.Tag.TriBool.False;
            }

            // In this method source tags come before target tags in the text box list, the reverse
            // of the other two Insert methods.
            List<Tag> tags = new List<Tag>();
            tags.AddRange(this.m_CurrentSourceTags);
            tags.AddRange(this.m_CurrentTargetTags);

            txtTagTextBox.Tags = tags;
            if (UseMapMakros)
            {
                this.textMakroToolStrip1.TargetTags = this.m_CurrentTargetTags;
            }
        }

        /// <summary>
        /// Builds one tag per predefined macro of the target table; the tag's display name is its
        /// plain-text translation. A null target leaves the target list empty.
        /// </summary>
        protected void InsertMapMakros()
        {
            m_CurrentTargetTags.Clear();

            if (m_TargetTable == null)
            {
                return;
            }

            IMacroSupport macroSupport = null;
            // A provider is asked for its macro support first; a table that is itself an
            // IMacroSupport is used directly. A table that is neither yields no macro tags.
            if (m_TargetTable is IMacroSupportProvider)
            {
                macroSupport = ((IMacroSupportProvider)m_TargetTable).MacroSupport;
            }
            else if (m_TargetTable is IMacroSupport)
            {
                macroSupport = (IMacroSupport)m_TargetTable;
            }

            if (macroSupport != null)
            {

                foreach (string macroTag in macroSupport.PredefinedMacros)
                {
                    string name = GetMacroTranslation().ConvertMacroToKlartext(macroTag);
                    Tag tag = new Tag(macroTag, name);
                    tag.AggregationModeRequired = Tags.Tag.TriBool.False;
                    m_CurrentTargetTags.Add(tag);
                }
            }
            List<Tag> tags = new List<Tag>();
            tags.AddRange(this.m_CurrentTargetTags);
            tags.AddRange(this.m_CurrentSourceTags);
            txtTagTextBox.Tags = tags;

            if (UseMapMakros)
            {
                this.textMakroToolStrip1.TargetTags = this.m_CurrentTargetTags;
            }
        }


        /// <summary>
        /// Source and target tags kept separately, so the picker can show them apart; the text box
        /// gets both merged.
        /// </summary>
        List<Tag> m_CurrentSourceTags = new List<Tag>();
        List<Tag> m_CurrentTargetTags = new List<Tag>();



        /// <summary>
        /// Read only when InsertDataMakros runs, so a change takes effect the next time SourceTable
        /// is set.
        /// </summary>
        bool m_bAggregationModeRequiredForSourceTableMacros = true;
        [DefaultValue(true)]
        public bool AggregationModeRequiredForSourceTableMacros
        {
            get { return m_bAggregationModeRequiredForSourceTableMacros; }
            set { m_bAggregationModeRequiredForSourceTableMacros = value; }
        }

        /// <summary>
        /// Rebuilds the source tags from the columns of the source table. Clearing first means a
        /// null table ends with no source tags.
        /// </summary>
        protected void InsertDataMakros()
        {
            m_CurrentSourceTags.Clear();
            if (m_SourceTable == null)
            {
                return;
            }
            ITypedList tl = ListHelper.GetTypedList(m_SourceTable);
            var dsColumns = ListHelper.GetListColumns(tl);
            this.m_CurrentSourceTags = Tags.Tag.TagsFromPropertyDescriptorCollection(dsColumns);
            // When required, inserting a source column tag makes the picker ask for an aggregation
            // mode.
            if (AggregationModeRequiredForSourceTableMacros)
            {
                foreach (var t in this.m_CurrentSourceTags)
                {
                    t.AggregationModeRequired = Tags.Tag.TriBool.True;
                }
            }

            var tags = new List<Tag>();
            tags.AddRange(this.m_CurrentTargetTags);
            tags.AddRange(this.m_CurrentSourceTags);

            txtTagTextBox.Tags = tags;
            if (UseDataMakros)
            {
                this.textMakroToolStrip1.SourceTags = this.m_CurrentSourceTags;
            }

            // The picker is reset after its tag lists change.
            this.textMakroToolStrip1.Reset();
        }

        /// <summary>
        /// Unwraps a provider into its macro support; returns null when the target table offers
        /// none.
        /// </summary>
        private IMacroSupport GetMapMacroSupport()
        {
            object table = m_TargetTable;
            if (table is IMacroSupportProvider)
            {
                table = ((IMacroSupportProvider)table).MacroSupport;
            }

            return table as IMacroSupport;

        }

        /// <summary>
        /// Uses the table's own translation when it is localizable, otherwise a NonMacroTranslation
        /// built on the macro support, which may be null.
        /// </summary>
        private IMacroTranslation GetMacroTranslation()
        {
            ILocalizableMacroSupport tlSupport = GetMapMacroSupport() as ILocalizableMacroSupport;
            if (tlSupport != null)
            {
                return tlSupport.GetMacroTranslation();
            }
            else
            {
                IMacroTranslation result = new NonMacroTranslation(GetMapMacroSupport());
                return result;
            }
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object TargetTable
        {
            get { return m_TargetTable; }
            set
            {
                // Assigning the same non-null table again does nothing; assigning null always runs
                // the rest.
                if (value != null && m_TargetTable == value)
                {
                    return;
                }

                // With map macros enabled, any value that is neither IMacroSupport nor
                // IMacroSupportProvider, null included, throws ArgumentException.
                if (m_UseMapMakros)
                {
                    if (!(value is IMacroSupport) && !(value is IMacroSupportProvider))
                    {
                        throw new ArgumentException();
                    }
                }

                ITypedList tl;
                try
                {
                    tl = ListHelper.GetTypedList(value);
                }
                catch
                {
                    tl = null;
                    TargetKeyColumnName = null;
                }

                // Any exception while reading the key column, for example from a null value,
                // leaves the key column name null.
                try
                {
                    this.TargetKeyColumnName = value.ToDataSource().GetKeyColumnName();
                }
                catch
                {
                    this.TargetKeyColumnName = null;
                }

                m_TargetTable = value;
                if (m_UseMapMakros)
                {
                    InsertMapMakros();
                }
                else
                {
                    InsertTargetMakros();
                }
            }
        }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SourceTable
        {
            get { return m_SourceTable; }
            set
            {

                if (m_SourceTable == value)
                {
                    return;
                }
                m_SourceTable = value;
                // Mirrored into the table grid item, so the converter shows the table or the "no
                // table selected" text.
                this.settingsGridItemTabelle.PropertyValue = m_SourceTable;
                InsertDataMakros();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SourceKeyColumnName
        {
            get { return m_SourceKeyColumnName; }
            set { m_SourceKeyColumnName = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string TargetKeyColumnName
        {
            get { return m_TargetKeyColumnName; }
            set { m_TargetKeyColumnName = value; }
        }


        /// <summary>
        /// Hiermit kann das Makro in eines konvertiert werden welches unabhängig von den bisher gepflegten Mapping-Makros
        /// und den Sicht- oder Datenbankspaltenüberschiften mittels GetNewValue (in DataExtensions) ausgewertet werden kann.
        /// Es gibt neben den Datenmakros auch Werte die abhängig von der Zieltabelle sind. Hier muss eine entsprecheende
        /// Setzung vorhanden sein, die auch bei der Auswertung den entsprechenden Wert benutzt.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string MakroText
        {
            get { return GetMacroTranslation().ResolveKlartextsToMacros(txtTagTextBox.Value); }
            set { txtTagTextBox.Value = GetMacroTranslation().ResolveMacrosToKlartexts(value); }
        }

        /// <summary>
        /// Stored in the missing-data grid item, whose changes raise PropertyChanged for this
        /// property.
        /// </summary>
        public string NoDataDefaultText
        {
            get { return (string)this.settingsGridItemMissingData.PropertyValue; }
            set { this.settingsGridItemMissingData.PropertyValue = value; }
        }

        /// <summary>
        /// wird beim Einfügen als Kopfbereich verwendet. Falls 
        /// null, liegt der Typ=String zugrunde.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public AggregationMode? FixedAggregationMode
        {
            get { return m_fixedAggregationMode; }
            set
            {
                m_fixedAggregationMode = value;
                this.RaisePropertyChanged("FixedAggregationMode");
            }
        }

        /// <summary>
        /// When not empty, this prefix is put in front of a selected tag's column name, and the
        /// column name is inserted instead of the caption.
        /// </summary>
        [DefaultValue(null)]
        public string DecorateDataMakroNames
        {
            get;
            set;
        }

        /// <summary>
        /// Inserts the picked tag into the text box. Example: prefix "Src." and column "Name"
        /// insert "Src.Name". The finally block restores both the tag's column name and
        /// UseColumnName, even if InsertTag throws.
        /// </summary>
        private void TextMakroToolStrip1_TagSelected(object sender, TagSelectedEventArgs e)
        {
            Tag tag = e.Tag;
            // besonderheit: wenn readonly, kann diese eigenschaft nicht per code gesetzt werden. Dann entsprechenden schutz einbauen
            bool oldUseColumnName = txtTagTextBox.UseColumnName;
            bool useColumnName = false;
            string oldColumnName = tag.ColumnName;
            if (!string.IsNullOrEmpty(this.DecorateDataMakroNames))
            {
                // The prefix is written into the Tag object itself, which is the one held in the
                // tag lists, and the original name is restored after inserting.
                tag.ColumnName = this.DecorateDataMakroNames + tag.ColumnName;
                useColumnName = true;
            }

            // UseColumnName is only written when a prefix forces it; otherwise it is left as it
            // was.
            if (useColumnName)
            {
                txtTagTextBox.UseColumnName = useColumnName;
            }
            try
            {
                txtTagTextBox.InsertTag(tag);
            }
            finally
            {
                txtTagTextBox.UseColumnName = oldUseColumnName;
                tag.ColumnName = oldColumnName;
            }
        }

        /// <summary>
        /// Offers the aggregation modes that suit the picked column's type. If no target table is
        /// set, or the column is not found in the source columns, the handler returns without
        /// setting any modes.
        /// </summary>
        private void textMakroToolStrip1_AggregationModesForTagRequested(object sender, AggregationModesForTagRequestedArgs e)
        {
            if (this.TargetTable == null)
            {
                return;
            }
            PropertyDescriptorCollection tableCols = ListHelper.GetListColumns(SourceTable);
            var tagProp = tableCols[e.Tag.ColumnName];
            if (tagProp == null)
            {
                return;
            }
            Type tagType = typeof(string);
            try
            {
                tagType = tagProp.PropertyType;
            }
            catch (Exception exc)
            {
                TraceHelper.TraceAndReportError(exc, true);
                return;
            }

            var amVals = Enum.GetValues(typeof(AggregationMode));
            var allowedAmVals = new System.Collections.Generic.List<AggregationMode>();
            bool defaultNone = false;
            // Internal modes are skipped; every other mode whose implementation accepts the column
            // type is offered.
            foreach (AggregationMode am in amVals)
            {
                if (AggregationModeProvider.IsInternalAggregationMode(am))
                {
                    continue;
                }
                IAggregationMode amObj = AggregationModeProvider.GetAggregationModeObject(am);
                if (amObj.CanUseFor(tagType))
                {
                    allowedAmVals.Add(am);
                    defaultNone |= (am == AggregationMode.None);
                }
            }
            e.AggregationModes = allowedAmVals;
            // None is the default when it is among the allowed modes; otherwise SeparatedList is.
            e.DefaultAggregationMode = defaultNone ? AggregationMode.None : AggregationMode.SeparatedList;
        }



        /// <summary>
        /// Muss vererbt werden, dass solange das Textfeld leer ist, dies ein Default-Inhakt gibt.
        /// </summary>
        /// <returns></returns>
        protected virtual string GetDefaultMacroText()
        {
            IMacroSupport macroSupport = this.m_TargetTable as IMacroSupport;
            if ((macroSupport == null) && (this.m_TargetTable is IMacroSupportProvider))
            {
                macroSupport = ((IMacroSupportProvider)this.m_TargetTable).MacroSupport;
            }
            if (macroSupport != null)
            {
                return string.Format("[{0}]", GetMacroTranslation().ConvertMacroToKlartext(macroSupport.DefaultMacro));
            }
            return string.Empty;
        }

        /// <summary>
        /// Writes the default text directly into Text, which raises TextChanged and with it the
        /// MakroText notification.
        /// </summary>
        private void btnReset_Click(object sender, EventArgs e)
        {
            this.txtTagTextBox.Text = GetDefaultMacroText();
        }


        /// <summary>
        /// Will be called when the user wants to change the source data source (e.g. the TxConcat derivation table)
        /// The parameters contain the currently defined tabless.
        /// if AllowChangeTable is set to TableEditModes.AllowChange this event will be fired.
        /// </summary>
        public event ChooseTableEventHandler ChooseTable;

        /// <summary>
        /// Handles the grid's request to pick a source table. Without a ChooseTable handler it only
        /// asserts. A cancelled choice leaves everything unchanged.
        /// </summary>
        private void settingsGridItemTabelle_EditPropertyValue(object sender, ValuesEditEventArgs e)
        {
            if (ChooseTable == null)
            {
                TraceHelper.Assert("Tabellenauswahl ist enabled, aber kein Handler gesetzt.");
                return;
            }

            var chooseTableArgs = new ChooseTableEventArgs(this.TargetTable);
            chooseTableArgs.SourceTable = this.SourceTable;
            chooseTableArgs.SourceKeyColumnName = this.SourceKeyColumnName;
            this.ChooseTable.Invoke(this, chooseTableArgs);
            if (chooseTableArgs.Cancel)
            {
                return;
            }

            object oldTable = this.SourceTable;
            this.SourceKeyColumnName = chooseTableArgs.SourceKeyColumnName;
            // When the chosen source can supply a filtered view and is set to use it, the filtered
            // view becomes the source table instead.
            IFilteredViewSourceChanged filteredViewSource = chooseTableArgs.SourceTable as IFilteredViewSourceChanged;
            if (filteredViewSource != null)
            {
                if (filteredViewSource.UseFilteredView)
                {
                    this.SourceTable = ((IFilteredViewSource)filteredViewSource).GetFilteredView();
                }
                else
                {
                    this.SourceTable = chooseTableArgs.SourceTable;
                }
            }
            else
            {
                this.SourceTable = chooseTableArgs.SourceTable;
            }

            // Warns only when an existing table was replaced by a different one, not on the first
            // choice.
            if (oldTable != null && oldTable != this.SourceTable)
            {
                MessageBox.Show(this, DataSource_Resources.WarningMakroTableChanged, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            // The SourceTable setter has already updated the grid item, so its value is returned
            // to the grid.
            e.Value = this.settingsGridItemTabelle.PropertyValue;
        }

        /// <summary>
        /// Starts at -1, so the first text change always reports a new preferred size.
        /// </summary>
        private int _LastLineCount = -1;
        /// <summary>
        /// Every edit raises MakroText; the preferred size is reported as changed only when the
        /// line count changes, because AutoSize height depends on it.
        /// </summary>
        private void txtTagTextBox_TextChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged("MakroText");
            int lineCount = TagTextBox.Lines.Length;
            if (lineCount != _LastLineCount)
            {
                this.NotifyPreferredSizeChanged();
            }
            _LastLineCount = lineCount;

        }

        private void settingsGridItemMissingData_PropertyValueChanged(object sender, EventArgs e)
        {
            this.RaisePropertyChanged("NoDataDefaultText");
        }

        /// <summary>
        /// Explanation text, kept as the text box tooltip.
        /// </summary>
        public string Erlaeuterung
        {
            get { return this.toolTip1.GetToolTip(this.txtTagTextBox); }
            set
            {
                this.toolTip1.SetToolTip(this.txtTagTextBox, value);
                this.RaisePropertyChanged("Erlaeuterung");
            }
        }

        /// <summary>
        /// Zurücksetzen per Kontextmenü
        /// </summary>
        private void AddResetToContextMenu()
        {
            ToolStripMenuItem mi = new ToolStripMenuItem(this.buttonReset.Text, null, btnReset_Click);
            if (this.textBoxBausteinContextMenu1.Items.Count > 1)
            {
                this.textBoxBausteinContextMenu1.Items.Insert(1, mi);
            }
        }

        /// <summary>
        /// Hiermit kann der Benutzer den Standardtext einsetzen lassen
        /// </summary>
        public Button ResetButton
        {
            // Exposes the reset button, whose click writes GetDefaultMacroText into the box.
            get { return buttonReset; }
        }

        #region INotifyPropertyChanged Member
        /// <summary>
        /// Raised for MakroText, NoDataDefaultText, FixedAggregationMode and Erlaeuterung.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string property)
        {
            // Without subscribers nothing is raised.
            if (this.PropertyChanged == null)
            {
                return;
            }
            var e = new System.ComponentModel.PropertyChangedEventArgs(property);
            this.PropertyChanged(this, e);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Releases the components owned by the designer container.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Shows NullString, set to the localized "no table selected" text, when the value is null
        /// and text is requested; every other conversion goes to the base converter.
        /// </summary>
        private class SourceTableConverter : DataSourceConverter
        {
            public string NullString { get; set; }
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (value == null && destinationType == typeof(String))
                {
                    return this.NullString;
                }
                return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        #region Vom Designer generierter Code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericMacroCtrl));
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.localizedTextKeineTabelleAusgewaehlt = new BriveVik.Common.Controls.Localization.LocalizedText(this.components);
            this.label6 = new System.Windows.Forms.Label();
            this.panelTopHeader = new System.Windows.Forms.Panel();
            this.panelSteuerungTextBox = new System.Windows.Forms.FlowLayoutPanel();
            this.textMakroToolStrip1 = new BriveVik.Data.Matching.Internal.TextMakroButton();
            this.buttonReset = new System.Windows.Forms.Button();
            this.settingsGrid2 = new BriveVik.Common.Controls.PropertyEditors.SettingsGrid();
            this.settingsGridItemTabelle = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
            this.panelUnten = new System.Windows.Forms.Panel();
            this.settingsGrid1 = new BriveVik.Common.Controls.PropertyEditors.SettingsGrid();
            this.settingsGridCategoryItemTabelleFuerMakros = new BriveVik.Common.Controls.PropertyEditors.SettingsGridCategoryItem();
            this.settingsGridItemMissingData = new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem();
            this.txtTagTextBox = new BriveVik.Data.Matching.Tags.TagTextBox();
            this.textBoxBausteinContextMenu1 = new BriveVik.Common.Controls.Textfields.TextBoxBausteinContextMenu(this.components);
            this.panelTopHeader.SuspendLayout();
            this.panelSteuerungTextBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.settingsGrid2)).BeginInit();
            this.panelUnten.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.settingsGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // localizedTextKeineTabelleAusgewaehlt
            // 
            resources.ApplyResources(this.localizedTextKeineTabelleAusgewaehlt, "localizedTextKeineTabelleAusgewaehlt");
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BackColor = System.Drawing.Color.Yellow;
            this.label6.ForeColor = System.Drawing.Color.Red;
            this.label6.Name = "label6";
            // 
            // panelTopHeader
            // 
            this.panelTopHeader.Controls.Add(this.panelSteuerungTextBox);
            this.panelTopHeader.Controls.Add(this.settingsGrid2);
            resources.ApplyResources(this.panelTopHeader, "panelTopHeader");
            this.panelTopHeader.Name = "panelTopHeader";
            // 
            // panelSteuerungTextBox
            // 
            this.panelSteuerungTextBox.Controls.Add(this.textMakroToolStrip1);
            this.panelSteuerungTextBox.Controls.Add(this.buttonReset);
            resources.ApplyResources(this.panelSteuerungTextBox, "panelSteuerungTextBox");
            this.panelSteuerungTextBox.Name = "panelSteuerungTextBox";
            // 
            // textMakroToolStrip1
            // 
            resources.ApplyResources(this.textMakroToolStrip1, "textMakroToolStrip1");
            this.textMakroToolStrip1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.textMakroToolStrip1.MissingSourceTagsInfoText = null;
            this.textMakroToolStrip1.Name = "textMakroToolStrip1";
            this.textMakroToolStrip1.NoTagsInfoText = null;
            this.textMakroToolStrip1.SourceTags = null;
            this.textMakroToolStrip1.TargetTags = null;
            this.textMakroToolStrip1.TagSelected += new BriveVik.Data.Matching.Internal.TagSelectedEventHandler(this.TextMakroToolStrip1_TagSelected);
            this.textMakroToolStrip1.AggregationModesForTagRequested += new BriveVik.Data.Matching.Internal.AggregationModesForTagRequestedHandler(this.textMakroToolStrip1_AggregationModesForTagRequested);
            // 
            // buttonReset
            // 
            resources.ApplyResources(this.buttonReset, "buttonReset");
            this.buttonReset.Name = "buttonReset";
            this.buttonReset.UseVisualStyleBackColor = true;
            this.buttonReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // settingsGrid2
            // 
            resources.ApplyResources(this.settingsGrid2, "settingsGrid2");
            this.settingsGrid2.GridItems.AddRange(new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem[] {
            this.settingsGridItemTabelle});
            this.settingsGrid2.Name = "settingsGrid2";
            // 
            // settingsGridItemTabelle
            // 
            resources.ApplyResources(this.settingsGridItemTabelle, "settingsGridItemTabelle");
            this.settingsGridItemTabelle.EditPropertyValue += new BriveVik.Common.Controls.PropertyEditors.ValuesEditEventHandler(this.settingsGridItemTabelle_EditPropertyValue);
            // 
            // panelUnten
            // 
            this.panelUnten.Controls.Add(this.settingsGrid1);
            resources.ApplyResources(this.panelUnten, "panelUnten");
            this.panelUnten.Name = "panelUnten";
            // 
            // settingsGrid1
            // 
            resources.ApplyResources(this.settingsGrid1, "settingsGrid1");
            this.settingsGrid1.GridItems.AddRange(new BriveVik.Common.Controls.PropertyEditors.SettingsGridItem[] {
            this.settingsGridCategoryItemTabelleFuerMakros,
            this.settingsGridItemMissingData});
            this.settingsGrid1.Name = "settingsGrid1";
            // 
            // settingsGridCategoryItemTabelleFuerMakros
            // 
            resources.ApplyResources(this.settingsGridCategoryItemTabelleFuerMakros, "settingsGridCategoryItemTabelleFuerMakros");
            this.settingsGridCategoryItemTabelleFuerMakros.ReadOnly = true;
            // 
            // settingsGridItemMissingData
            // 
            resources.ApplyResources(this.settingsGridItemMissingData, "settingsGridItemMissingData");
            this.settingsGridItemMissingData.PropertyValueChanged += new System.EventHandler(this.settingsGridItemMissingData_PropertyValueChanged);
            // 
            // txtTagTextBox
            // 
            this.txtTagTextBox.AcceptsReturn = true;
            this.txtTagTextBox.AcceptsTab = true;
            this.txtTagTextBox.ColumnCaptionSeparator = " ";
            this.txtTagTextBox.ContextMenuStrip = this.textBoxBausteinContextMenu1;
            resources.ApplyResources(this.txtTagTextBox, "txtTagTextBox");
            this.txtTagTextBox.HideSelection = false;
            this.txtTagTextBox.InsertColumnCaptions = false;
            this.txtTagTextBox.Name = "txtTagTextBox";
            this.txtTagTextBox.UseColumnName = false;
            this.txtTagTextBox.TextChanged += new System.EventHandler(this.txtTagTextBox_TextChanged);
            // 
            // textBoxBausteinContextMenu1
            // 
            this.textBoxBausteinContextMenu1.Name = "textBoxBausteinContextMenu1";
            this.textBoxBausteinContextMenu1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            resources.ApplyResources(this.textBoxBausteinContextMenu1, "textBoxBausteinContextMenu1");
            this.textBoxBausteinContextMenu1.Textbox = this.txtTagTextBox;
            // 
            // GenericMacroCtrl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.txtTagTextBox);
            this.Controls.Add(this.panelTopHeader);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.panelUnten);
            this.Name = "GenericMacroCtrl";
            this.panelTopHeader.ResumeLayout(false);
            this.panelSteuerungTextBox.ResumeLayout(false);
            this.panelSteuerungTextBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.settingsGrid2)).EndInit();
            this.panelUnten.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.settingsGrid1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
