/*
 * Builds a WinForms property page that pairs a classification edit control with a settings grid.
 * In the grid the user picks a data column, an aggregation mode, a number format and, with a
 * tabbed edit control, the classification type. The host supplies AvailableColumns and
 * DataColumnName, and then passes values through SetDaten. SetDaten snapshots the current
 * classification, hands the data to the edit control and regenerates the classes from the old
 * class count and generation mode. Changing the column or aggregation in the grid raises
 * DataColumnChanged so the host can load new data. BeginInit/EndInit keep a nesting counter that
 * defers CheckShowUniformControl, which switches the page between data-bound and uniform display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Classify;
using BriveVik.Classify.WinForms.TabbedEditCtrl;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Common;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.Localization;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.TypeEditors;
using BriveVik.Common.Logging;
using BriveVik.Data;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Winforms;
using BriveVik.Data.Enumerators;
using BriveVik.Data.Aggregation;
using BriveVik.Data.Common.TypeEditors;
using BriveVik.Data.FormatSettings;
using BriveVik.Data.FormatSettings.TypeConverter;

using TypeConverter = System.ComponentModel.TypeConverter;
using BriveVik.Maps.Analysis.Common;
using BriveVik.Maps.Analysis.Common.CustomTags.Settings;
using BriveVik.Maps.Analysis.Common.UI;
using BriveVik.Common.EventsHandling;
using BriveVik.Maps.Analysis.Common.Editors;
using BriveVik.Maps.Analysis.PropertyPages.Internal;
using FormatSettingTypeEditor = BriveVik.Data.Common.TypeEditors.FormatSettingTypeEditor;

namespace BriveVik.Maps.Analysis.PropertyPages {
    /// <summary>
    /// Hidden from the toolbox. Its size is derived from its children through
    /// PreferredSizeCalculations, and its edit control can be swapped for another
    /// IKlassifizierungEditCtrl in the second constructor.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    public class PageKlassifizierung : System.Windows.Forms.AutoScaleUserControl, System.ComponentModel.ISupportInitialize, BriveVik.Common.Controls.Containers.IMinimumSizeEx {
        /// <summary>
        /// Passed to SetDaten. Initialization makes RecalcKlassifizierungWithOldGenMode return
        /// false unless PersistVerteilungAtFirstInit is set, while Change leaves the decision to
        /// PersistVerteilung.
        /// </summary>
        public enum DataChangeModes{
            Initialization,
            Change
        }

        /// <summary>
        /// Fired by the column handler and by the aggregation handler when the latter is not
        /// suppressed. Dispose sets it to null, so every use checks for null first.
        /// </summary>
        public WeakEvent DataColumnChanged = new WeakEvent();

        /// <summary>
        /// Starts as an empty array so FindColumn and the column combo's value list can always
        /// enumerate it. Only the AvailableColumns setter replaces it.
        /// </summary>
        IEnumerable<Column> dcc = new Column[0]; //leere Collection incl. PlaceholderErrorColumn ist ungültig!
        /// <summary>
        /// When false, SetDaten applies the distribution of the last generation mode before new
        /// data arrives. AdaptKlassifizierungForNewData still detects a distribution if the old
        /// generation mode is known.
        /// </summary>
        bool m_bTryDetectVerteilung = true;
        bool m_bPersistVerteilung = true;
        bool m_bShowAggregationMode = true;
        bool m_bShowFormatierung = true;
        /// <summary>
        /// Read and reset only in the AvailableColumns setter. While it is false, reapplying the
        /// preselected column name there is hidden from the column-changed handler.
        /// </summary>
        bool m_bPartialInitializedColumnList;
        /// <summary>
        /// The edit control in use. Init sets it to editCtrl1, and ReplaceEditControl swaps it.
        /// Most members dereference it without a null check.
        /// </summary>
        IKlassifizierungEditCtrl m_editControl;
        /// <summary>
        /// PropertyName of every grid item added by AddProperty or AddPropertyCategory, so
        /// ClearProperties removes only those items.
        /// </summary>
        List<string> _manualAddedProperties = new List<string>();
        /// <summary>
        /// True while an AutoSizePanelDaten call is queued in the Deferrer. This keeps several
        /// PreferredSizeChanged events down to one queued call, and lets Dispose remove it.
        /// </summary>
        private bool _enqueuedAutoSizePanelDaten = false;
        /// <summary>
        /// The last value given to DataColumnName. The AvailableColumns setter applies it again
        /// when columns arrive after the name and no column is selected yet.
        /// </summary>
        private string m_preselectedDataColumnName = null;
        private IEnumerable<Type> m_forcedResultTypes = null;
        /// <summary>
        /// The tabbed control's ShowUniform, captured the first time CheckShowUniformControl gets
        /// past its guards. It is restored when the page goes back to data-bound display.
        /// </summary>
        private bool? DefaultShowUniform;
        /// <summary>
        /// Set while the AvailableColumns setter reapplies a preselected name, so the column
        /// PropertyValueChanged handler returns at once.
        /// </summary>
        private bool m_bIgnoreComboBox1SelectedIndexChanged;
        /// <summary>
        /// Set by FillAggregation while it rewrites the aggregation value, so the aggregation
        /// handler ignores that change.
        /// </summary>
        private bool m_bIgnoreComboBoxAggregationSelectedIndexChanged;
        /// <summary>
        /// Keeps the aggregation handler from firing DataColumnChanged while a column change or the
        /// DataColumnName setter refilters the aggregation.
        /// </summary>
        private bool m_bDontThrowDataColumnChanged;
        private TypeConverter _TypeConverter;
        private bool _pendingCheckShowUniformControl;
        /// <summary>
        /// Nesting depth of BeginInit/EndInit. Only the step back to exactly zero runs
        /// FinishInitializing.
        /// </summary>
        private int _initializing;

        public PageKlassifizierung() {
            DebugWatch suw = DebugWatch.StartPerformanceWatch("PageKlassifizierung ctor");
            // InitializeComponent must come before Init, because Init configures grid items that
            // InitializeComponent creates.
            InitializeComponent();
            Init();
            ApplyAutoScaleModeFont(typeof(PageKlassifizierung));
            DebugWatch.EndPerformanceWatch(suw);
        }

        /// <summary>
        /// Builds the page and puts replacedControl in place of the designer's editCtrl1. Layout is
        /// suspended so the default control and its replacement are laid out in one pass. The
        /// finally block resumes layout even when ReplaceEditControl throws for an argument that is
        /// not a Control.
        /// </summary>
        public PageKlassifizierung(IKlassifizierungEditCtrl replacedControl) {
            DebugWatch suw = DebugWatch.StartPerformanceWatch("PageKlassifizierung ctor");
            SuspendLayout();
            InitializeComponent();
            Init();
            try {
                this.ReplaceEditControl(replacedControl);
            } finally {
                ResumeLayout();
                PerformLayout();
            }
            ApplyAutoScaleModeFont(typeof(PageKlassifizierung));
            DebugWatch.EndPerformanceWatch(suw);
        }

        /// <summary>
        /// Inherit makes this page follow the scaling mode of its parent container instead of
        /// scaling on its own.
        /// </summary>
        protected override AutoScaleMode DefaultAutoScaleMode {
            get { return AutoScaleMode.Inherit; }
        }

        /// <summary>
        /// Called by derived pages before their own InitializeComponent: the layout is suspended
        /// while the derived controls are added.
        /// </summary>
        protected void BeforeDerivateInitialize() {
            // Must be paired with AfterDerivateInitialize, because SuspendLayout calls are counted
            // and layout stays off until the matching ResumeLayout.
            SuspendLayout();
        }

        /// <summary>
        /// Called by derived pages after their own InitializeComponent: resumes the layout
        /// suspended in BeforeDerivateInitialize.
        /// </summary>
        protected void AfterDerivateInitialize() {
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Copies the default maximum class count into editCtrl1, makes it the active edit control,
        /// and gives the grid items their converters and editors. The column combo gets a converter
        /// that can show a null entry, and the statistics item gets a read-only string converter.
        /// </summary>
        private void Init() {
            editCtrl1.MaxKlassen = KlassifizierungDefaults.Current.MaxKlassen;
            m_editControl = editCtrl1;
            settingsGridComboboxItemSpalte.Editor = new BriveVik.Common.Controls.TypeEditors.UITypeDescriptorEditor();
            settingsGridComboboxItemSpalte.Converter = new ColumnTypeConverterWithNull();
            settingsGridComboboxItemAggMode.Converter = new BriveVik.Data.Aggregation.AggregationModeConverter();
            settingsGridItemStatistik.Converter = new ReadOnlyStringConverter();
            settingsGridItemFormatierung.Editor = TypeEditorImplementations.CreateEditorInstance<FormatSettingTypeEditor>();
            settingsGridItemFormatierung.Converter = new FormatSettingsDetailReadOnlyConverter();
        }

        protected override void Dispose(bool disposing)
        {
            // Runs whether or not disposing is true, so a queued AutoSizePanelDaten cannot run on
            // a disposed control.
            if (_enqueuedAutoSizePanelDaten)
            {
                Deferrer.RemoveDeferredAction(AutoSizePanelDaten);
            }
            _enqueuedAutoSizePanelDaten = false;

            if (disposing && (components != null))
            {
                components.Dispose();

                // The active edit control is disposed here together with the designer components.
                // After a replacement it is the new control; the old one was handled in
                // ReplaceEditControl.
                if (m_editControl != null)
                {
                    m_editControl.Dispose();
                }

            }

            // Dropping the event references lets subscribers go when the page is disposed.
            if(disposing) {
                this.FormatChanged = null;
                this.DataColumnChanged = null;
            }

                base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e) {
            // The classification-type combo is aligned with the current tab page, and the data
            // panel is sized, before base.OnLoad raises Load.
            UpdateKlassifizierungstypProperty();
            AutoSizePanelDaten();
            base.OnLoad(e);
        }

        protected override void OnFontChanged(EventArgs e) {
            base.OnFontChanged(e);
            AutoSizePanelDaten();
        }

        /// <summary>
        /// Sets panelDaten's height to the height its children prefer, keeping the current size as
        /// the proposal. A new layout runs only if the height really changed. The flag is cleared
        /// first so a later size change can queue this call again.
        /// </summary>
        private void AutoSizePanelDaten()
        {
            _enqueuedAutoSizePanelDaten = false;
            Size newSize = PreferredSizeCalculations.CalcPreferredSizeFromChilds(this.panelDaten, panelDaten.Size);
            int oldHeigt = panelDaten.Height;
            panelDaten.Height = newSize.Height;
            if (oldHeigt != panelDaten.Height)
                PerformLayout();
        }

        /// <summary>
        /// Queued with the latest priority instead of run at once. A burst of grid size changes
        /// leads to a single resize after the other pending actions.
        /// </summary>
        private void settingsGrid1_PreferredSizeChanged(object sender, EventArgs e)
        {
            if (!_enqueuedAutoSizePanelDaten)
                BriveVik.Common.Deferrer.EnqueueDeferredAction(AutoSizePanelDaten, BriveVik.Common.Deferrer.Priority.Latest);
            _enqueuedAutoSizePanelDaten = true;
        }

        private void ReplaceEditControl(IKlassifizierungEditCtrl replacedControl) {
            ReplaceEditControl(replacedControl, true);
        }

        /// <summary>
        /// Puts replacedControl where the current edit control was. A null argument is ignored, and
        /// an object that is not a Control throws. The new control is added before the old one is
        /// removed, takes its TabIndex and fills the space. It then moves to child index 0, which
        /// in WinForms docking order means it is laid out last and gets the space left beside
        /// panelDaten. Afterwards the tab bar of a tabbed control is replaced by the grid combo,
        /// and the page takes its new preferred size.
        /// </summary>
        private void ReplaceEditControl(IKlassifizierungEditCtrl replacedControl, bool disposeCurrentControl) {
            if (replacedControl == null)
                return;

            Control newControl = replacedControl as Control;
            if(newControl == null)
                throw new System.ArgumentException("replacedControl muss ein System.Windows.Forms.Control sein.");

            Control oldControl = m_editControl as Control;
            // If no control is active yet, the designer's editCtrl1 is the one replaced.
            if(oldControl == null)
                oldControl = editCtrl1;

            DebugWatch dw = DebugWatch.StartPerformanceWatch("PageKlassifizierung.ReplaceEditControl()");
            newControl.Dock = DockStyle.Fill;
            newControl.TabIndex = oldControl.TabIndex;
            SuspendLayout();
            Controls.Add(newControl);
            Controls.Remove(oldControl);
            if(disposeCurrentControl)
                oldControl.Dispose();
            Controls.SetChildIndex(newControl, 0);

            // The removed control loses its Fill docking. Without disposal it could otherwise
            // still fill a container it is added to later.
            oldControl.Dock = DockStyle.None;
            ResumeLayout(true);
            PerformLayout();
            m_editControl = replacedControl;

            this.RaplaceTabbedEditCtrlBar();
            this.Size = this.PreferredSize;

            DebugWatch.EndPerformanceWatch(dw);
        }

        /// <summary>
        /// The preferred size comes from the children. The assertion checks that it is never lower
        /// than the scroll-free minimum, which is computed the same way.
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize) {
            Size s = PreferredSizeCalculations.CalcPreferredSizeFromChilds(this, proposedSize);
            TraceHelper.Assert(s.Height >= ((IMinimumSizeEx)this).GetScrollFreeMinimumSize().Height, false);
            return s;
        }

        Size IMinimumSizeEx.GetScrollFreeMinimumSize() {
            Size s = PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(this);
            return s;
        }

        protected override void OnAutoSizeChanged(EventArgs e) {
            base.OnAutoSizeChanged(e);
            // AutoSizeHelper receives the edit control as a Control. For an edit control that is
            // not a Control this argument is null.
            AutoSizeHelper.HandleAutoSizeChanged(this, this.EditCtrl as Control);
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
            base.ScaleControl(factor, specified);
        }

        /// <summary>
        /// Returns the first column whose Name equals s, or null. The ?. lets null entries in the
        /// list pass without throwing.
        /// </summary>
        private Column FindColumn(string s) {
            return dcc.Where(_c => _c?.Name == s).FirstOrDefault();
        }

        /// <summary>
        /// Offers the ordered columns whose type the classification supports, that are not enums
        /// and that are not hidden. When the aggregation row is hidden and ForcedResultTypes is
        /// set, the column type itself must be in that set. With ShowAggregationMode false and
        /// ForcedResultTypes {double}, an int column is left out; with ShowAggregationMode true it
        /// stays.
        /// </summary>
        void settingsGridComboboxItemSpalte_ValuesRequested(object sender, ValuesRequestedEventArgs e) {
            if(AvailableColumns == null)
                return;
            List<Column> columns = new List<Column>();
            foreach(Column c in this.dcc.GetOrdered()) {
                if(KlassifizierungHelper.IsSupportedType(c.DataType)
                    && (ShowAggregationMode || ForcedResultTypes == null || ForcedResultTypes.Contains(c.DataType))
                    && !c.DataType.IsEnum
                    && (c is null || !c.Hidden)
                   )
                    columns.Add(c);
            }
            // A null entry stands for "no data column". CheckShowUniformControl handles it by
            // switching to uniform display.
            if(AllowChooseNoData)
                columns.Add(null);
            e.AvailableValues = columns;
        }

        /// <summary>
        /// Setting the list it already holds returns at once. Otherwise the list is stored, and if
        /// no column was selected, the name kept in m_preselectedDataColumnName is applied. That
        /// reselection is hidden from the column-changed handler so no DataColumnChanged is fired,
        /// and both flags are cleared afterwards.
        /// </summary>
        public IEnumerable<Column> AvailableColumns {
            get { return dcc; }
            set {
                if(dcc != null && dcc.Equals(value))
                    return;
                Column oldCol = settingsGridComboboxItemSpalte.PropertyValue as Column;
                this.dcc = value;
                this.m_bIgnoreComboBox1SelectedIndexChanged = !m_bPartialInitializedColumnList;
                if(oldCol == null && m_preselectedDataColumnName != null) {
                    DataColumnName = m_preselectedDataColumnName;
                }
                this.m_bIgnoreComboBox1SelectedIndexChanged = false;
                this.m_bPartialInitializedColumnList = false;
            }
        }
        public bool TryDetectVerteilung {
            get => m_bTryDetectVerteilung;
            set => m_bTryDetectVerteilung = value;
        }
        /// <summary>
        /// Read by RecalcKlassifizierungWithOldGenMode. It decides whether new data regenerates
        /// classes with the old generation mode or only receives the data.
        /// </summary>
        public bool PersistVerteilung {
            get => m_bPersistVerteilung;
            set => m_bPersistVerteilung = value;
        }

        /// <summary>
        /// Soll beim ersten Anzeigen eines Features eine persistierte Verteilung übernommen werden
        /// </summary>
        public bool PersistVerteilungAtFirstInit { get; set; }

        /// <summary>
        /// Decides whether new data regenerates the classes with the previous generation mode. The
        /// answer is false when neither the classification nor the props saved at the last column
        /// change know a mode, and false for Initialization unless PersistVerteilungAtFirstInit is
        /// set. Otherwise it follows PersistVerteilung. Derived pages may override it.
        /// </summary>
        protected virtual bool RecalcKlassifizierungWithOldGenMode(DataChangeModes mode) {
            if(m_editControl.Klassifizierung.LastGenMode == GenModes.Unbestimmt
                && ClassPropsBeforeDataColumnChange == null)
                return false;

            if(mode == DataChangeModes.Initialization && PersistVerteilungAtFirstInit == false)
                return false;

            return PersistVerteilung;
        }

        /// <summary>
        /// Snapshot taken by SaveKlassifizierungSettings before the edit control gets new data.
        /// AdaptKlassifizierungForNewData reads it afterwards.
        /// </summary>
        class _KlassifizierungRegenerationSettings {
            /// <summary>
            /// Kopie der gesetzten Klassifizierung
            /// </summary>
            public Klassifizierung OldKlon;
            /// <summary>
            /// Soll die Klassifizierung neu Erzeugt werden
            /// </summary>
            public bool RecalcKlassifizierungWithOldGenMode;
        }

        /// <summary>
        /// Clones the current classification, which must not be null, because assigning the new
        /// data may change it. With no column selected the recalculation flag is forced to false.
        /// </summary>
        private _KlassifizierungRegenerationSettings SaveKlassifizierungSettings(DataChangeModes mode) {
            _KlassifizierungRegenerationSettings settings = new _KlassifizierungRegenerationSettings();
            Klassifizierung oldKlassifizierung = m_editControl.Klassifizierung;
            settings.OldKlon = oldKlassifizierung.CloneTyped();
            settings.RecalcKlassifizierungWithOldGenMode = this.RecalcKlassifizierungWithOldGenMode(mode);

            bool colIsNull = this.settingsGridComboboxItemSpalte.PropertyValue == null;
            if(colIsNull) {
                settings.RecalcKlassifizierungWithOldGenMode = false;
            }

            return settings;
        }

        /// <summary>
        /// Regenerates the edit control's classification for new data from the class count and
        /// generation mode saved in settings. Without a known mode, the one saved at the last
        /// column change is used. Distribution detection runs afterwards if it was asked for or a
        /// mode is known, but it is skipped for more than 16000 values.
        /// </summary>
        private void AdaptKlassifizierungForNewData(BriveVik.Data.Enumerators.TypedData value, _KlassifizierungRegenerationSettings settings) {
            bool tryDetectVerteilung = m_bTryDetectVerteilung;
            Klassifizierung klass = m_editControl.Klassifizierung;

            //--Alte Anzahl der Klassen auslesen
            Klassifizierung oldKlassifizierung = settings.OldKlon;
            // A classless classification falls back to 5 classes. The result is then raised to at
            // least 1, so a saved LastIntendedCount of 0 gives 1.
            int oldKlassCount = oldKlassifizierung.Klassenlos ? 5 : oldKlassifizierung.LastIntendedCount;
            oldKlassCount = Math.Max(oldKlassCount, 1);

            //--Alten GenMode bestimmen
            GenModes oldGenMode = oldKlassifizierung.LastGenMode;

            if(oldGenMode == GenModes.Unbestimmt && ClassPropsBeforeDataColumnChange != null)
                oldGenMode = ClassPropsBeforeDataColumnChange.SavedGenMode;

            if(klass != null) {
                KlassifizierungGenerationHelper kg = new KlassifizierungGenerationHelper();

                kg.AnzahlKlassen = oldKlassCount;
                kg.Data = value;
                kg.EditedFeature = this.EditCtrl.EditedFeature;
                kg.PreferredGenMode = oldGenMode;
                // Without a recalculation with the old mode, the helper is told to set the data
                // only.
                kg.SetDataOnly = !settings.RecalcKlassifizierungWithOldGenMode;
                kg.OldClassProps = this.ClassPropsBeforeDataColumnChange;

                using(new PleaseWait(this)) {
                    kg.GenerateKlassifizierung(klass);
                }

                // The regenerated classification is assigned back so the edit control shows it.
                TraceHelper.Assert(klass == null || Validator.IsValid(klass), false);

                m_editControl.Klassifizierung = klass;
                tryDetectVerteilung |= oldGenMode != GenModes.Unbestimmt;

                // Count() walks the whole sequence. With 20000 values detection is skipped even
                // when the old generation mode is known.
                if(value.Data != null && value.Data.Cast<object>().Count() > 16000)
                    tryDetectVerteilung = false;    // zu teuer
            }
            if(m_editControl.Klassifizierung != null && tryDetectVerteilung)
                m_editControl.SetVerteilungByDetection(SetVerteilungByDetectionOptions.Default);
        }
        /// <summary>
        /// Wraps the edit control's raw data with the classification's data type. It returns null
        /// when there is no data, and null with a failed assertion when data exists without a
        /// classification.
        /// </summary>
        public TypedData Daten {
            get {
                if(m_editControl.Daten == null) return null;
                if(m_editControl.Klassifizierung == null) {
                    TraceHelper.Assert(false, false);
                    return null;
                }
                TypedData v = new TypedData(m_editControl.Daten, m_editControl.Klassifizierung.DataType);
                return v;
            }
        }

        /// <summary>
        /// Setzen die Daten, die zur Klassifizierung benutzt werden sollen, und klassifizieren die Daten neu.
        /// </summary>
        /// <param name="value"></param>
        public void SetDaten(TypedData value, DataChangeModes mode) {
            // A null value or a disposed page leaves everything unchanged. No snapshot is taken
            // and the statistics text is not touched.
            if(value == null)
                return;
            if (this.IsDisposed)
                return;

            DebugWatch dw = DebugWatch.StartPerformanceWatch("PageKlassifizierung.Daten.set()");
                        
            // Must run before the edit control gets the new data, because the snapshot has to hold
            // the old classification.
            _KlassifizierungRegenerationSettings settings = this.SaveKlassifizierungSettings(mode);

            // With detection turned off, the distribution is first set from the last generation
            // mode.
            if (this.m_editControl.Klassifizierung != null && !this.m_bTryDetectVerteilung)
            {
                this.m_editControl.SetVerteilungByLastGenMode();
            }

            // The edit control gets the raw data first; AdaptKlassifizierungForNewData then
            // regenerates the classes against it. The classification takes the data's type first:
            // the tabbed control does so itself, the plain one (size pages) only through this.
            Type dataType = BriveVik.Classify.WinForms.TabbedEditCtrl.TabbedEditCtrl.GetTypeFromEnumData(value.Data);
            if(dataType != null && m_editControl.Klassifizierung != null)
                m_editControl.Klassifizierung.DataType = dataType;
            m_editControl.Daten = value.Data; //null oder Daten können hier zugewiesen werden

            AdaptKlassifizierungForNewData(value, settings);
                        
            // Shows the record count through the localized format text, or the localized "no data"
            // text in parentheses when no data is there. Daten's getter rebuilds the wrapper on
            // each read.
            if(this.Daten?.Data != null)
            {
                settingsGridItemStatistik.PropertyValue = string.Format(localizedTextFmtNRecords.Value, this.Daten.Data.Cast<object>().Count());
            }
            else
            {
                settingsGridItemStatistik.PropertyValue = "(" + localizedTextKeineDatenAusgewaehlt.Value + ")";
            }
                

            this.SyncSettingsGridComboboxItemKlassifizierungstypPropertyValue();
            // The props saved at the last column change apply to this one data change only.
            ClassPropsBeforeDataColumnChange = null;

            DebugWatch.EndPerformanceWatch(dw);
        }

        public IKlassifizierungEditCtrl EditCtrl {
            get {
                return m_editControl;
            }
        }

        /// <summary>
        /// Always computed from the children. The setter ignores any assignment, so neither the
        /// designer nor a host can fix another minimum.
        /// </summary>
        public override Size MinimumSize {
            get {
                Size si = PreferredSizeCalculations.CalcMinimumSizeFromChilds(this);
                return si;
            }
            set {
                //do nothing;
            }
        }

        /// <summary>
        /// The page's Text is passed on as the tabbed control's AspectName.
        /// </summary>
        protected override void OnTextChanged(EventArgs e) {
            base.OnTextChanged(e);
            TabbedEditCtrl tabCtrl = EditCtrl as TabbedEditCtrl;
            if(tabCtrl != null)
                tabCtrl.AspectName = this.Text;
        }

        /// <summary>
        /// The setter replaces the edit control's classification. When the selected column is the
        /// error placeholder, its DataType is set to follow the new classification.
        /// </summary>
        public Klassifizierung Klassifizierung {
            get {
                return m_editControl.Klassifizierung;
            }
            set {
                TraceHelper.Assert(value == null || Validator.IsValid(value), false);
                DebugWatch dw = DebugWatch.StartPerformanceWatch("PageKlassifizierung.Klassifizierung.set()");
                m_editControl.Klassifizierung = value;

                PlaceholderErrorColumn col = settingsGridComboboxItemSpalte.PropertyValue as PlaceholderErrorColumn;
                if(col != null && value != null)
                    col.DataType = value.DataType;

                DebugWatch.EndPerformanceWatch(dw);
            }
        }
        #region Handles aggregation
        /// <summary>
        /// Shows or hides the aggregation row. While no data column is selected,
        /// CheckShowUniformControl hides that row again.
        /// </summary>
        public bool ShowAggregationMode {
            get {
                return m_bShowAggregationMode;
            }
            set {
                m_bShowAggregationMode = value;
                settingsGridComboboxItemAggMode.Visible = value;
            }
        }
        /// <summary>
        /// The getter returns the selected column's name, or null. The setter looks the name up
        /// only when columns are available: the placeholder name creates a placeholder with the
        /// classification's data type or the default type, and any other name selects the first
        /// column with that name. The name is kept even with no columns, so the AvailableColumns
        /// setter can apply it later.
        /// </summary>
        public string DataColumnName {
            get {
                Column col = settingsGridComboboxItemSpalte.PropertyValue as Column;
                if(col == null)
                    return null;
                return col.Name;
            }
            set {
                if( AvailableColumns != null && AvailableColumns.Any()) {
                    if(value == PlaceholderErrorColumn.Instance.Name) {
                        Type dataTyp = Klassifizierung?.DataType
                            ?? Klassifizierung.DefaultDataType;
                        settingsGridComboboxItemSpalte.PropertyValue = new PlaceholderErrorColumn(dataTyp);
                    } else {
                        settingsGridComboboxItemSpalte.PropertyValue = AvailableColumns.Where(_col => _col.Name == value).FirstOrDefault();
                        if(value != null && settingsGridComboboxItemSpalte.PropertyValue == null) {
                            TraceHelper.Assert(false, "DataColumnName konnte nicht in den AvailableColumns gefunden werden.", false);
                        }
                    }
                    // Refilters the aggregation for the new column without firing
                    // DataColumnChanged from the aggregation handler.
                    this.m_bDontThrowDataColumnChanged = true;
                    this.FillAggregation();
                    this.m_bDontThrowDataColumnChanged = false;
                }

                CheckShowUniformControl();
                m_preselectedDataColumnName = value;
            }
        }

        public bool DataColumnNameInError {
            get {
                return DataColumnName == PlaceholderErrorColumn.Instance.Name;
            }
        }

        /// <summary>
        /// An empty aggregation value reads as AggregationMode.None.
        /// </summary>
        public AggregationMode AggregationMode {
            get {
                if(settingsGridComboboxItemAggMode.PropertyValue == null) {
                    return AggregationMode.None;
                }
                return (AggregationMode)settingsGridComboboxItemAggMode.PropertyValue;
            }
            set {
                settingsGridComboboxItemAggMode.PropertyValue = value;
            }
        }
        protected IAggregationMode AggregationModeObject {
            get {
                return AggregationModeProvider.GetAggregationModeObject(this.AggregationMode);
            }
        }

        /// <summary>
        ///  Aktiviert eine Typeneinschränkung für das Ergebnis der ausgesuchten Aggregationsmethode.
        ///  Dies wird für den Corelayer in einigen Editoren benötigt, die nur ihnen passende Typen haben wollen.
        /// </summary>
        public IEnumerable<Type> ForcedResultTypes {
            get {
                return this.m_forcedResultTypes;
            }
            set {
                if(this.m_forcedResultTypes == value)
                    return;
                this.m_forcedResultTypes = value;
                this.FillAggregation();
            }
        }

        /// <summary>
        /// Moves to the first available aggregation mode when the current one is not in the list.
        /// An empty list, such as with no column found or the aggregation row hidden, leaves the
        /// mode unchanged.
        /// </summary>
        public void ChangeInvalidAggregationMode()
        {
            IEnumerable<AggregationMode> avaialbleAggregationModes = GetAvaialbleAggregationModes();
            if (!avaialbleAggregationModes.Contains(AggregationMode) && avaialbleAggregationModes.Count() > 0)
            {
                 AggregationMode = avaialbleAggregationModes.First();
            }
        }

        /// <summary>
        /// Refilters the aggregation value for the selected column, or for the error placeholder.
        /// The current mode is kept if it works for the column type, otherwise First is used,
        /// otherwise None. For example, a mode that cannot handle a string column becomes First if
        /// First can. Nothing happens with no column or a hidden aggregation row.
        /// </summary>
        protected void FillAggregation() {
            Column col = FindColumn(DataColumnName);
            if(col == null && DataColumnNameInError) {
                col = settingsGridComboboxItemSpalte.PropertyValue as PlaceholderErrorColumn;
            }
            if(col == null || !ShowAggregationMode)
                return;

            Type oldColType = col.DataType;
            AggregationMode currentAggMode = this.AggregationMode;

            //Aggregationmode auf jedenfall neu filtern.
            this.m_bIgnoreComboBoxAggregationSelectedIndexChanged = true;
            if(currentAggMode.CanUseFor(oldColType)) {
                settingsGridComboboxItemAggMode.PropertyValue = currentAggMode;
            }
            else if(AggregationMode.First.CanUseFor(oldColType)) {
                settingsGridComboboxItemAggMode.PropertyValue = AggregationMode.First;
            }
            else {
                settingsGridComboboxItemAggMode.PropertyValue = AggregationMode.None;
            }

            this.m_bIgnoreComboBoxAggregationSelectedIndexChanged = false;
        }

        /// <summary>
        /// Lists every non-internal AggregationMode that can be used on the selected column's type.
        /// When ForcedResultTypes is set, the mode's result type must also be in it. The
        /// placeholder is not in the column list, so it gets an empty list here.
        /// </summary>
        private IEnumerable<AggregationMode> GetAvaialbleAggregationModes()
        {
            List<AggregationMode> list = new List<AggregationMode>();
            Column col = FindColumn(DataColumnName);
            if(col == null || !ShowAggregationMode)
                return list;
            Type oldColType = col.DataType;
            
            Array newValues = System.Enum.GetValues(typeof(AggregationMode));
            
            foreach(AggregationMode @enum in newValues) {
                if(AggregationModeProvider.IsInternalAggregationMode(@enum))
                    continue;
                IAggregationMode aggregationModeObject = AggregationModeProvider.GetAggregationModeObject(@enum);
                if(this.ForcedResultTypes != null && !ForcedResultTypes.Contains(aggregationModeObject.ResultType(oldColType)))
                    continue;
                if(aggregationModeObject.CanUseFor(oldColType)) {
                    list.Add(@enum);
                }
            }
            return list;
        }

        private void settingsGridComboboxItemAggMode_ValuesRequested(object sender, ValuesRequestedEventArgs e) {
            e.AvailableValues = GetAvaialbleAggregationModes();
        }
        #endregion

        /// <summary>
        /// When true, the column list ends with a null entry. When false, FinishInitializing
        /// selects the first column if none is selected.
        /// </summary>
        [System.ComponentModel.DefaultValue(false)]
        public bool AllowChooseNoData { get; set; }

        /// <summary>
        /// Switches between uniform display (no data column) and data-bound display, and shows or
        /// hides the type, aggregation, format and statistics rows to match. During initialization
        /// it only marks itself pending. It needs a tabbed control whose replaced page container
        /// has pages. Layout is suspended only when the data-bound state really flips.
        /// </summary>
        private void CheckShowUniformControl() {
            if(this.Initializing) {
                this._pendingCheckShowUniformControl = true;
                return;
            }

            this._pendingCheckShowUniformControl = false;
            object columnProperty = this.settingsGridComboboxItemSpalte.PropertyValue; //null entspricht keine Datenspalte.

            TabbedEditCtrl tabCtrl = this.m_editControl as TabbedEditCtrl;
            if(tabCtrl == null)
                return;

            if(_ReplacedRadioTabContainer == null)
                return;
            if(_ReplacedRadioTabContainer.Pages.Count == 0)
                return;

            // A missing column is only valid when "no data" may be chosen. Otherwise the method
            // asserts and changes nothing.
            if(columnProperty == null && !this.AllowChooseNoData) {
                TraceHelper.Assert(false, false);
                return;
            }

            if(!DefaultShowUniform.HasValue)
                DefaultShowUniform = tabCtrl.ShowUniform;

            bool needDataBound = columnProperty != null;
            // The type row's visibility is what tells whether the page is currently shown as
            // data-bound.
            bool wasDataBound = this.settingsGridComboboxItemKlassifizierungstyp.Visible;

            bool performObs = needDataBound != wasDataBound;
            if(performObs) {
                this.settingsGrid1.SuspendLayout();
                this.settingsGrid1.BeginInit();
                this.SuspendLayout();
            }
            
            if(columnProperty == null) {
                // The edit control is given a clone while the original classification is made not
                // data-bound, and then gets the original back. This skips a classification already
                // marked "NotDataBound". Page 0's button text is then shown as the type.
                if(Klassifizierung != null && !Klassifizierung.ExtendedProperties.ContainsKey("NotDataBound")) {
                    var oldKlass = this.Klassifizierung;
                    var newKlass = this.Klassifizierung.CloneTyped();
                    this.Klassifizierung = newKlass;
                    KlassifizierungHelper.SetDataBound(oldKlass, false, this.m_editControl.CustomTagType, this.m_editControl.EditedFeature);
                    TraceHelper.Assert(KlassifizierungHelper.IsRestklasseGleichKlasse0(oldKlass, this.m_editControl.EditedFeature), false);
                    this.Klassifizierung = oldKlass;
                }

                tabCtrl.ShowUniform = true;
                string buttonText = _ReplacedRadioTabContainer.GetButtonText(0);
                this.settingsGridComboboxItemKlassifizierungstyp.PropertyValue = buttonText;
                needDataBound = false;
            } else {
                // Only a classification marked "NotDataBound" is converted back. A "UserMode"
                // entry equal to "EINH" is removed from it before it becomes data-bound again.
                if(this.Klassifizierung != null && Klassifizierung.ExtendedProperties.ContainsKey("NotDataBound")) {
                    var oldKlass = Klassifizierung;
                    var newKlass = oldKlass.CloneTyped();
                    this.Klassifizierung = newKlass;

                    if(oldKlass.ExtendedProperties.ContainsKey("UserMode") && oldKlass.ExtendedProperties["UserMode"] == "EINH") {
                        oldKlass.ExtendedProperties.Remove("UserMode");
                    }

                    KlassifizierungHelper.SetDataBound(oldKlass, true, this.m_editControl.CustomTagType, this.m_editControl.EditedFeature);

                    // When data is present, the class props are saved, 3 equal classes are
                    // generated over the data, and the saved props are reapplied on top.
                    if(Daten?.Data != null) {
                        SavedClassProps scp = new SavedClassProps();
                        scp.Create(oldKlass);
                        oldKlass.GenGleichverteilt(3, Daten.Data);
                        scp.Apply(oldKlass);
                    }

                    // Restores the ShowUniform captured on the first run, or true if none was
                    // captured.
                    tabCtrl.ShowUniform = this.DefaultShowUniform.HasValue ? this.DefaultShowUniform.Value : true;
                    this.Klassifizierung = oldKlass;
                }
            }
            this.settingsGridComboboxItemKlassifizierungstyp.Visible = needDataBound;
            this.settingsGridComboboxItemAggMode.Visible = ShowAggregationMode && needDataBound;
            this.settingsGridItemFormatierung.Visible = this.ShowFormatierung && needDataBound;
            this.settingsGridItemStatistik.Visible = needDataBound;

            // Undoes the suspension from the start of the method, in reverse order, and then
            // resizes the data panel and signals the new preferred size.
            if(performObs) {
                this.settingsGrid1.EndInit();
                this.settingsGrid1.ResumeLayout(true);
                this.ResumeLayout(true);
                this.AutoSizePanelDaten();
                this.NotifyPreferredSizeChanged();
            }
        }

        /// <summary>
        /// Class props saved when the user changes the column. They act as a fallback generation
        /// mode and as old props in AdaptKlassifizierungForNewData, and SetDaten clears them.
        /// </summary>
        SavedClassProps ClassPropsBeforeDataColumnChange { get; set; } = null;

        /// <summary>
        /// Handles a user column change. It refilters the aggregation without a second event,
        /// updates the uniform display, saves the class props, sets the generation mode to
        /// user-defined for a classification with classes, and fires DataColumnChanged. The finally
        /// block resets the wait cursor even if a subscriber throws.
        /// </summary>
        private void settingsGridComboboxItemSpalte_PropertyValueChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreComboBox1SelectedIndexChanged)
                return;

            this.m_bDontThrowDataColumnChanged = true;
            this.FillAggregation();
            this.m_bDontThrowDataColumnChanged = false;
            this.UseWaitCursor = true;

            CheckShowUniformControl();

            ClassPropsBeforeDataColumnChange = null;
            if(Klassifizierung != null) {
                ClassPropsBeforeDataColumnChange = new SavedClassProps();
                ClassPropsBeforeDataColumnChange.Create(Klassifizierung);
            }
            //Datenspalten-Verteilungsmodus wird auf Benutzerdefiniert gesetzt
            if(Klassifizierung != null && Klassifizierung.Klassenlos == false)
                Klassifizierung.SetLastGenModeToBenutzerdefiniert();
            try {
                if(this.DataColumnChanged != null)
                    this.DataColumnChanged.Fire(this, new EventArgs());
            } finally {
                this.UseWaitCursor = false;
            }
        }

        /// <summary>
        /// Fires DataColumnChanged for a user aggregation change. A FillAggregation refilter is
        /// ignored, and so is any change made while a column change is in progress.
        /// </summary>
        private void settingsGridComboboxItemAggMode_PropertyValueChanged(object sender, EventArgs e)
        {
            if (m_bIgnoreComboBoxAggregationSelectedIndexChanged)
                return;

            this.UseWaitCursor = true;
            try
            {
                if (!m_bDontThrowDataColumnChanged && this.DataColumnChanged != null)
                    this.DataColumnChanged.Fire(this, new EventArgs());
            }
            finally
            {
                this.UseWaitCursor = false;
            }
        }
        private void settingsGridItemStatistik_EditPropertyValue(object sender, ValuesEditEventArgs e)
        {
            this.ShowStatistikDialog();
        }
        private void btnShowColumnSummary_Click(object sender, EventArgs e)
        {
            this.ShowStatistikDialog();
        }

        /// <summary>
        /// Shows column statistics for the unaggregated data in a modal 400 × 400 dialog without a
        /// Cancel button. Nothing is shown when there is no data.
        /// </summary>
        private void ShowStatistikDialog()
        {
            if (this.Daten == null)
                return;
            ColumnStatistik cs = new ColumnStatistik();
            cs.UnaggregierteDaten = this.Daten.Data;
            using (SimpleDialog dlg = new SimpleDialog(cs))
            {
                dlg.Size = new Size(400, 400);
                dlg.Text = (string)this.localizedTextStatistik;
                dlg.ActivePage.ShowCancel = false;
                dlg.ShowDialog(this);
            }
        }

        /// <summary>
        /// The setter shows or hides the format row. CheckShowUniformControl also hides it while no
        /// data column is selected.
        /// </summary>
        public bool ShowFormatierung
        {
            get { return m_bShowFormatierung; }
            set { m_bShowFormatierung = value; settingsGridItemFormatierung.Visible = value; }
        }

        /// <summary>
        /// Raised only by EditFormatierung, after the edited converter has been stored.
        /// </summary>
        public event EventHandler FormatChanged;

        /// <summary>
        /// The format row is editable only for an IFormatSetting that is not a TextFormatSetting,
        /// even though the local variable is named readOnly. The converter also controls whether
        /// the edit control edits formatted values and which converter it uses. EditCtrl must not
        /// be null.
        /// </summary>
        public TypeConverter TypeConverter
        {
            get { return this._TypeConverter; }
            set
            {
                this._TypeConverter = value;
                bool readOnly = this._TypeConverter is IFormatSetting && !(this._TypeConverter is TextFormatSetting);
                this.settingsGridItemFormatierung.ReadOnly = !readOnly;
                this.EditCtrl.EditFormattedValues = FormattedEditing.UseFormattedEditing(this._TypeConverter);
                this.EditCtrl.DatenConverter = FormattedEditing.GetFormattedEditingConverter(this._TypeConverter);
                this.settingsGridItemFormatierung.PropertyValue = this._TypeConverter;
            }
        }

        /// <summary>
        /// Returns the largest data value as a double, or NaN when there is no data. It also
        /// returns NaN when Max or the conversion throws, for example on an empty sequence or on
        /// values that cannot be converted.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        private double GetDoubleSampleValue()
        {
            if (this.Daten == null || this.Daten.Data == null)
                return Double.NaN;
            try
            {
                return Convert.ToDouble(this.Daten.Data.Cast<object>().Max());
            }
            catch
            {
                return Double.NaN;
            }
        }

        /// <summary>
        /// Gives the current converter the largest data value as a preview, lets the format dialog
        /// edit a clone of it, and stores the clone as the page's and the edit control's converter
        /// once the dialog returns. It throws NotSupportedException when the current
        /// FormatSettingsProvider has no UI. FormatChanged comes last.
        /// </summary>
        private void EditFormatierung()
        {
            IFormatPreview prev = this._TypeConverter as IFormatPreview;
            double maximum = GetDoubleSampleValue();
            if (prev != null && !Double.IsNaN(maximum))
            {
                prev.PreviewValue = maximum;
            }
            TypeConverter clonedTypeConverter = this._TypeConverter.CloneIfClonable();
            IFormatSettingsProviderUI fsp = FormatSettingsProvider.Current as IFormatSettingsProviderUI;
            if (fsp == null)
                throw new NotSupportedException("Falscher FormatSettingsProvider (9845623975)");
            fsp.DisplaySettingsDialog(this.ToIWindow(), clonedTypeConverter as IFormatSetting);

            this._TypeConverter = clonedTypeConverter;
            this.EditCtrl.DatenConverter = this._TypeConverter;

            if (FormatChanged != null)
                FormatChanged(this, EventArgs.Empty);
        }

        private void btnFormat_Click(object sender, EventArgs e)
        {
            EditFormatierung();
        }

        /// <summary>
        /// The grid row gets the converter that EditFormatierung stored back through e.Value.
        /// </summary>
        private void settingsGridItemFormatierung_EditPropertyValue(object sender, ValuesEditEventArgs e)
        {
            EditFormatierung();
            e.Value = this._TypeConverter;
        }

        /// <summary>
        /// Runs the deferred uniform check after the outermost EndInit. If no column ends up
        /// selected and "no data" is not allowed, the first available column is chosen. With an
        /// empty list that value stays null.
        /// </summary>
        private void FinishInitializing() {
            if(this._pendingCheckShowUniformControl) {
                this.CheckShowUniformControl();
                if(this.settingsGridComboboxItemSpalte.PropertyValue == null && !this.AllowChooseNoData) {
                    this.settingsGridComboboxItemSpalte.PropertyValue = this.AvailableColumns.FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Component befindet sich gerade im Initialisierungsvorgang.
        /// </summary>
        public bool Initializing {
            get {
                return this._initializing > 0;
            }
        }

        /// <summary>
        /// Counts the nesting, passes the call to the edit control, and for a tabbed control turns
        /// uniform display on while the pending flag makes sure EndInit works out the real state.
        /// </summary>
        public void BeginInit() {
            this._initializing++;
            if(this.EditCtrl != null)
                this.EditCtrl.BeginInit();
            TabbedEditCtrl tabCtrl = this.m_editControl as TabbedEditCtrl;
            if(tabCtrl != null) {
                tabCtrl.ShowUniform = true;
                this._pendingCheckShowUniformControl = true;
            }
        }

        /// <summary>
        /// The edit control ends first. FinishInitializing runs only when the counter reaches
        /// exactly 0, so a surplus EndInit that drives it negative never runs it.
        /// </summary>
        public void EndInit() {

            if(this.EditCtrl != null)
                this.EditCtrl.EndInit();
            this._initializing--;
            if(this._initializing == 0)
                this.FinishInitializing();
        }

        private void editCtrl1_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The page container of the tabbed edit control, whose radio tab bar the grid's type combo
        /// replaces. It stays null for any other edit control.
        /// </summary>
        RadioTabContainer _ReplacedRadioTabContainer { get; set; } = null;

        /// <summary>
        /// Used only for a tabbed control with a page container. It hides that control's tab bar,
        /// shows the type row, and connects the row's value list and selection to the container's
        /// pages.
        /// </summary>
        private void RaplaceTabbedEditCtrlBar() {
            TabbedEditCtrl tabCtrl = this.m_editControl as TabbedEditCtrl;
            if(tabCtrl == null || tabCtrl.PageContainer == null)
                return;
            this._ReplacedRadioTabContainer = tabCtrl.PageContainer;
            this._ReplacedRadioTabContainer.ShowRadioTabBar = false;
            settingsGridComboboxItemKlassifizierungstyp.Visible = true;
            settingsGridComboboxItemKlassifizierungstyp.ValuesRequested += SettingsGridComboboxItemKlassifizierungstyp_ValuesRequested;
            settingsGridComboboxItemKlassifizierungstyp.PropertyValueChanged += SettingsGridComboboxItemKlassifizierungstyp_PropertyValueChanged;
        }

        /// <summary>
        /// Shows the button text of the current page in the type row. A negative page index leaves
        /// the row unchanged.
        /// </summary>
        private void UpdateKlassifizierungstypProperty()
        {
            if (_ReplacedRadioTabContainer != null && _ReplacedRadioTabContainer.CurrentPageIndex >= 0)
            {
                this.settingsGridComboboxItemKlassifizierungstyp.PropertyValue = _ReplacedRadioTabContainer.GetButtonText(_ReplacedRadioTabContainer.CurrentPageIndex);
            }
        }

        /// <summary>
        /// Selects the first page whose button text equals the chosen value. The index is set only
        /// when it differs, and a value with no matching page changes nothing.
        /// </summary>
        private void SettingsGridComboboxItemKlassifizierungstyp_PropertyValueChanged(object sender, EventArgs e)
        {
            if (_ReplacedRadioTabContainer == null)
                return;
            for (int i = 0; i < this._ReplacedRadioTabContainer.Pages.Count; i++)
            {
                string text = this._ReplacedRadioTabContainer.GetButtonText(i);
                if (Object.Equals(text, settingsGridComboboxItemKlassifizierungstyp.PropertyValue))
                {
                    if (this._ReplacedRadioTabContainer.CurrentPageIndex != i)
                    {
                         this._ReplacedRadioTabContainer.CurrentPageIndex = i;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Page-to-grid counterpart of the handler above. It writes the row only when the text
        /// differs, which avoids needless value-change events.
        /// </summary>
        private void SyncSettingsGridComboboxItemKlassifizierungstypPropertyValue() {
            if(_ReplacedRadioTabContainer == null)
                return;
            if(this._ReplacedRadioTabContainer.CurrentPageIndex < 0)
                return;
            string text = this._ReplacedRadioTabContainer.GetButtonText(this._ReplacedRadioTabContainer.CurrentPageIndex);
            if(!Object.Equals(text, settingsGridComboboxItemKlassifizierungstyp.PropertyValue))
                this.settingsGridComboboxItemKlassifizierungstyp.PropertyValue = text;
        }

        /// <summary>
        /// Offers the button texts of enabled and shown pages, leaving out page 0. Page 0 is the
        /// uniform page that CheckShowUniformControl selects when no data column is set.
        /// </summary>
        private void SettingsGridComboboxItemKlassifizierungstyp_ValuesRequested(object sender, ValuesRequestedEventArgs e)
        {
            if (this._ReplacedRadioTabContainer == null)
                return;
            List<string> items = new List<string>();
            for (int i =0; i < this._ReplacedRadioTabContainer.Pages.Count; i++)
            {
                Control ctrl = this._ReplacedRadioTabContainer.Pages[i];
                if ( this._ReplacedRadioTabContainer.IsPageEnabled(i) && this._ReplacedRadioTabContainer.IsPageShown(i) && i != 0)
                {
                    string text = this._ReplacedRadioTabContainer.GetButtonText(i);
                    items.Add(text);
                }
            }
            e.AvailableValues = items;
        }

        /// <summary>
        /// Walks backwards so RemoveAt does not shift items not yet checked. Items are matched by
        /// PropertyName, so a designer item sharing a name with a recorded one is removed as well.
        /// </summary>
        public void ClearProperties()
        {
            for (int i = this.settingsGrid1.GridItems.Count-1; i >= 0; i--)
            {
                if ( _manualAddedProperties.Contains(this.settingsGrid1.GridItems[i]?.PropertyName))
                {
                    this.settingsGrid1.GridItems.RemoveAt(i);
                }
            }
            _manualAddedProperties.Clear();
        }

        /// <summary>
        /// A negative insertAt appends the category. Otherwise it is inserted at that index, which
        /// must lie within the grid's item list.
        /// </summary>
        public void AddPropertyCategory(string category, int insertAt)
        {
            var cat = new SettingsGridCategoryItem(category);
            if (insertAt < 0)
            {
                this.settingsGrid1.GridItems.Add(cat);
            }
            else
            {
                this.settingsGrid1.GridItems.Insert(insertAt, cat);
            }
            _manualAddedProperties.Add(cat.PropertyName);
        }
        /// <summary>
        /// Shows a property of component through its descriptor. Insertion works as in
        /// AddPropertyCategory, and the name is recorded for ClearProperties.
        /// </summary>
        public void AddProperty(object component, System.ComponentModel.PropertyDescriptor pd, int insertAt)
        {
            var item = new TypeDescriptorSettingsGridItem(component, pd);
            if (insertAt < 0)
            {
                this.settingsGrid1.GridItems.Add(item);
            }
            else
            {
                this.settingsGrid1.GridItems.Insert(insertAt, item);
            }
            _manualAddedProperties.Add(item.PropertyName);
        }

        /// <summary>
        /// Returns the first grid item built for this exact component and descriptor, compared by
        /// reference, or null.
        /// </summary>
        private TypeDescriptorSettingsGridItem FindAddedProperty(object component, System.ComponentModel.PropertyDescriptor pd)
        {
            foreach (var gridItem in this.settingsGrid1.GridItems)
            {
                var tdgi = gridItem as TypeDescriptorSettingsGridItem;
                if (tdgi != null && tdgi.Component == component && tdgi.PropertyDescriptor == pd)
                {
                    return tdgi;
                }
            }
            return null;
        }

        /// <summary>
        /// Replaces the converter of an added property. It does nothing when the component and
        /// descriptor were never added.
        /// </summary>
        public void ChangeProperty(object component, System.ComponentModel.PropertyDescriptor pd, System.ComponentModel.TypeConverter tc)
        {
            var item = FindAddedProperty(component, pd);
            if (item == null)
                return;
            item.Converter = tc;
        }
        /// <summary>
        /// Gives the host direct access to the grid, including the designer's own rows.
        /// </summary>
        public SettingsGrid GetSettingsGrid()
        {
            return this.settingsGrid1;
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelDaten;
        /// <summary>
        /// The default edit control. It stays in use until ReplaceEditControl swaps it, and is then
        /// disposed.
        /// </summary>
        private BriveVik.Classify.WinForms.UI.EditCtrl editCtrl1;
        protected System.Windows.Forms.ToolTip toolTip1;
        private LocalizedText localizedTextStatistik;
        private SettingsGrid settingsGrid1;
        private SettingsGridComboboxItem settingsGridComboboxItemSpalte;
        private SettingsGridComboboxItem settingsGridComboboxItemAggMode;
        private SettingsGridItem settingsGridItemStatistik;
        private SettingsGridItem settingsGridItemFormatierung;
        private SettingsGridCategoryItem settingsGridCategoryItemDaten;
        private SettingsGridComboboxItem settingsGridComboboxItemKlassifizierungstyp;
        private LocalizedText localizedTextFmtNRecords;
        private LocalizedText localizedTextKeineDatenAusgewaehlt;

        /// <summary>
        /// Designer-built layout. The type row starts hidden until RaplaceTabbedEditCtrlBar shows
        /// it for a tabbed control. editCtrl1 is added before panelDaten, so it holds child index
        /// 0, the slot ReplaceEditControl gives to a replacement.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageKlassifizierung));
            this.panelDaten = new System.Windows.Forms.Panel();
            this.settingsGrid1 = new SettingsGrid();
            this.settingsGridCategoryItemDaten = new SettingsGridCategoryItem();
            this.settingsGridComboboxItemSpalte = new SettingsGridComboboxItem();
            this.settingsGridComboboxItemAggMode = new SettingsGridComboboxItem();
            this.settingsGridItemFormatierung = new SettingsGridItem();
            this.settingsGridItemStatistik = new SettingsGridItem();
            this.settingsGridComboboxItemKlassifizierungstyp = new SettingsGridComboboxItem();
            this.editCtrl1 = new BriveVik.Classify.WinForms.UI.EditCtrl();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.localizedTextStatistik = new LocalizedText(this.components);
            this.localizedTextFmtNRecords = new LocalizedText(this.components);
            this.localizedTextKeineDatenAusgewaehlt = new LocalizedText(this.components);
            this.panelDaten.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.editCtrl1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelDaten
            // 
            this.panelDaten.Controls.Add(this.settingsGrid1);
            resources.ApplyResources(this.panelDaten, "panelDaten");
            this.panelDaten.Name = "panelDaten";
            // 
            // settingsGrid1
            // 
            resources.ApplyResources(this.settingsGrid1, "settingsGrid1");
            this.settingsGrid1.GridItems.AddRange(new SettingsGridItem[] {
                this.settingsGridCategoryItemDaten,
                this.settingsGridComboboxItemSpalte,
                this.settingsGridComboboxItemAggMode,
                this.settingsGridItemFormatierung,
                this.settingsGridItemStatistik,
                this.settingsGridComboboxItemKlassifizierungstyp});
            this.settingsGrid1.Name = "settingsGrid1";
            this.settingsGrid1.PreferredSizeChanged += new System.EventHandler(this.settingsGrid1_PreferredSizeChanged);
            // 
            // settingsGridCategoryItemDaten
            // 
            resources.ApplyResources(this.settingsGridCategoryItemDaten, "settingsGridCategoryItemDaten");
            this.settingsGridCategoryItemDaten.ReadOnly = true;
            // 
            // settingsGridComboboxItemSpalte
            // 
            resources.ApplyResources(this.settingsGridComboboxItemSpalte, "settingsGridComboboxItemSpalte");
            this.settingsGridComboboxItemSpalte.ValuesRequested += new ValuesRequestedEventHandler(this.settingsGridComboboxItemSpalte_ValuesRequested);
            this.settingsGridComboboxItemSpalte.PropertyValueChanged += new System.EventHandler(this.settingsGridComboboxItemSpalte_PropertyValueChanged);
            // 
            // settingsGridComboboxItemAggMode
            // 
            resources.ApplyResources(this.settingsGridComboboxItemAggMode, "settingsGridComboboxItemAggMode");
            this.settingsGridComboboxItemAggMode.ValuesRequested += new ValuesRequestedEventHandler(this.settingsGridComboboxItemAggMode_ValuesRequested);
            this.settingsGridComboboxItemAggMode.PropertyValueChanged += new System.EventHandler(this.settingsGridComboboxItemAggMode_PropertyValueChanged);
            // 
            // settingsGridItemFormatierung
            // 
            resources.ApplyResources(this.settingsGridItemFormatierung, "settingsGridItemFormatierung");
            this.settingsGridItemFormatierung.EditPropertyValue += new ValuesEditEventHandler(this.settingsGridItemFormatierung_EditPropertyValue);
            // 
            // settingsGridItemStatistik
            // 
            resources.ApplyResources(this.settingsGridItemStatistik, "settingsGridItemStatistik");
            this.settingsGridItemStatistik.EditPropertyValue += new ValuesEditEventHandler(this.settingsGridItemStatistik_EditPropertyValue);
            // 
            // settingsGridComboboxItemKlassifizierungstyp
            // 
            resources.ApplyResources(this.settingsGridComboboxItemKlassifizierungstyp, "settingsGridComboboxItemKlassifizierungstyp");
            this.settingsGridComboboxItemKlassifizierungstyp.Visible = false;
            // 
            // editCtrl1
            // 
            resources.ApplyResources(this.editCtrl1, "editCtrl1");
            this.editCtrl1.Name = "editCtrl1";
            this.editCtrl1.Load += new System.EventHandler(this.editCtrl1_Load);
            // 
            // localizedTextStatistik
            // 
            resources.ApplyResources(this.localizedTextStatistik, "localizedTextStatistik");
            // 
            // localizedTextFmtNRecords
            // 
            resources.ApplyResources(this.localizedTextFmtNRecords, "localizedTextFmtNRecords");
            // 
            // localizedTextKeineDatenAusgewaehlt
            // 
            resources.ApplyResources(this.localizedTextKeineDatenAusgewaehlt, "localizedTextKeineDatenAusgewaehlt");
            // 
            // PageKlassifizierung
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.editCtrl1);
            this.Controls.Add(this.panelDaten);
            this.Name = "PageKlassifizierung";
            this.panelDaten.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.editCtrl1)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
