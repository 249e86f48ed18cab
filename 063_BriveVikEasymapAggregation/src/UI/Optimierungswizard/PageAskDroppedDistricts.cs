/*
 * Shows the districts of one aggregation layer as rows with checkboxes and lets the user keep
 * exactly as many as the wizard options ask for, then stores that choice back into the options.
 * Setting Struktur fills the grid and greys out, with a reason tooltip, every district that
 * CanDropAggregate says cannot be dropped. OnEnterPage restores the last stored selection, or
 * checks every row on first use. OnCheckCanExitPage rejects a choice that would leave a
 * border-protected area in a dependent layer with no districts. OnExitPage fills in a valid choice
 * automatically when the count is off. Bulk checkbox changes run under m_nIgnoreCellValueChanged
 * so the counts and Next/Finish state are recomputed once afterwards instead of per cell.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Comparison;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.References;
using BriveVik.Maps.Providers;
using BriveVik.Easymap.Aggregation.Sperrung;
using BriveVik.Common.Controls.Localization;
using BriveVik.Easymap.Aggregation.UI.TypeEditors;
using BriveVik.Drawing.Design;

namespace BriveVik.Easymap.Aggregation.UI.Optimierungswizard
{
    public partial class PageAskDroppedDistricts : BasicPage
    {
        /// <summary>
        /// Backing field of Struktur; the grid rows are built from it and all option lookups use it
        /// as the key into EbenenOptionen.
        /// </summary>
        private AggregationStructure m_astDistrikte;
        /// <summary>
        /// Display text of the first protected area found without remaining districts; written by
        /// CheckFlaechenschutzKonsistenz and read only by OnCheckCanExitPage for its message.
        /// </summary>
        string m_lastFlechenschutzErrorGebiet;
        /// <summary>
        /// A counter rather than a flag, so cell-value events stay ignored until every bulk update
        /// that raised it has lowered it again.
        /// </summary>
        private int m_nIgnoreCellValueChanged;
        /// <summary>
        /// Cleared after the first OnEnterPage, so only that first visit ignores any selection
        /// already stored in the options.
        /// </summary>
        bool m_bFirstActivation = true;

        public PageAskDroppedDistricts()
        {
            InitializeComponent();
            // The lock column gets an enum value type and a type editor, so each row's lock state
            // is shown and edited through that editor.
            dgvSelektierteDistrikte.DefaultDataError();

            Sperrung.ValueType = typeof(DistrictLockStates);
            Sperrung.EditorAttribute = new System.ComponentModel.EditorAttribute(typeof(EMDistrictLockStatesEditor), typeof(LTTypeEditor));
        }

        public BriveVik.Maps.Aggregation.Physical.AggregationStructure Struktur
        {
            get
            {
                return m_astDistrikte;
            }
            set
            {
                m_astDistrikte = value;

                // Rebuilding starts from an empty grid; assigning null leaves it empty.
                dgvSelektierteDistrikte.Rows.Clear();
                if (m_astDistrikte != null)
                {
                    foreach (ILayerElement ile in m_astDistrikte.Elements)
                    {
                        // Elements with a DBNull key get no row, and neither do elements without
                        // district data.
                        if (ile.Key is DBNull)
                            continue;

						IDistrictData dd = m_astDistrikte.DistrictPropertyStore.GetDistrictData(ile.Key);
                        if (dd != null)
                        {
							// The checkbox starts unchecked; OnEnterPage decides the real initial
							// state each time the page is shown.
							int nIndex = dgvSelektierteDistrikte.Rows.Add(false, dd.Fill, ile.Key.ToString(), dd.LockState, dd.Name);
							// The raw key, not its string form, is kept in Tag; later lookups and
							// the stored selection compare against this object.
							dgvSelektierteDistrikte.Rows[nIndex].Tag = ile.Key;

							string reason;
							if (!CanDropAggregate(m_astDistrikte, ile.Key, out reason))
							{
								// A read-only row is skipped by SetCheckForAll, Unselect and the
								// automatic selection, so it stays as OnEnterPage left it.
								dgvSelektierteDistrikte.Rows[nIndex].ReadOnly = true;

								foreach (DataGridViewCell c in dgvSelektierteDistrikte.Rows[nIndex].Cells)
								{
									c.Style.BackColor = SystemColors.Control;
								}
								dgvSelektierteDistrikte.Rows[nIndex].Cells[0].ToolTipText = reason;
							}
						}
                    }
                }
            }
        }

        uint AnzahlDistrikteVorher
        {
            get
            {
                if (Struktur == null)
                    return 0;
                // Counts the keys in the district property store and subtracts one, returning 0
                // when no layer is set.
                return (uint)(Struktur.DistrictPropertyStore.StoredKeys.Cast<object>().Count() - 1);
            }
        }
        uint AnzahlDistrikteNachher
        {
            get
            {
                if (Optimierungswizard == null)
                    return 0;
                // The target number of districts configured for this layer in the wizard options.
                return Optimierungswizard.Optionen.EbenenOptionen[Struktur].AnzahlGebiete;
            }
        }
        uint AnzahlDistrikteAktuell
        {
            get
            {
                uint dwZaehler = 0;
                for (int i = 0; i < dgvSelektierteDistrikte.Rows.Count; i++)
                {
                    DataGridViewCheckBoxCell chk = dgvSelektierteDistrikte.Rows[i].Cells[0] as DataGridViewCheckBoxCell;
                    // Assumes every checkbox holds a bool, which holds because rows are added with
                    // false and later set only to true or false.
                    if ((bool)chk.Value)
                        ++dwZaehler;
                }

                return dwZaehler;
            }
        }

        public bool CanSkip
        {
            get
            {
                // True when the target is at least the current count, so no district has to be
                // dropped.
                return (AnzahlDistrikteNachher >= AnzahlDistrikteVorher);
            }
        }

        protected override void OnEnterPage()
        {
            base.OnEnterPage();
            // Suppress per-cell recalculation while all checkboxes are rewritten below.
            ++m_nIgnoreCellValueChanged;

            // Hiding the grid avoids repainting it for every single checkbox change.
            dgvSelektierteDistrikte.Visible = false;
            for (int i = 0; i < dgvSelektierteDistrikte.Rows.Count; i++)
            {
                DataGridViewCheckBoxCell chk = dgvSelektierteDistrikte.Rows[i].Cells[0] as DataGridViewCheckBoxCell;
                // Clear every row first, read-only ones included, so only the branch below decides
                // which rows end up checked.
                chk.Value = false;
            }

            // A null VerwendeteDistrikte is how OnExitPage records that all districts were kept,
            // so it is treated like the first visit.
            if (m_bFirstActivation || Optimierungswizard.Optionen.EbenenOptionen[Struktur].VerwendeteDistrikte == null)
            {
                for (int i = 0; i < dgvSelektierteDistrikte.Rows.Count; i++)
                {
                    DataGridViewCheckBoxCell chk = dgvSelektierteDistrikte.Rows[i].Cells[0] as DataGridViewCheckBoxCell;
                    chk.Value = true;
                }
                m_bFirstActivation = false;
            }
            else
            {
                foreach (object key in Optimierungswizard.Optionen.EbenenOptionen[Struktur].VerwendeteDistrikte)
                {
                    for (int i = 0; i < dgvSelektierteDistrikte.Rows.Count; i++)
                    {
                        object key2 = dgvSelektierteDistrikte.Rows[i].Tag;
                        // Matching uses object.Equals on the stored key and the row's Tag; a
                        // stored key that matches no row is ignored.
                        if (object.Equals(key, key2))
                        {
                            DataGridViewCheckBoxCell chk = dgvSelektierteDistrikte.Rows[i].Cells[0] as DataGridViewCheckBoxCell;
                            chk.Value = true;
                        }
                    }
                }
            }
            dgvSelektierteDistrikte.Visible = true;

            --m_nIgnoreCellValueChanged;
            // One recalculation after the batch updates Next/Finish and the statistics label.
            OnAfterCellValueChanged();
            labelUeberschrift.SetParameters(Optimierungswizard.Optionen.EbenenOptionen[Struktur].AnzahlGebiete,
                Struktur.GetEntityName(EntityNameArgs.BothPlural));
        }

        protected override bool OnCheckCanExitPage(bool allowUI)
        {
            if (!base.OnCheckCanExitPage(allowUI))
                return false;

            // Runs after the base check passes; on failure the page stays even when allowUI is
            // false, only the message box is skipped.
            if (!CheckFlaechenschutzKonsistenz())
            {
                if (allowUI)
                {
                    string message = string.Format(locTextErrFlaechenschutzproblem.Value,
                        m_lastFlechenschutzErrorGebiet);
                    MessageBox.Show(message);
                }
                return false;
            }
            return true;
        }

        protected override void OnExitPage()
        {
            base.OnExitPage();
            // When the checked count differs from the target, the automatic selection replaces the
            // user's choice before it is stored.
            if (!CalcAllowNext())
                AutomatischAuswaehlen();

            List<object> distrikte = new List<object>();
            bool bAllSelected = true;

            for (int i = 0; i < dgvSelektierteDistrikte.Rows.Count; i++)
            {
                DataGridViewCheckBoxCell chk = dgvSelektierteDistrikte.Rows[i].Cells[0] as DataGridViewCheckBoxCell;
                if ((bool)chk.Value)
                {
                    distrikte.Add(dgvSelektierteDistrikte.Rows[i].Tag);
                }
                else
                {
                    bAllSelected = false;
                }
            }
            // Storing null when nothing is unchecked lets OnEnterPage check all rows again on the
            // next visit.
            Optimierungswizard.Optionen.EbenenOptionen[Struktur].VerwendeteDistrikte = bAllSelected ? null : distrikte;
        }

        private bool CalcAllowNext()
        {
            // Exact equality: both too many and too few checked districts block Next and Finish.
            return AnzahlDistrikteAktuell == AnzahlDistrikteNachher;
        }

        /// <summary>
        /// Yields the keys of districts in Struktur that make up the area key of layer ast, walking
        /// down base layers until it reaches Struktur. For a layer C built on B built on Struktur,
        /// each base key of key in B is expanded again into its keys in Struktur. A null ast, for
        /// example a base layer that is no AggregationStructure, yields nothing.
        /// </summary>
        IEnumerable<object> GetAreaKeysIn(AggregationStructure ast, object key)
        {
            if (ast != null)
            {
                if (ast.BaseLayer == Struktur)
                {
                    var nexts = BriveVik.Maps.Aggregation.Physical.AggregationStructure
                        .GetBaseAreaKeysIn(ast, key, AggregationStructure.CheckAreaInFlags.CheckDual | AggregationStructure.CheckAreaInFlags.CheckPrimary);
                    foreach (var next in nexts)
                        yield return next;
                }
                else
                {
                    var nexts = BriveVik.Maps.Aggregation.Physical.AggregationStructure
                        .GetBaseAreaKeysIn(ast, key, AggregationStructure.CheckAreaInFlags.CheckDual | AggregationStructure.CheckAreaInFlags.CheckPrimary);
                    foreach (var next in nexts)
                    {
                        foreach (var n2 in GetAreaKeysIn(ast.BaseLayer as AggregationStructure, next))
                        {
                            yield return n2;
                        }
                    }
                }
            }
        }

        private bool CheckFlaechenschutzKonsistenz()
        {
            // Collects the keys of unchecked rows, compared with the general key comparer rather
            // than by reference.
            HashSet<object> areasToRemove = new HashSet<object>(LTGeneralKeyComparer.Instance);
            for (int i = 0; i < dgvSelektierteDistrikte.Rows.Count; i++)
            {
                DataGridViewCheckBoxCell chk = dgvSelektierteDistrikte.Rows[i].Cells[0] as DataGridViewCheckBoxCell;
                if ((bool)chk.Value == false)
                {
                    areasToRemove.Add(dgvSelektierteDistrikte.Rows[i].Tag);
                }
            }

            // Every layer that depends on Struktur, directly or through other layers, is checked.
            IEnumerable<AggregationStructure> astIter =
                BriveVik.Maps.Aggregation.Physical.StructuralTree.GetDependentLayersRecursive(Struktur,
                Optimierungswizard.Document.AggregationStructureManager.Strukturen);
            foreach (AggregationStructure ast in astIter)
            {
                foreach (AggregationStructureElement el in ast.Elements)
                {
                    EMDistrictLockStates sperre = el.PropSperrung.ToEMLockStates();
                    // Only areas whose lock prevents border changes must keep at least one of
                    // their districts.
                    if (sperre.EMPreventBorderChange)
                    {
                        int nAreas = 0;
                        foreach (object key in GetAreaKeysIn(ast, el.Key))
                        {
                            if (!areasToRemove.Contains(key))
                                ++nAreas;
                        }
                        // Also true for a protected area that contains no districts of Struktur at
                        // all; only the first failing area is recorded.
                        if (nAreas == 0)
                        {
                            m_lastFlechenschutzErrorGebiet = el.ToString();
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        void OnAfterCellValueChanged()
        {
            // Next and Finish are always enabled together from the same exact-count rule.
            CanNext = CalcAllowNext();
            CanFinish = CanNext;

            labelStatistikDerAuswahl.SetParameters(AnzahlDistrikteVorher, AnzahlDistrikteNachher, AnzahlDistrikteAktuell);
        }

        private void dgvSelektierteStandorte_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Changes made inside a batch are ignored here; the batch recalculates once when it
            // ends.
            if (m_nIgnoreCellValueChanged > 0)
                return;
            OnAfterCellValueChanged();
        }

        void SetCheckForAll(bool b)
        {
            ++m_nIgnoreCellValueChanged;
            for (int i = 0; i < dgvSelektierteDistrikte.Rows.Count; i++)
            {
                // Rows that cannot be dropped keep their current state, so Mark None leaves them
                // checked.
                if (dgvSelektierteDistrikte.Rows[i].ReadOnly)
                    continue;
                DataGridViewCheckBoxCell chk = dgvSelektierteDistrikte.Rows[i].Cells[0] as DataGridViewCheckBoxCell;
                chk.Value = b;
            }
            --m_nIgnoreCellValueChanged;
            OnAfterCellValueChanged();
        }

        private void btnMarkAll_Click(object sender, EventArgs e)
        {
            SetCheckForAll(true);
        }

        private void btnMarkNone_Click(object sender, EventArgs e)
        {
            SetCheckForAll(false);
        }

		private void dgvSelektierteDistrikte_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			// Committing at once makes a checkbox click raise CellValueChanged immediately instead
			// of only when the cell loses focus.
			dgvSelektierteDistrikte.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

        /// <summary>
        /// Same checks as the overload below, with the reason discarded.
        /// </summary>
        private bool CanDropAggregate(AggregationStructure ast, object key)
        {
            string reason;
            return CanDropAggregate(ast, key, out reason);
        }

		/// <summary>
		/// Runs the checks in a fixed order and stops at the first failure, giving its localized
		/// reason: no district data, deletion lock, shrink lock, a reference that cannot be
		/// modified, then a locked assignment of any contained segment. The localized prefix with a
		/// colon is passed as the first format argument of each reason except the no-data case.
		/// </summary>
		private bool CanDropAggregate(AggregationStructure ast, object key, out string reason)
		{
            reason = string.Empty;
			IDistrictData districtData = ast.DistrictPropertyStore.GetDistrictData(key);

            string strKannManNichtAbwaehlen = locTextKannManNichtAbwaehlen.Value + ":";
			if (districtData == null)
            {
                reason = locTextErrKeineDatenAbrufbar.Value;
                return false;
            }
			if (districtData.LockState.PreventDelete)
            {
                reason = string.Format(locTextErrHatBestandsschutz.Value,
                    strKannManNichtAbwaehlen, ast.GetEntityName(EntityNameArgs.SingularWithArticle));
                return false;
            }
			if (districtData.LockState.PreventShrinking)
            {
                reason = string.Format(locTextErrHatBestandsschutz.Value,
                    strKannManNichtAbwaehlen, ast.GetEntityName(EntityNameArgs.SingularWithArticle));
                return false;
            }
			IWritableReference wrf = ast.Reference as IWritableReference;
			if (wrf == null || !wrf.CanModifyReference)
			{
                reason = string.Format(locTextErrZuordnungNichtAenderbar.Value,
                    strKannManNichtAbwaehlen,
                    ast.BaseLayer.GetEntityName(EntityNameArgs.PluralWithArticle),
                    ast.GetEntityName(EntityNameArgs.PluralWithArticle));
                return false;
			}
            // Each segment assigned to this district through the dual reference is checked for its
            // own lock on the pair of segment and district.
            foreach (var obj in ast.DualReference.ContainedSegments(key))
            {
                if (wrf.GetSpecificReferenceLock(obj, key).Locked)
                {
                    reason = string.Format(locTextErrEsGibtEineGesperrteZuordnung.Value,
                        strKannManNichtAbwaehlen,
                        ast.GetEntityName(EntityNameArgs.SingularWithArticle),
                        obj, key);
                    return false;
                }
            }

            return true;
		}

        /// <summary>
        /// Returns true only when the row was editable and checked, so callers count only real
        /// changes.
        /// </summary>
        bool Unselect(int n)
        {
            if (dgvSelektierteDistrikte.Rows[n].ReadOnly)
                return false;
            DataGridViewCheckBoxCell chk = dgvSelektierteDistrikte.Rows[n].Cells[0] as DataGridViewCheckBoxCell;
            bool isChecked = (bool)chk.Value;
            if (!isChecked)
                return false;
            chk.Value = false;
            return true;
        }

        static int CompareLists(LinkedList<int> l1, LinkedList<int> l2)
        {
            // Negating the comparison sorts the lists by descending size.
            return -l1.Count.CompareTo(l2.Count);
        }

        private void buttonAutomatisch_Click(object sender, EventArgs e)
        {
            AutomatischAuswaehlen();
        }

        void AutomatischAuswaehlen()
        {
            // Start from all editable rows checked and then clear exactly nToUnselect of them.
            SetCheckForAll(true);
            ++m_nIgnoreCellValueChanged;
            try
            {
                AggregationStructure ast = null;
                // Uses the last selected structure built directly on Struktur, if any, to decide
                // which districts to drop together.
                foreach (AggregationStructure fast in Optimierungswizard.SelectedStructures)
                {
                    if (fast.BaseLayer == Struktur)
                        ast = fast;
                }

                int nToUnselect = (int)Struktur.Elements.Count - 1 - (int)Optimierungswizard.Optionen.EbenenOptionen[Struktur].AnzahlGebiete;
                // Returning here still runs the finally block, so the counts and buttons are
                // refreshed.
                if (nToUnselect == 0)
                    return;

                // Without such a structure, rows are cleared spread evenly by stride. Example: 11
                // elements and a target of 5 give nToUnselect 5, nAllowed 10 and stride 2, so rows
                // 0, 2, 4, 6 and 8 are cleared. The second loop then sweeps all indices below
                // nAllowed in order to make up for read-only or already cleared rows.
                if (ast == null)
                {
                    int nAllowed = (int)Struktur.Elements.Count - 1;
                    int nWegscheiben = Math.Max(1, (int)Struktur.Elements.Count / nToUnselect);

                    for (int i = 0; i < nAllowed; i += nWegscheiben)
                    {
                        if (nToUnselect == 0)
                            return;
                        if (Unselect(i))
                            --nToUnselect;
                    }
                    for (int i = 0; i < nAllowed; ++i)
                    {
                        if (nToUnselect == 0)
                            return;
                        if (Unselect(i))
                            --nToUnselect;
                    }

                    return;
                }

                // One list per area of the higher structure, holding the grid indices of its
                // editable districts.
                List<LinkedList<int>> intListList = new List<LinkedList<int>>();
                Dictionary<object, int> keyToIndexMap = new Dictionary<object, int>();
                for (int i = 0; i < dgvSelektierteDistrikte.Rows.Count; i++)
                {
                    keyToIndexMap[dgvSelektierteDistrikte.Rows[i].Tag] = i;
                }

                foreach (BriveVik.Maps.Providers.ILayerElement el in ast.Elements)
                {
                    LinkedList<int> myList = new LinkedList<int>();
                    foreach (object keySub in BriveVik.Maps.Aggregation.Physical.AggregationStructure
                            .GetBaseAreaKeysIn(ast, el.Key, AggregationStructure.CheckAreaInFlags.CheckDual | AggregationStructure.CheckAreaInFlags.CheckPrimary))
                    {
                        int n;
                        if (!keyToIndexMap.TryGetValue(keySub, out n))
                            continue;
                        if (dgvSelektierteDistrikte.Rows[n].ReadOnly)
                            continue;
                        myList.AddLast(n);
                    }

                    intListList.Add(myList);
                }
                keyToIndexMap = null;

                // After sorting, each round clears the last district of every list that shares the
                // current largest size. Sizes 3,3,2,1 go to 2,2,2,1 after one round, then 1,1,1,1,
                // then 0,0,0,0; because lists shrink together the order stays sorted without
                // re-sorting.
                intListList.Sort(CompareLists);

                while (true)
                {
                    if (nToUnselect == 0)
                        return;
                    int nCount = -1;
                    for (int i = 0; i < intListList.Count; i++)
                    {
                        LinkedList<int> ii = intListList[i];
                        if (nCount != -1)
                        {
                            if (ii.Count != nCount)
                                break;
                        }

                        // An empty list at the head of a round means no candidates are left, and
                        // the loop ends even if nToUnselect has not reached zero.
                        if (ii.Count == 0)
                            return;

                        nCount = ii.Count;
                        int n = ii.Last.Value;
                        ii.RemoveLast();

                        // A district in two areas through a dual reference is listed in both; only
                        // the pick that clears it counts.
                        if (Unselect(n))
                            --nToUnselect;
                        if (nToUnselect == 0)
                            return;
                    }
                }
            }
            finally
            {
                // Ends the suppression and recomputes once, on every return path and on
                // exceptions.
                --m_nIgnoreCellValueChanged;
                OnAfterCellValueChanged();
            }
        }
    }
}
