/*
 * Lets the user pick how an existing structure is updated: load a new table, or merge while
 * keeping the old values, replacing them, or using both. Entering the page, or reading ShouldSkip,
 * enables only the modes the structure's reference allows. A button click records the mode and
 * advances the wizard. Leaving the page writes the recorded mode into the creation info and tells
 * the wizard the update mode changed.
 */
using System;

using System.Windows.Forms;
using BriveVik.Data.Common;


using BriveVik.Maps.Providers;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Maps.Aggregation;


namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages
{
    public partial class PageAskUpdateModeReference : NewHierarchyStrutureWizardPage
    {
        public PageAskUpdateModeReference()
        {
            InitializeComponent();
            
            Common.Logging.TraceHelper.Assert(this.AutoScaleMode == DefaultAutoScaleMode, false);
            ApplyAutoScaleModeFont(typeof(PageAskUpdateModeReference));
        }

        /// <summary>
        /// Maps each update mode to its button; any other enum value is ignored.
        /// </summary>
        internal void EnableMode(UpdateModes m, bool bEnabled)
        {
            switch (m)
            {
                case UpdateModes.NewTable:
                    btnLoadNewTable.Enabled = bEnabled;
                    break;
                case UpdateModes.MergeLeaveOld:
                    btnErsetzenPriorAlt.Enabled = bEnabled;
                    break;
                case UpdateModes.MergeReplaceOld:
                    btnErsetzenPriorNeu.Enabled = bEnabled;
                    break;
                case UpdateModes.MergeUseBoth:
                    btnErsetzenPriorMischen.Enabled = bEnabled;
                    break;
            }
        }

        protected override void OnEnterPage()
        {
            base.OnEnterPage();
            DetectValidModes();
        }
        protected override void OnExitPage(ExitPageModes m)
        {
            base.OnExitPage(m);
            // Written on every exit whatever the exit mode, so leaving without a click stores the
            // default NewTable or the last mode clicked.
            ThisStructureCreationInfo.UpdateMode = m_updMode;
            ParentWizard.OnUpdateModeChanged();
        }

        /// <summary>
        /// Holds the last mode chosen by a button; starts as NewTable.
        /// </summary>
        private UpdateModes m_updMode = UpdateModes.NewTable;
        private void btnLoadNewTable_Click(object sender, EventArgs e)
        {
            m_updMode = UpdateModes.NewTable;
            DoAutoNext();
        }

        private void btnErsetzenPriorAlt_Click(object sender, EventArgs e)
        {
            m_updMode = UpdateModes.MergeLeaveOld;
            DoAutoNext();
        }

        private void btnErsetzenPriorNeu_Click(object sender, EventArgs e)
        {
            m_updMode = UpdateModes.MergeReplaceOld;
            DoAutoNext();
        }

        private void btnErsetzenPriorMischen_Click(object sender, EventArgs e)
        {
            m_updMode = UpdateModes.MergeUseBoth;
            DoAutoNext();
        }
        
        UpdateModes UpdateMode { get { return m_updMode; } }

        /// <summary>
        /// Reruns mode detection, so the result reflects the current structure. True when only
        /// NewTable remains enabled, leaving nothing to choose.
        /// </summary>
        public bool ShouldSkip
        {
            get
            {
                DetectValidModes();
                return (!btnErsetzenPriorAlt.Enabled && !btnErsetzenPriorNeu.Enabled && !btnErsetzenPriorMischen.Enabled);
            }
        }


        private void DetectValidModes()
        {
            BriveVik.Maps.Aggregation.Physical.AggregationStructure s = UpdatedStructure;
            // Merging needs a reference that can be modified. With no updated structure, or a
            // reference that is not writable, only NewTable stays enabled.
            BriveVik.Maps.Aggregation.References.IWritableReference r = s == null ? null : s.Reference as BriveVik.Maps.Aggregation.References.IWritableReference;
            bool bCanWrite = r != null && r.CanModifyReference;
            EnableMode(UpdateModes.NewTable, true);
            EnableMode(UpdateModes.MergeLeaveOld, bCanWrite);
            EnableMode(UpdateModes.MergeReplaceOld, bCanWrite);
            // Short-circuiting on bCanWrite keeps s.Reference from being read when s is null. The
            // mixing mode also requires multi-assignment on the reference.
            EnableMode(UpdateModes.MergeUseBoth, bCanWrite && s.Reference.UseMultiAssignment);
        }
    }
}
