/*
 * Computes and displays how well the rows of a source table match the rows of a target table by
 * key column: counts of matched and unmatched source records and target elements, shown in a
 * two-row grid and summarised as an Ampel value. CalcMatch either runs InternalCalcMatch at once
 * or, with ThreadedCalculation, restarts timerCalcMatch so that the tick handler runs it later.
 * InternalCalcMatch checks the tables and key columns, then calls CalcStatisticVars, which picks
 * the default or quick calculation and stores the counts through ApplyMatchResult. ShowStatistics
 * then fills the grid and calls UpdateAmpel, and MatchCalculated is raised. The four count fields
 * are the shared state read by the percentage properties, the grid and the Ampel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Matching.MatchCalculator;
using BriveVik.Data.Common.Matching.MatchCalculator.Implementations;
using BriveVik.Common.Registry;
using BriveVik.Data.Common.Matching;
using BriveVik.Data.List;
using BriveVik.Common.Utilities;
using BriveVik.Common;
using BriveVik.Common.Controls;

namespace BriveVik.Data.Matching
{
    public partial class MatchStatistik : AutoScaleUserControl
    {
        protected bool m_bMatchesCalculated;
        /// <summary>
        /// Height divided by width of panelAmpel as laid out by the designer; OnLayout uses it to
        /// keep that aspect ratio.
        /// </summary>
        float m_fPanelAmpelVerh = 1f;

        // für die automatische Größenanpassung
        SizeF m_fPanelAmpelPaddingVerh;

        /// <summary>
        /// Label of grid row 0 (source side); m_MatchToTypeName labels row 1 (target side).
        /// </summary>
        protected string m_MatchFromTypeName;
        protected string m_MatchToTypeName;

        #region public properties
        bool m_bVisualMode;
        bool m_bThreadedCalculation;
        protected object m_SourceTable;
        string m_SourceKeyColumnName;
        protected object m_TargetTable;
        string m_TargetKeyColumnName;
        IMatchCalculator m_mMatchCalculator;

        /// <summary>
        /// All four counts hold int.MaxValue until a calculation or ClearStatistics assigns them.
        /// </summary>
        int m_nUnmatchedRecords = int.MaxValue;
        int m_nUnmatchedMapElements = int.MaxValue;
        int m_nMatchedRecords = int.MaxValue;
        int m_nMatchedMapElements = int.MaxValue;

        /// <summary>
        /// Per-instance time limit, starting at the registry default, which the static constructor
        /// has already read before any instance exists.
        /// </summary>
        int maxMillis = maxMillisDef;

        /// <summary>
        /// Copied from the calculator after each run; ShowStatistics and UpdateAmpel branch on it.
        /// </summary>
        bool m_bInterrupted;


        bool m_bQuickTest;

        static int maxMillisDef;
        static int maxMillisQuickTest;

        /// <summary>
        /// False only between a threaded CalcMatch call and the start of the timer-driven
        /// InternalCalcMatch.
        /// </summary>
        bool m_bIsCalculationFinished = true;

        /// <summary>
        /// Reads the time limits from the "MatchStatistik" registry section, falling back to 5000
        /// ms and 500 ms, and enables parallel calculation for every instance.
        /// </summary>
        static MatchStatistik()
        {
            maxMillisDef = Registry.Default.ReadValue("MatchStatistik", "MaxMillis", 5000);
            maxMillisQuickTest = Registry.Default.ReadValue("MatchStatistik", "MaxMillisQuickTest", 500);
            AllowParallelCalculation = true;
        }

        /// <summary>
        /// The order matters: the row labels are set on the fields directly before InitDataGrid
        /// uses them, and the panel ratios are taken from the designer sizes before any layout
        /// changes the panel. For example, a panel 40 wide and 100 high with padding 4 left and 10
        /// top gives a ratio of 2.5 and padding fractions of 0.1 and 0.1.
        /// </summary>
        public MatchStatistik()
        {
            InitializeComponent();
            dataGridView1.DefaultDataError();

            m_MatchFromTypeName = (string)localizedTextDatensaetze;
            m_MatchToTypeName = (string)localizedTextGebiete;

            m_fPanelAmpelVerh = (float) panelAmpel.Height / panelAmpel.Width;
            m_fPanelAmpelPaddingVerh = new SizeF(
                (float)panelAmpel.Padding.Left / panelAmpel.Width,
                (float)panelAmpel.Padding.Top / panelAmpel.Height);

            if (!DesignMode)
                InitDataGrid();

            ApplyAutoScaleModeFont(typeof(MatchStatistik));
        }

        protected override AutoScaleMode DefaultAutoScaleMode
        {
            get
            {
                return AutoScaleMode.Inherit;
            }
        }

        /// <summary>
        /// Recomputes the panel width from its current height (at least 1 px) and scales the
        /// padding by the stored fractions. With ratio 2.5 and height 50, the width becomes 20 and
        /// the padding becomes 2 horizontally and 5 vertically.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);

            panelAmpel.Width = Math.Max(1,(int)(panelAmpel.Height / m_fPanelAmpelVerh));

            int nBorderHor = (int)(m_fPanelAmpelPaddingVerh.Width * panelAmpel.Width);
            int nBorderVer = (int)(m_fPanelAmpelPaddingVerh.Height * panelAmpel.Height);
            panelAmpel.Padding = new Padding(nBorderHor, nBorderVer, nBorderHor, nBorderVer);
        }

        /// <summary>
        /// Rebuilds exactly two rows, with source in row 0 and target in row 1. ShowStatistics and
        /// ClearStatistics write cells 1 to 3 (matched, mismatched, sum) by these indices. Any
        /// values shown before are discarded.
        /// </summary>
        protected void InitDataGrid()
        {
            this.dataGridView1.Rows.Clear();
            this.dataGridView1.Rows.Add(new object[] { MatchFromTypeName, "", "", "" });
            this.dataGridView1.Rows.Add(new object[] { MatchToTypeName, "", "", "" });
        }

        [Localizable(true)]
        [DefaultValue(null)]
        public string MatchFromTypeName
        {
            get { return m_MatchFromTypeName; }
            set 
            {
                // Only a real change rebuilds the grid, because rebuilding clears the displayed
                // numbers.
                if (m_MatchFromTypeName != value)
                {
                    m_MatchFromTypeName = value;
                    InitDataGrid();
                }
            }
        }

        [Localizable(true)]
        [DefaultValue(null)]
        public string MatchToTypeName
        {
            get { return m_MatchToTypeName; }
            set 
            {
                if (m_MatchToTypeName != value)
                {
                    m_MatchToTypeName = value;
                    InitDataGrid();
                }
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region public properties
        /// <summary>
        /// Gates every write to the grid and the progress bar; when false, only the counts and the
        /// Ampel are updated.
        /// </summary>
        [DefaultValue(false)]
        public bool VisualMode
        {
            get { return m_bVisualMode; }
            set { m_bVisualMode = value; }
        }

        /// <summary>
        /// When true, CalcMatch defers the work to timerCalcMatch instead of calculating at once.
        /// </summary>
        [DefaultValue(false)]
        public bool ThreadedCalculation
        {
            get { return m_bThreadedCalculation; }
            set { m_bThreadedCalculation = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SourceTable
        {
            get { return m_SourceTable; }
            set
            {
                // Assigning the same reference again returns early, so the key column name is not
                // re-derived and any name set by hand is kept.
                if (m_SourceTable == value)
                    return;

                value.GetTypedList();

                m_SourceTable = value;

                // Replaces whatever SourceKeyColumnName held with the key column reported by the
                // new data source.
                SourceKeyColumnName = (m_SourceTable as object).ToDataSource().GetKeyColumnName();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SourceKeyColumnName
        {
            get { return m_SourceKeyColumnName; }
            set 
            { 
                m_SourceKeyColumnName = value;

                if (!string.IsNullOrEmpty(m_SourceKeyColumnName) && m_SourceTable != null)
                {
                    PropertyDescriptor pdSource = m_SourceTable.GetListColumns()[m_SourceKeyColumnName];
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object TargetTable
        {
            get 
            { 
                return m_TargetTable; 
            }
            set 
            {
                if (m_TargetTable == value)
                    return;

                ITypedList dataSource=null;
                if (value != null)
                    dataSource = value.GetTypedList();

                m_TargetTable = value;
                // As with SourceTable, a new target table overwrites TargetKeyColumnName with the
                // data source's key column.
                TargetKeyColumnName = (m_TargetTable as object).ToDataSource().GetKeyColumnName();
            }
        }
        [DefaultValue(null)]
        public string TargetKeyColumnName
        {
            get { return m_TargetKeyColumnName; }
            set 
            { 
                m_TargetKeyColumnName = value;
            }
        }

        /// <summary>
        /// Only an instance of the MatchCalculator class is used; any other IMatchCalculator is
        /// ignored by InternalCalcMatchResult.
        /// </summary>
        [DefaultValue((string)null)]
        public IMatchCalculator MatchCalculator
        {
            get
            {
                return m_mMatchCalculator;
            }
            set
            {
                m_mMatchCalculator = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [DefaultValue(int.MaxValue)]
        public int UnmatchedRecords
        {
            get { return m_nUnmatchedRecords; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int UnmatchedMapElements
        {
            get { return m_nUnmatchedMapElements; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int MatchedRecords
        {
            get { return m_nMatchedRecords; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public int MatchedMapElements
        {
            get { return m_nMatchedMapElements; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public float MatchedMapElementsPercent
        {
            get
            {
                // Share of target elements matched; a zero total yields 0. For example, 30 matched
                // and 10 unmatched give 75.
                int n = (m_nMatchedMapElements + m_nUnmatchedMapElements);
                if (n == 0)
                    return 0;
                return ((float)m_nMatchedMapElements * 100) / n;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public float MatchedRecordsPercent
        {
            get
            {
                // Share of source records matched. 19 of 20 gives exactly 95, which does not pass
                // the strict > 95 test in UpdateAmpel.
                int n = (m_nMatchedRecords + m_nUnmatchedRecords);
                if (n == 0)
                    return 0;
                return ((float)m_nMatchedRecords * 100) / n;
            }
        }

        /// <summary>
        /// wenn true, dann lief die letzte Zuordnungsberechnung in die maximale Zeitbeschränkung rein.
        /// Das Ergebnis enthält nur teilweise zugeordnete Werte, welche erst mit dem letztem Wert für wahr gehalten werden dürfen.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool Interrupted
        {
            get { return m_bInterrupted; }
            private set { m_bInterrupted = value; }
        }

        /// <summary>
        /// Paints the current ampel1 into a new bitmap with a 1 px margin on every side; the caller
        /// owns and must dispose the bitmap.
        /// </summary>
        public Image GetResultImage(Size s)
        {
            Bitmap bm = new Bitmap(s.Width, s.Height);
            using (Graphics g = Graphics.FromImage(bm))
            {
                g.SmoothingMode = SmoothingMode.HighQuality;

                ampel1.PaintInto(g, new Rectangle(1, 1, s.Width - 2, s.Height - 2));
            }
            return bm; 
        }

        /// <summary>
        /// Uses a temporary Ampel, sized to s and disposed afterwards, to render any value across
        /// the full bitmap with no margin.
        /// </summary>
        public static Image GetAmpelImage(AmpelValues av, Size s)
        {
            Bitmap bm = new Bitmap(s.Width, s.Height);
            using (var ampel1 = new Ampel())
            {
                ampel1.Size = s;
                ampel1.Wert = av;

                using (Graphics g = Graphics.FromImage(bm))
                {
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    ampel1.PaintInto(g, new Rectangle(0, 0, s.Width, s.Height));
                }
            }
            return bm; 
        }


        [DefaultValue(false)]
        public bool QuickTest
        {
            get { return m_bQuickTest; }
            set 
            { 
                // Turning it on lowers MaximumMillis to at most maxMillisQuickTest (5000 becomes
                // 500, while 200 stays 200); turning it off does not raise the limit again. It
                // also selects QuickMatchCalculation and changes how UpdateAmpel treats an
                // interrupted run.
                m_bQuickTest = value;
                if (value)
                {
                    MaximumMillis = Math.Min(MaximumMillis, maxMillisQuickTest);
                }
            }
        }

        public int MaximumMillis 
        { 
            get { return maxMillis; }
            set { maxMillis = value; }
        }

        /// <summary>
        /// ShouldSerialize/Reset pair for the designer: the value is persisted only when it differs
        /// from the registry default.
        /// </summary>
        bool ShouldSerializeMaximumMillis()
        { return MaximumMillis != maxMillisDef; }

        void ResetMaximumMillis()
        { MaximumMillis = maxMillisDef; }


        /// <summary>
        /// Hook passed as ForceNoMatchForTargetRow: returning true forces a target row to count as
        /// unmatched. It is used only by the default calculation, not by the quick one; the base
        /// version forces nothing.
        /// </summary>
        protected virtual bool OnFilterTargetRow(object targetRow)
        { return false; }

        /// <summary>
        /// Static, so it applies to all instances at once.
        /// </summary>
        public static bool AllowParallelCalculation { get; set; }

        /// <summary>
        /// Virtual so derived controls can add settings; the base version copies only the tables
        /// and their key column names.
        /// </summary>
        protected virtual MatchCalculationArgs CreateMatchCalculationArgs()
        {
            var mca = new MatchCalculationArgs();

            mca.SourceTable = m_SourceTable;
            mca.SourceKeyColumnName = m_SourceKeyColumnName;
            mca.TargetTable = m_TargetTable;
            mca.TargetKeyColumnName = m_TargetKeyColumnName;

            return mca;
        }

        /// <summary>
        /// A null or failed result zeroes all counts. Both percentages are then 0, so UpdateAmpel
        /// gives Error unless the run was interrupted outside QuickTest.
        /// </summary>
        private void ApplyMatchResult(MatchResult matchResult)
        {
            if (matchResult == null || matchResult.InError)
            {
                m_nUnmatchedRecords = 0;
                m_nUnmatchedMapElements = 0;
                m_nMatchedRecords = 0;
                m_nMatchedMapElements = 0;
            }
            else
            {
                m_nUnmatchedRecords = matchResult.UnmatchedSourceRecordCount;
                m_nMatchedRecords = matchResult.MatchedSourceRecordCount;
                m_nUnmatchedMapElements = matchResult.UnmatchedTargetRecordCount;
                m_nMatchedMapElements = matchResult.MatchedTargetRecordCount;
            }
           
        }

        /// <summary>
        /// The default calculation receives the time limit, the parallel flag, the row filter hook
        /// and, only in VisualMode, a progress callback; QuickTest hands off to
        /// CalcStatisticVarsQuick instead.
        /// </summary>
        protected void CalcStatisticVars()
        {
            if (QuickTest)
            {
                CalcStatisticVarsQuick();
                return;
            }

            var dmc = new DefaultMatchCalculation();

            dmc.MaximumMillis = MaximumMillis;
            dmc.AllowParallelCalculation = AllowParallelCalculation;

            dmc.ForceNoMatchForTargetRow = _obj => OnFilterTargetRow(_obj);

            if (VisualMode)
            {
                dmc.ProgressCallback = _prz => UpdateProgress(_prz);
            }

            var mca = CreateMatchCalculationArgs();

            MatchResult mr = InternalCalcMatchResult(mca, dmc.GetMatchResult);

            // wichtig:
            m_bInterrupted = dmc.Interrupted;

            // Must come after m_bInterrupted is set, since ShowStatistics and UpdateAmpel read
            // both together.
            ApplyMatchResult(mr);
        }

        protected void CalcStatisticVarsQuick()
        {
            // Unlike the default path, only the time limit is passed: no parallel flag, filter
            // hook or progress callback.
            var dmc = new QuickMatchCalculation();

            dmc.MaximumMillis = MaximumMillis;

            var mca = CreateMatchCalculationArgs();

            var mr = InternalCalcMatchResult(mca, dmc.GetMatchResult);

            // wichtig:
            m_bInterrupted = dmc.Interrupted;

            ApplyMatchResult(mr);
        }

        /// <summary>
        /// A MatchCalculator held in the MatchCalculator property receives the arguments and the
        /// calculation function and returns the result; otherwise the function is called directly.
        /// </summary>
        MatchResult InternalCalcMatchResult(MatchCalculationArgs e, MatchCalculationFunc matchCalcFunc)
        {
            var mc = MatchCalculator as BriveVik.Data.Common.Matching.MatchCalculator.MatchCalculator;
            if (mc == null)
            {
                return matchCalcFunc(e);
            }
            else
            {
                var mr = mc.GetMatchResult(e, matchCalcFunc);
                return mr;
            }
        }

        protected void UpdateAmpel()
        {
            // The checks run in order. An interrupted full run is Reset; otherwise, for example,
            // 60% targets with 96% records gives Control, 60% with 90% gives Warning, and 40%
            // records or 0% targets gives Error.
            if (Interrupted && !QuickTest)
            {
                ampel1.Wert = AmpelValues.Reset;
            }
            else if (MatchedMapElementsPercent > 50 && MatchedRecordsPercent > 95)
            {
                ampel1.Wert = AmpelValues.Control;
            }
            else if (MatchedMapElementsPercent == 0 || MatchedRecordsPercent < 50)
            {
                ampel1.Wert = AmpelValues.Error;
            }
            else
            {
                ampel1.Wert = AmpelValues.Warning;
            }
        }

        public Ampel GetAmpel()
        {
            return ampel1;
        }

        /// <summary>
        /// Virtual; in VisualMode it writes counts and row sums, or shows the localized timeout
        /// text in parentheses in all six cells when interrupted. The Ampel is updated in every
        /// case.
        /// </summary>
        protected virtual void ShowStatistics()
        {
            if (VisualMode)
            {
                if (!Interrupted)
                {
                    dataGridView1.Rows[0].Cells[1].Value = m_nMatchedRecords;
                    dataGridView1.Rows[0].Cells[2].Value = m_nUnmatchedRecords;
                    dataGridView1.Rows[0].Cells[3].Value = m_nMatchedRecords + m_nUnmatchedRecords;

                    dataGridView1.Rows[1].Cells[1].Value = m_nMatchedMapElements;
                    dataGridView1.Rows[1].Cells[2].Value = m_nUnmatchedMapElements;
                    dataGridView1.Rows[1].Cells[3].Value = m_nMatchedMapElements + m_nUnmatchedMapElements;
                }
                else
                {
                    string zeiteberschreitung = "(" + localizedTextZeitueberschreitung.Value + ")";
                    dataGridView1.Rows[0].Cells[1].Value = zeiteberschreitung;
                    dataGridView1.Rows[0].Cells[2].Value = zeiteberschreitung;
                    dataGridView1.Rows[0].Cells[3].Value = zeiteberschreitung;

                    dataGridView1.Rows[1].Cells[1].Value = zeiteberschreitung;
                    dataGridView1.Rows[1].Cells[2].Value = zeiteberschreitung;
                    dataGridView1.Rows[1].Cells[3].Value = zeiteberschreitung;
                }
            }

            UpdateAmpel();
        }


        protected void UpdateProgress(int nProzent)
        {
            if (!VisualMode)
                return;

            // ProgressBar throws if the value lies outside its Minimum to Maximum range, so
            // callbacks must stay within it.
            progressBar1.Value = nProzent;
        }

        /// <summary>
        /// Sets the counts to 0 rather than int.MaxValue and the Ampel to Reset. When
        /// ShowStatistics follows, as in InternalCalcMatch, the grid shows zeros and the Ampel
        /// moves on to Error, or to Reset if the last full run was interrupted.
        /// </summary>
        public void ClearStatistics()
        {
            if (VisualMode)
            {
                dataGridView1.Rows[0].Cells[1].Value = null;
                dataGridView1.Rows[0].Cells[2].Value = null;
                dataGridView1.Rows[0].Cells[3].Value = null;

                dataGridView1.Rows[1].Cells[1].Value = null;
                dataGridView1.Rows[1].Cells[2].Value = null;
                dataGridView1.Rows[1].Cells[3].Value = null;
            }

            m_nMatchedRecords = 0;
            m_nUnmatchedRecords = 0;
            m_nMatchedMapElements = 0;
            m_nUnmatchedMapElements = 0;

            ampel1.Wert = AmpelValues.Reset;
        }

        public event EventHandler MatchCalculated;

        /// <summary>
        /// When raised off the UI thread, re-enters itself through Invoke so handlers run on the
        /// control's thread.
        /// </summary>
        private void RaiseMatchCalculated()
        {
            if (MatchCalculated == null)
                return;

            if (InvokeRequired)
            {
                Invoke(new Action(RaiseMatchCalculated));
                return;
            }

            MatchCalculated(this, EventArgs.Empty);
        }

        protected bool InternalCalcMatch(bool throwExeption)
        {
            // Set first so that every early return also leaves the control marked finished.
            m_bIsCalculationFinished = true;

            // A missing table or key column on either side clears and redraws the display; the
            // later failures return false and leave the display as it is.
            if (m_TargetTable == null || string.IsNullOrEmpty(m_TargetKeyColumnName))
            {
                ClearStatistics();
                ShowStatistics();
                return false;
            }

            if (m_SourceTable == null || string.IsNullOrEmpty(this.SourceKeyColumnName))
            {
                ClearStatistics();
                ShowStatistics();
                return false;
            }

            IList sourceTL = m_SourceTable.GetTypedList() as IList;
            if (sourceTL == null || string.IsNullOrEmpty(m_SourceKeyColumnName))
                return false;

            // A key column the typed list lacks throws only when throwExeption is set, which is
            // the case for the direct CalcMatch path.
            PropertyDescriptor pdSource = sourceTL.GetListColumns()[m_SourceKeyColumnName];
            if (pdSource == null)
            {
                if (throwExeption)
                    throw new ArgumentException("769845927576");
                return false;
            }

            // The key property must be typed object or pass MatchType against IComparable;
            // otherwise no calculation runs.
            if (pdSource.PropertyType != typeof(object)
                && !pdSource.PropertyType.MatchType(typeof(IComparable)))
            {
                return false;
            }

            if (VisualMode)
            {
                progressBar1.Value = progressBar1.Minimum;
                progressBar1.Visible = true;
            }

            // The finally block hides the progress bar even if the calculation throws, in which
            // case the statistics are not shown and no event is raised.
            try
            {
                this.CalcStatisticVars();
            }
            finally
            {
                if (VisualMode)
                    progressBar1.Visible = false;
            }

            this.ShowStatistics();

            RaiseMatchCalculated();

            return true;
        }

        /// <summary>
        /// Lets callers of a threaded CalcMatch poll until the deferred run has started.
        /// </summary>
        public bool IsCalculationFinished { get { return m_bIsCalculationFinished; } }

        private void timerCalcMatch_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each start of the timer produce a single calculation.
            timerCalcMatch.Stop();
            // No caller is there to catch on the timer path, so a key column that the table
            // lacks is traced rather than thrown on the UI thread.
            try
            {
                InternalCalcMatch(false);
            }
            catch (ArgumentException ex)
            {
                BriveVik.Common.Logging.TraceHelper.TraceError(ex);
            }
        }

        /// <summary>
        /// In threaded mode, Stop then Start restarts the timer interval, so calls that come close
        /// together collapse into one calculation. True is returned at once, without the result, so
        /// callers should listen for MatchCalculated or poll IsCalculationFinished.
        /// </summary>
        public bool CalcMatch()
        {
            if (m_bThreadedCalculation)
            {
                m_bIsCalculationFinished = false;

                timerCalcMatch.Stop();
                timerCalcMatch.Start();
                return true;
            }

            return InternalCalcMatch(true);
        }

        private void MatchStatistik_Load(object sender, EventArgs e)
        {
            // Runs a first calculation as soon as the control loads; in threaded mode this only
            // starts the timer.
            CalcMatch();
        }

        public bool AutoSizeAmpel { get; set; }

        private void MatchStatistik_Resize(object sender, EventArgs e)
        {
            if (DesignMode)
                return;

            // Keeps the progress bar centred, since it is shown over the grid during calculation.
            progressBar1.Left = (this.Width - progressBar1.Width) / 2;
            progressBar1.Top = (this.Height - progressBar1.Height) / 2;
        }

        private void MatchStatistik_Paint(object sender, PaintEventArgs e)
        {
            // Only a disabled control, outside the designer, is painted over.
            if (this.Enabled)
                return;
            if (this.DesignMode)
                return;

            // Covers the control with SystemColors.Control at alpha 128 so that it looks washed
            // out.
            using (SolidBrush sb = new SolidBrush(Color.FromArgb(128, SystemColors.Control)))
                e.Graphics.FillRectangle(sb, new Rectangle(0, 0, this.Width, this.Height));
        }
        #endregion
    }
}
