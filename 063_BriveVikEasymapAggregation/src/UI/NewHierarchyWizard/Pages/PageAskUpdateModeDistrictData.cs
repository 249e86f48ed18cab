/*
 * Wizard page that asks how the district data of an updated structure is refreshed: load a new
 * table, merge while keeping old values, or change properties only. Loading a new table is always
 * available. Merging requires a property store that can be modified for the default metadata
 * category, and properties-only additionally requires more than one stored key. ShouldSkip reruns
 * this detection and reports whether only the new-table option remains. A click stores the mode
 * and advances, and on exit the mode is written to the structure creation info and the wizard is
 * notified.
 */
namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages
{
	#region Usings
using BriveVik.Common.Logging;
using BriveVik.Easymap.Aggregation.Commands.PointStructures;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Providers;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Maps.Aggregation.Physical;

	#endregion

	public class PageAskUpdateModeDistrictData : NewHierarchyStrutureWizardPage
	{

		#region Constructor
		public PageAskUpdateModeDistrictData() : base()
		{
			// This call is required by the designer.
			InitializeComponent();
			TraceHelper.Assert(AutoScaleMode == DefaultAutoScaleMode);

			ApplyAutoScaleModeFont(typeof(PageAskUpdateModeDistrictData));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
        #endregion

        /// <summary>
        /// Holds the enum's default value until a button is clicked, and that value is what gets
        /// written if the user leaves without choosing.
        /// </summary>
        private UpdateModes m_updMode;

        private UpdateModes UpdateMode
        {
            get { return m_updMode; }
        }


        protected override void OnEnterPage()
        {
            base.OnEnterPage();

            DetectValidModes();
        }

        protected override void OnExitPage(ExitPageModes m)
        {
            base.OnExitPage(m);

            this.ThisStructureCreationInfo.UpdateMode = m_updMode;
            this.ParentWizard.OnUpdateModeChanged();
        }

        internal void EnableMode(UpdateModes m, bool bEnabled)
        {
            switch (m)
            {
                case UpdateModes.NewTable:
                    this.btnLoadNewTable.Enabled = bEnabled;
                    break;
                case UpdateModes.MergeLeaveOld:
                    this.btnErsetzenPriorAlt.Enabled = bEnabled;
                    break;
                case UpdateModes.PropertiesOnly:
                    this.btnNurNummernFarbe.Enabled = bEnabled;
                    break;
                // Modes without a button on this page are ignored.
                default:
                    break;
            }
        }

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

        private void btnNurNummernFarbe_Click(object sender, EventArgs e)
        {
            m_updMode = UpdateModes.PropertiesOnly;
            DoAutoNext();
        }

        /// <summary>
        /// Reading the property also refreshes the button states as a side effect. It returns true
        /// when both merge and properties-only are disabled, for example when there is no updated
        /// structure.
        /// </summary>
        public bool ShouldSkip
        {
            get 
            {
                DetectValidModes();
                return !this.btnErsetzenPriorAlt.Enabled && !this.btnNurNummernFarbe.Enabled;
            }

        }


        #region Update-Mode-UI

        void DetectValidModes()
        {
            var updStruct = this.UpdatedStructure;

            // A null structure disables merge and properties-only without touching the property
            // store.
            bool hasDistrictProperties = (updStruct != null && updStruct.DistrictPropertyStore.CanModify(DistrictMetadataCategories.Default));

            // StoredKeys is counted through Cast<object>, so any enumerable works. A single stored
            // key gives false and keeps properties-only disabled even when the store can be
            // modified.
            bool hasMultipleDistricts = updStruct != null && updStruct.DistrictPropertyStore.StoredKeys.Cast<object>().Count() > 1;

            EnableMode(UpdateModes.NewTable, true);
            EnableMode(UpdateModes.MergeLeaveOld, hasDistrictProperties);

            EnableMode(UpdateModes.PropertiesOnly, hasDistrictProperties && hasMultipleDistricts);
        }
        #endregion


		// NOTE: This procedure is required by the Designer
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PageAskUpdateModeDistrictData));
			this.btnLoadNewTable = new BriveVik.Common.Controls.CommandLink();
			this.btnErsetzenPriorAlt = new BriveVik.Common.Controls.CommandLink();
			this.btnNurNummernFarbe = new BriveVik.Common.Controls.CommandLink();
			this.SuspendLayout();
			// 
			// btnLoadNewTable
			// 
			resources.ApplyResources(this.btnLoadNewTable, "btnLoadNewTable");
			this.btnLoadNewTable.Name = "btnLoadNewTable";
			this.btnLoadNewTable.Click += new System.EventHandler(this.btnLoadNewTable_Click);
			// 
			// btnErsetzenPriorAlt
			// 
			resources.ApplyResources(this.btnErsetzenPriorAlt, "btnErsetzenPriorAlt");
			this.btnErsetzenPriorAlt.Name = "btnErsetzenPriorAlt";
			this.btnErsetzenPriorAlt.Click += new System.EventHandler(this.btnErsetzenPriorAlt_Click);
			// 
			// btnNurNummernFarbe
			// 
			resources.ApplyResources(this.btnNurNummernFarbe, "btnNurNummernFarbe");
			this.btnNurNummernFarbe.Name = "btnNurNummernFarbe";
			this.btnNurNummernFarbe.Click += new System.EventHandler(this.btnNurNummernFarbe_Click);
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.btnNurNummernFarbe);
			this.Controls.Add(this.btnErsetzenPriorAlt);
			this.Controls.Add(this.btnLoadNewTable);
			this.Name = "PageAskUpdateModeDistrictData";
			this.ResumeLayout(false);
        }
        private IContainer components;
        protected BriveVik.Common.Controls.CommandLink btnLoadNewTable;
        protected BriveVik.Common.Controls.CommandLink btnErsetzenPriorAlt;
        protected BriveVik.Common.Controls.CommandLink btnNurNummernFarbe;
    }
}
