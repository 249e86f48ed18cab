/*
 * Wizard page that asks how a base-layer structure is updated: by geometric assignment or from a
 * new table. On entering, the geometric option is enabled only when the updated structure's
 * reference allows geometric-assignment correction. Clicking an option stores the mode and
 * advances through DoAutoNext. On exit, the mode is written to this page's structure creation info
 * and the wizard is notified of the change.
 */
namespace BriveVik.Easymap.Aggregation.UI.NewHierarchyWizard.Pages
{
	#region Usings

using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Easymap.Aggregation.Commands;
using BriveVik.Easymap.Aggregation.Commands.PointStructures;
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Providers;
using System;

	#endregion

	public class PageAskUpdateModeBaseLayer : NewHierarchyStrutureWizardPage
	{
		#region Constructor
		public PageAskUpdateModeBaseLayer() : base()
		{
			// This call is required by the designer.
			InitializeComponent();
			TraceHelper.Assert(AutoScaleMode == DefaultAutoScaleMode);

			ApplyAutoScaleModeFont(typeof(PageAskUpdateModeBaseLayer));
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
            // Any mode other than GeometricAssignment toggles the data-assignment button.
            if (m == UpdateModes.GeometricAssignment)
                this.btnGeometricAssignment.Enabled = bEnabled;
            else
                this.btnDataAssignment.Enabled = bEnabled;

            // Disabling geometric assignment switches the stored mode to NewTable, so the
            // unavailable default is not written on exit.
            if (m == UpdateModes.GeometricAssignment && !bEnabled)
                m_updMode = UpdateModes.NewTable;
        }

		/// <summary>
		/// Geometric assignment is the default and is what gets written on exit if no button was
		/// clicked and the option stayed enabled.
		/// </summary>
		private UpdateModes m_updMode = UpdateModes.GeometricAssignment;

        private void btnGeometricAssignment_Click(object sender, EventArgs e)
        {
            m_updMode = UpdateModes.GeometricAssignment;
            DoAutoNext();
        }

        private void btnDataAssignment_Click(object sender, EventArgs e)
        {
            m_updMode = UpdateModes.NewTable;
            DoAutoNext();
        }

        #region Update-Mode-UI

        void DetectValidModes()
        {
            var updStruct = this.UpdatedStructure;

            // Without an updated structure, both buttons keep their previous enabled state and the
            // mode is left unchanged.
            if ((updStruct == null))
                return;

            bool hasGeometricAssignment = CommandBausteinebeneWechseln.AllowGeometricAssignmentKorrektur(updStruct.Reference);

            EnableMode(UpdateModes.NewTable, true);
            EnableMode(UpdateModes.GeometricAssignment, hasGeometricAssignment);
        }
        #endregion


		private IContainer components;
		private BriveVik.Common.Controls.CommandLink btnGeometricAssignment;
		private BriveVik.Common.Controls.CommandLink btnDataAssignment;

		// NOTE: This procedure is required by the Designer
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PageAskUpdateModeBaseLayer));
			this.btnGeometricAssignment = new BriveVik.Common.Controls.CommandLink();
			this.btnDataAssignment = new BriveVik.Common.Controls.CommandLink();
			this.SuspendLayout();
			// 
			// btnGeometricAssignment
			// 
			resources.ApplyResources(this.btnGeometricAssignment, "btnGeometricAssignment");
			this.btnGeometricAssignment.Name = "btnGeometricAssignment";
			this.btnGeometricAssignment.Click += new System.EventHandler(this.btnGeometricAssignment_Click);
			// 
			// btnDataAssignment
			// 
			resources.ApplyResources(this.btnDataAssignment, "btnDataAssignment");
			this.btnDataAssignment.Name = "btnDataAssignment";
			this.btnDataAssignment.Click += new System.EventHandler(this.btnDataAssignment_Click);
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.btnDataAssignment);
			this.Controls.Add(this.btnGeometricAssignment);
			this.Name = "PageAskUpdateModeBaseLayer";
			this.ResumeLayout(false);

        }
    }
}
