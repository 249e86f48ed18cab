/*
 * Compares a source list with a target list by their key columns and shows the counts in a two-row
 * grid and a traffic-light control. CalcMatch either runs InternalCalcMatch at once or restarts a
 * timer whose Tick runs it later. InternalCalcMatch checks the tables and key columns, then runs
 * CalcStatisticVars, which may hand off to the sampled CalcStatisticVarsQuick. It then shows the
 * results with ShowStatistics and raises MatchCalculated. The four counter fields are shared by
 * the calculation, the percent properties, the grid and the light. Set the tables before the key
 * column names, because setting a table can overwrite its key column name.
 */
using AmpelValues = BriveVik.Data.Common.Matching.MatchCalculator.AmpelValues;
using System;
using System.Data;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Conversion;
using BriveVik.Common.List;
using BriveVik.Common.Comparison;
using BriveVik.Common.Threading;
using System.Threading;
using BriveVik.Data.List;

namespace BriveVik.Data.Matching {

	public partial class MatchStatistik : System.Windows.Forms.UserControl {

        protected bool m_bMatchesCalculated = false;

        private System.Drawing.Size m_ampel1OrgSize;

		protected string m_MatchFromTypeName;
		protected string m_MatchToTypeName;

        /// <summary>
        /// Gibt an, ob die Statistik-Werte jeweils visualisiert werden sollen
        /// </summary>
        private bool m_bVisualMode;
        /// <summary>
        /// Gibt an, ob der Vergleich in einem separaten Thread durchgeführt wird
        /// </summary>
        private bool m_bThreadedCalculation = false;

        protected object m_SourceTable;
        private string m_SourceKeyColumnName;

        protected object m_TargetTable;
        private string m_TargetKeyColumnName;

        private float m_fAmpel1OrgScale = 1.0f;

        /// <summary>
        /// All four counters read int.MaxValue until the first calculation; both calculation
        /// methods reset them to zero before counting.
        /// </summary>
        private int m_nUnmatchedRecords = int.MaxValue;
        private int m_nUnmatchedMapElements = int.MaxValue;
        private int m_nMatchedRecords = int.MaxValue;
        private int m_nMatchedMapElements = int.MaxValue;

        /// <summary>
        /// gibt an ob der Test eventuell unsauber aber schnell durchgeführt wird
        /// </summary>
        private bool m_bQuickTest = false;
        private Type m_typKeyCompare;

		/// <summary>
		/// Whether matches may be calculated on several threads; set from the global settings.
		/// </summary>
		public static bool AllowParallelCalculation { get; set; } = true;

		#region Konstruktor
		/// <summary>
		/// InitDataGrid is skipped in the designer, so the grid rows exist only at run time.
		/// </summary>
		public MatchStatistik() {
			InitializeComponent();
			// Writes the fields directly rather than through the setters, so the grid is built
			// once below rather than once per name; the localized text components are converted to
			// strings here.
			m_MatchFromTypeName = this.localizedTextDatensaetze;
			m_MatchToTypeName = this.localizedTextGebiete;

			m_ampel1OrgSize = ampel1.Size;
			// Ratio of light height to control height at construction time; Resize multiplies by
			// it so the light keeps this share of the control's height.
			m_fAmpel1OrgScale = (float)ampel1.Height / (float)Height;
            if (!DesignMode) {
                InitDataGrid();
            }
		}
		#endregion Konstruktor

        /// <summary>
        /// Row 0 holds the source records and row 1 the target map elements; ShowStatistics and
        /// ClearStatistics write cells 1 to 3 of these rows by index, so the order and count of
        /// rows must stay as they are.
        /// </summary>
        protected void InitDataGrid() {
            dataGridView1.Rows.Clear();
            dataGridView1.Rows.Add(MatchFromTypeName, "", "", "");
            dataGridView1.Rows.Add(MatchToTypeName, "", "", "");
        }

		#region Properties

		[Localizable(true)]
		public string MatchFromTypeName {
			get { return m_MatchFromTypeName; }
            set {
                if (m_MatchFromTypeName == value)
                    return;
                m_MatchFromTypeName = value;
                // Rebuilding the grid also erases any counts already shown until the next
                // ShowStatistics.
                InitDataGrid();
            }
		}

		[Localizable(true)]
		public string MatchToTypeName {
			get { return m_MatchToTypeName; }
            set {
                if (m_MatchToTypeName == value)
                    return;
                m_MatchToTypeName = value;
                InitDataGrid();
            }
		}

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        public bool VisualMode {
            get { return m_bVisualMode; }
            set { m_bVisualMode = value; }
        }

        public bool ThreadedCalculation {
            get { return m_bThreadedCalculation; }
            set { m_bThreadedCalculation = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SourceTable {
            get { return m_SourceTable; }
            set {
                if (m_SourceTable == value)
                    return;
                // Setting a table also derives its key column name, and through that setter the
                // compare type used by CalcStatisticVars.
                ListHelper.GetTypedList(value);
                m_SourceTable = value;
                SourceKeyColumnName = ListHelper.GetKeyColumnNameFromList(value);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SourceKeyColumnName {
            get { return m_SourceKeyColumnName; }
            set {
                m_SourceKeyColumnName = value;
                // The compare type is recomputed only while a table is set and the column exists
                // there; otherwise the previous compare type is kept.
                if (!string.IsNullOrEmpty(m_SourceKeyColumnName) && m_SourceTable != null) {
                    PropertyDescriptor pd = ListHelper.GetListColumns(m_SourceTable)[m_SourceKeyColumnName];
                    if (pd != null) {
                        m_typKeyCompare = MatchComparison.GetCompareType(pd.PropertyType);
                    }
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object TargetTable {
            get { return m_TargetTable; }
            set {
                if (m_TargetTable == value)
                    return;
                ITypedList typedList = null;
                if (value != null) {
                    typedList = ListHelper.GetTypedList(value);
                }
                m_TargetTable = value;

                // Only a list that implements IKeyInformation supplies its own key column name;
                // otherwise the previously set TargetKeyColumnName stays in effect.
                if (typedList is IKeyInformation) {
                    m_TargetKeyColumnName = ListHelper.GetKeyColumnNameFromList(value);
                }
            }
        }

        public string TargetKeyColumnName {
            get { return m_TargetKeyColumnName; }
            set {
                m_TargetKeyColumnName = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int UnmatchedRecords { get { return m_nUnmatchedRecords; } }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int UnmatchedMapElements { get { return m_nUnmatchedMapElements; } }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MatchedRecords { get { return m_nMatchedRecords; } }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int MatchedMapElements { get { return m_nMatchedMapElements; } }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float MatchedMapElementsPercent { get { return m_nMatchedMapElements * 100.0f / (m_nMatchedMapElements + m_nUnmatchedMapElements); } }

        /// <summary>
        /// Guards the empty case: with no records at all the result is 0. Example: 45 matched and 5
        /// unmatched give 45 * 100 / 50 = 90.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public float MatchedRecordsPercent { 
            get {
                int nRecords = m_nMatchedRecords + m_nUnmatchedRecords;

                if (nRecords == 0) {
                    return 0;
                }

                return m_nMatchedRecords * 100.0f / nRecords;
            }
        }

        /// <summary>
        /// The light is painted with a one-pixel margin on each side. The caller receives the new
        /// bitmap and must dispose it.
        /// </summary>
        public Image GetResultImage(Size s) {
            Bitmap bmp = new Bitmap(s.Width, s.Height);
            System.Drawing.Graphics gfx = Graphics.FromImage(bmp);
            gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            ampel1.PaintInto(gfx, new Rectangle(1, 1, s.Width - 2, s.Height - 2));
            gfx.Dispose();
            return bmp;
        }

        public bool QuickTest {
            get { return m_bQuickTest; }
            set { m_bQuickTest = value; }
        }
        #endregion Properties

        /// <summary>
        /// Gestattet das Filtern von TargetRows.
        /// </summary>
        /// <param name="targetRow"></param>
        /// <returns>True, das Element soll nicht verwendet werden.</returns>
        protected virtual bool OnFilterTargetRow(object targetRow) {
            // Returning true excludes a target row. The full calculation calls this for each
            // looked-up match and for each target row; the quick calculation never calls it.
            return false;
        }

        /// <summary>
        /// Grundlagenberechnung für alle Statistik Berechnungen
        /// </summary>
        protected void CalcStatisticVars() {
            m_nUnmatchedRecords = 0;
            m_nUnmatchedMapElements = 0;
            m_nMatchedRecords = 0;
            m_nMatchedMapElements = 0;

            // The quick path does its own setup and lookups and skips the sorted comparison below.
            if (QuickTest) {
                CalcStatisticVarsQuick();
                return;
            }
            var typedList = ListHelper.GetTypedList(m_SourceTable) as IList;
            if (typedList == null || string.IsNullOrEmpty(m_SourceKeyColumnName))
                return;
            PropertyDescriptor pdSourceKey = ListHelper.GetListColumns(typedList)[m_SourceKeyColumnName];
            if (pdSourceKey == null) {
                throw new ArgumentException();
            }
            ITypedList targetList = ListHelper.GetTypedList(m_TargetTable);
            if (targetList == null)
                return;
            IKeyList keyList = targetList as IKeyList;
            IBindingList bindingList = targetList as IBindingList;
            IList tempTargetList = targetList as IList;
            // Without an IKeyList or an IBindingList target there is no way to look up source
            // keys, so all counts stay zero.
            if (keyList == null && bindingList == null)
                return;

            if (TargetKeyColumnName == null)
                return;
            PropertyDescriptor pdTargetKey = ListHelper.GetListColumns(targetList)[m_TargetKeyColumnName];
            if (pdTargetKey == null) {
                throw new ArgumentException();
            }

            // A source key type that is not IConvertible, not object and differs from the target
            // key type ends the calculation with zero counts; so does an enum key type below.
            if (!pdSourceKey.PropertyType.MatchType(typeof(IConvertible))
                && pdSourceKey.PropertyType != typeof(object) && pdSourceKey.PropertyType != pdTargetKey.PropertyType) {
                return;
            }

            if (pdSourceKey.PropertyType.IsEnum) {
                return;
            }

            // First pass: each source row is counted as matched if its key finds a target row, and
            // its key, converted to the compare type, is kept for the second pass.
            try {
                ArrayList sourceList = new ArrayList();
                sourceList.Capacity = typedList.Count;

                for (int i = 0; i < typedList.Count; i++) {
                    object val = pdSourceKey.GetValue(typedList[i]);

                    // A null or non-comparable key counts as unmatched and is not added to the
                    // sorted key list.
                    if (val == null || !(val is IComparable)) {
                        m_nUnmatchedRecords++;
                        continue;
                    }

                    object o = null;
                    if (keyList != null) {
                        // The IKeyList target is cast to IKeyInformation for the lookup; a list
                        // lacking it would throw and end up in the outer catch with the counts
                        // reached so far.
                        o = ((IKeyInformation)keyList).GetValue(val);
                    } else if (bindingList != null) {
                        bool bConverted;
                        // The source key is converted to the target key type first; a failed
                        // conversion is treated as no match instead of searching with a wrong
                        // type.
                        object valTarget = LTConvert.TryChangeType(val, pdTargetKey.PropertyType, out bConverted);
                        int nIndex = bConverted ? bindingList.Find(pdTargetKey, valTarget) : -1;
                        o = nIndex >= 0 ? bindingList[nIndex] : null;
                    }
                    // A match the filter rejects counts the source record as unmatched.
                    if (OnFilterTargetRow(o)) {
                        o = null;
                    }
                    if (o != null) {
                        m_nMatchedRecords++;
                    } else {
                        m_nUnmatchedRecords++;
                    }

                    // Relies on the compare type set by the SourceKeyColumnName setter; each
                    // source key is converted to it so that source and target keys compare alike.
                    object oo = Convert.ChangeType(val, m_typKeyCompare);
                    if (oo != null)
                        sourceList.Add(oo);
                }

                // The list ends up in LTGeneralKeyComparer order, which the BinarySearch below
                // needs because it uses the same comparer. If sorting throws, the record counts
                // stay set while the map element counts remain zero.
                try {
                    sourceList.Sort(WirbelComparer.Instance);
                    sourceList.Sort(LTGeneralKeyComparer.Instance);
                } catch (Exception ex) {
                    TraceHelper.TraceError(ex);
                    return;
                }

                // Progress is reported about every 5 percent. Example: 1000 target rows give a
                // step of 50, reporting 0, 5, 10 and so on up to 95.
                int nResolution = Math.Max(1, tempTargetList.Count / 20);
                for (int i = 0; i < tempTargetList.Count; i++) {
                    if (VisualMode) {
                        if (i % nResolution == 0) {
                            int p = i * 100 / tempTargetList.Count;
                            UpdateProgress(p);
                        }
                    }

                    object targetRow = tempTargetList[i];
                    // Filtered target rows are skipped entirely and counted neither as matched nor
                    // as unmatched.
                    if (OnFilterTargetRow(targetRow)) {
                        continue;
                    }

                    // Second pass: each target key is searched among the sorted source keys. A
                    // DBNull key, or a row whose key cannot be read, keeps a null key and counts
                    // as unmatched.
                    object targetKeyVal = null;
                    try {
                        targetKeyVal = pdTargetKey.GetValue(targetRow);
                        if (targetKeyVal == DBNull.Value)
                            targetKeyVal = null;
                        else
                            targetKeyVal = Convert.ChangeType(targetKeyVal, m_typKeyCompare);
                    } catch { }

                    int index = -1;
                    if (targetKeyVal != null) {
                        try {
                            index = sourceList.BinarySearch(targetKeyVal, LTGeneralKeyComparer.Instance);
                        } catch (Exception ex) {
                            TraceHelper.TraceError(ex);
                            index = -1;
                        }
                    }
                    if (index < 0) {
                        m_nUnmatchedMapElements++;
                    } else {
                        m_nMatchedMapElements++;
                    }
                }
            } catch (Exception ex) {
                TraceHelper.TraceError(ex);
            }
        }

        private static bool TestNonEmpty(object o) {
            return (o != null && !(o is DBNull));
        }

        /// <summary>
        /// schnell aber unsaubere Berechnung
        /// </summary>
        protected void CalcStatisticVarsQuick() {
            m_nUnmatchedRecords = 0;
            m_nUnmatchedMapElements = 0;
            m_nMatchedRecords = 0;
            m_nMatchedMapElements = 0;

            var typedList = ListHelper.GetTypedList(m_SourceTable) as IList;
            if (typedList == null || string.IsNullOrEmpty(m_SourceKeyColumnName))
                return;
            PropertyDescriptor pdSourceKey = ListHelper.GetListColumns(typedList)[m_SourceKeyColumnName];
            if (pdSourceKey == null) {
                throw new ArgumentException();
            }
            ITypedList targetList = ListHelper.GetTypedList(m_TargetTable);
            if (targetList == null)
                return;
            IKeyList keyList = targetList as IKeyList;
            IBindingList bindingList = targetList as IBindingList;
            IList tempTargetList = targetList as IList;
            if (keyList == null && bindingList == null)
                return;

            if (TargetKeyColumnName == null)
                return;
            PropertyDescriptor pdTargetKey = ListHelper.GetListColumns(targetList)[TargetKeyColumnName];
            if (pdTargetKey == null) {
                throw new ArgumentException();
            }

            // Samples about 200 source rows. Example: 10000 rows give a step of 50 and 200
            // iterations; fewer than 400 rows give a step of 1, so every row is read.
            int nResolution = Math.Max(1, typedList.Count / 200);
            int nIterations = 0;

            Hashtable targetHash = new Hashtable();

            for (int i = 0; i < typedList.Count; ) {
                nIterations++;
                object val = pdSourceKey.GetValue(typedList[i]);

                // Unlike the full pass, DBNull is also rejected here as a key.
                if (val == null || val == DBNull.Value || !(val is IComparable)) {
                    m_nUnmatchedRecords++;
                } else {
                    object o = null;
                    if (keyList != null) {
                        o = ((IKeyInformation)keyList).GetValue(val);
                    } else if (bindingList != null) {
                        bool b;
                        object ooo = LTConvert.TryChangeType(val, pdTargetKey.PropertyType, out b);
                        if (b) {
                            int nIndex = bindingList.Find(pdTargetKey, ooo);
                            o = nIndex >= 0 ? bindingList[nIndex] : null;
                        } else {
                            o = null;
                        }
                    }
                    // Each matched target is recorded in the hash under its key value, or under
                    // the row itself if the key cannot be read, so several source rows hitting one
                    // target count once.
                    if (o != null && o != DBNull.Value) {
                        m_nMatchedRecords++;
                        try {
                            object oo2 = pdTargetKey.GetValue(o);
                            targetHash[oo2] = true;
                        } catch (Exception) {
                            targetHash[o] = true;
                        }
                    } else {
                        m_nUnmatchedRecords++;
                    }
                }

                i = i + nResolution;
            }

            IList isNotGenericParent = (IList)tempTargetList;
            if (isNotGenericParent != null) {
                // Caps the sample count at the target row count, so a small target list is not
                // measured against more samples than it has rows.
                nIterations = Math.Min(nIterations, isNotGenericParent.Count);
            }
            // Share of distinct targets hit per sample. Example: 150 distinct keys from 200
            // samples give 0.75; with 1000 target rows that is 750 matched and 250 unmatched map
            // elements.
            float fRelationMtchSrc = m_nMatchedRecords == 0 ? 0.0f : (float)targetHash.Count / (float)nIterations;

            m_nMatchedMapElements = (int)Math.Round(tempTargetList.Count * fRelationMtchSrc);
            m_nUnmatchedMapElements = (int)Math.Round(tempTargetList.Count * (1.0f - fRelationMtchSrc));
        }

        /// <summary>
        /// primär für internen Gebrauch
        /// </summary>
        protected void UpdateAmpel() {
            // Green needs more than 50 percent of map elements and more than 95 percent of records
            // matched. Red applies when no map element matches or fewer than 50 percent of records
            // do. Example: 60 and 90 percent give yellow.
            if (MatchedMapElementsPercent > 50.0 && MatchedRecordsPercent > 95.0f) {
                ampel1.Wert = AmpelValues.Green;
            } else if (MatchedMapElementsPercent == 0.0 || MatchedRecordsPercent < 50f) {
                ampel1.Wert = AmpelValues.Red;
            } else {
                ampel1.Wert = AmpelValues.Yellow;
            }
        }

        /// <summary>
        /// The grid is filled only in VisualMode, but the light is updated in every case.
        /// </summary>
        protected virtual void ShowStatistics() {
            if (VisualMode) {
                dataGridView1.Rows[0].Cells[1].Value = m_nMatchedRecords;
                dataGridView1.Rows[0].Cells[2].Value = m_nUnmatchedRecords;
                dataGridView1.Rows[0].Cells[3].Value = m_nMatchedRecords + m_nUnmatchedRecords;

                dataGridView1.Rows[1].Cells[1].Value = m_nMatchedMapElements;
                dataGridView1.Rows[1].Cells[2].Value = m_nUnmatchedMapElements;
                dataGridView1.Rows[1].Cells[3].Value = m_nMatchedMapElements + m_nUnmatchedMapElements;
            }

            UpdateAmpel();
        }

        /// <summary>
        /// Outside VisualMode progress reports are ignored, so the calculation may call this
        /// unconditionally.
        /// </summary>
        protected void UpdateProgress(int nProzent) {
            if (!VisualMode) return;
            progressBar1.Value = nProzent;
        }

        /// <summary>
        /// Löscht visuell die Statistik-Informationen
        /// </summary>
        public void ClearStatistics() {
            if (VisualMode) {
                dataGridView1.Rows[0].Cells[1].Value = null;
                dataGridView1.Rows[0].Cells[2].Value = null;
                dataGridView1.Rows[0].Cells[3].Value = null;

                dataGridView1.Rows[1].Cells[1].Value = null;
                dataGridView1.Rows[1].Cells[2].Value = null;
                dataGridView1.Rows[1].Cells[3].Value = null;
            }

            // The light is reset even when VisualMode is off, in the same way that ShowStatistics
            // always updates it.
            ampel1.Wert = (AmpelValues)255;
        }

        #region Ereignisse
        public event EventHandler MatchCalculated;

        /// <summary>
        /// When called off the UI thread, the method re-invokes itself on the control's thread so
        /// that handlers always run there.
        /// </summary>
        private void RaiseMatchCalculated() {
            if (MatchCalculated == null) {
                return;
            }
            if (InvokeRequired) {
                Invoke(new Action(RaiseMatchCalculated));
                return;
            }
            MatchCalculated(this, EventArgs.Empty);
        }
        #endregion Ereignisse

        protected bool InternalCalcMatch(bool throwExeption) {
            // A missing table or key column name clears the display and reports false without
            // calculating.
            if (m_TargetTable == null || string.IsNullOrEmpty(m_TargetKeyColumnName)) {
                ClearStatistics();
                return false;
            }
            if (m_SourceTable == null || string.IsNullOrEmpty(m_SourceKeyColumnName)) {
                ClearStatistics();
                return false;
            }
            IList typedList = ListHelper.GetTypedList(m_SourceTable) as IList;
            if (typedList == null || string.IsNullOrEmpty(m_SourceKeyColumnName))
                return false;
            PropertyDescriptor pdSourceKey = ListHelper.GetListColumns(typedList)[m_SourceKeyColumnName];
            if (pdSourceKey == null) {
                // Only a missing source key column can throw here, and only when throwExeption is
                // set; the timer path passes false.
                if (throwExeption) {
                    throw new ArgumentException("769845927576");
                }
                return false;
            }

            // The source key must be comparable, or declared as object, before any counting
            // starts.
            if (!pdSourceKey.PropertyType.MatchType(typeof(IComparable))
                && pdSourceKey.PropertyType != typeof(object)) {
                return false;
            }

            if (VisualMode) {
                progressBar1.Value = progressBar1.Minimum;
                progressBar1.Visible = true;
            }

            // The finally hides the progress bar even if the calculation throws, but then
            // ShowStatistics and the event are not reached.
            try {
                CalcStatisticVars();
            } finally {
                if (VisualMode)
                    progressBar1.Visible = false;
            }

            ShowStatistics();

            RaiseMatchCalculated();

            return true;
        }

        /// <summary>
        /// The timer is stopped first so that one start yields one calculation. ArgumentExceptions
        /// from the calculation are traced instead of being thrown out of the event.
        /// </summary>
        private void timerCalcMatch_Tick(object sender, EventArgs e) {
            timerCalcMatch.Stop();
            try {
                InternalCalcMatch(false);
            } catch (ArgumentException ex) {
                TraceHelper.TraceError(ex);
            }
        }

        public bool CalcMatch() {
            // Restarting the Forms timer folds several calls made before it fires into one
            // calculation on its Tick, which runs on the UI thread. The method returns true at
            // once without knowing whether that calculation will succeed.
            if (ThreadedCalculation) {
                timerCalcMatch.Stop();
                timerCalcMatch.Start();
                return true;
            }
            return InternalCalcMatch(true);
        }

        /// <summary>
        /// Runs the first calculation when the control loads, after the hosting form has had the
        /// chance to set tables and names.
        /// </summary>
        private void MatchStatistik_Load(object sender, EventArgs e) {
            CalcMatch();
        }

        private bool m_bAutoSizeAmpel = false;
        [Localizable(false)]
        public bool AutoSizeAmpel {
            get { return m_bAutoSizeAmpel; }
            set {
                // Once it is on, switching AutoSizeAmpel off throws NotImplementedException;
                // switching it on applies the size immediately through the resize handler.
                if (AutoSizeAmpel && !value)
                    throw new NotImplementedException("Das erneute Setzen auf 'true' ist noch nicht implementiert.");
                if (value == AutoSizeAmpel)
                    return;
                m_bAutoSizeAmpel = value;
                MatchStatistik_Resize(this, EventArgs.Empty);
            }
        }

        private void MatchStatistik_Resize(object sender, EventArgs e) {
            if (DesignMode)
                return;

            // Keeps the progress bar centered in the control.
            progressBar1.Left = (Width - progressBar1.Width) / 2;
            progressBar1.Top = (Height - progressBar1.Height) / 2;

            if (AutoSizeAmpel) {
                // Example: a light originally 40 high in a 100-high control has a stored ratio of
                // 0.4. A display height of 200 gives 200 / 40 * 0.4 = 2, so the light is drawn at
                // twice its original width and height.
                float fAktScale = (float)DisplayRectangle.Height / (float)m_ampel1OrgSize.Height;
                fAktScale *= m_fAmpel1OrgScale;
                ampel1.Size = Size.Ceiling(new SizeF(m_ampel1OrgSize.Width * fAktScale, m_ampel1OrgSize.Height * fAktScale));
            }
        }

        private void MatchStatistik_Paint(object sender, PaintEventArgs e) {
            // When the control is disabled at run time, a half-transparent layer in the control
            // color is painted over it to make it look greyed out.
            if (Enabled || DesignMode)
                return;

            using (SolidBrush br = new SolidBrush(Color.FromArgb(128, SystemColors.Control))) {
                e.Graphics.FillRectangle(br, new Rectangle(0, 0, Width, Height));
            }
        }
    }
}
