/*
 * Offers two command links that each switch the installation to a demo license for one edition,
 * reload the current license state, and then move the wizard on to the license display page. If
 * switching fails, the error is shown and the wizard stays on this page.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace ClientLicenseManager
{
	/// <summary>
	/// Set license type to trial.
	/// </summary>
	public partial class PageSetTrial : WizardPage
	{
		#region Constructor

		/// <summary>
		/// Initializes a new PageSetTrial instance.
		/// </summary>
		public PageSetTrial()
		{
			InitializeComponent();
		}

		#endregion Constructor

		#region Event Functions

		private void label1_Click(object sender, EventArgs e)
		{
		}

		private void PageSetTrial_PageActivating(object sender, EventArgs e)
		{
		}

		private void PageSetTrial_FinishPressed(object sender, System.ComponentModel.CancelEventArgs e)
		{
			
		}

		private void cmdSelectStandard_Click(object sender, EventArgs e)
		{
			try
			{
				App.Current.SetDemoVersion(App.Edition.Standard);
			}
			catch (Exception lErr)
			{
				App.DisplayError(this, lErr);
				// Returning here skips reloading the license and navigating, so a failed
				// SetDemoVersion leaves the wizard on this page.
				return;
			}

			// Show license info page
			App.Current.InitializeOriginalLicense(this);
			
			// Go further
			this.ParentWizard.NextPage = this.ParentWizard.Pages["PageDisplayLicense"];
			// NextPage is set right before GoNext so the jump lands on the display page.
			this.ParentWizard.GoNext();
		}

		/// <summary>
		/// Works like cmdSelectStandard_Click, but for the DistrictManager edition.
		/// </summary>
		private void cmdSelectDistrictManager_Click(object sender, EventArgs e)
		{
			try
			{
				App.Current.SetDemoVersion(App.Edition.DistrictManager);
			}
			catch (Exception lErr)
			{
				App.DisplayError(this, lErr);
				return;
			}

			// Show license info page
			App.Current.InitializeOriginalLicense(this);
			
			// Go further
			this.ParentWizard.NextPage = this.ParentWizard.Pages["PageDisplayLicense"];
			this.ParentWizard.GoNext();
		}

		#endregion Event Functions
	}
}
