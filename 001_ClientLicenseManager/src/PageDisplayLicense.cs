using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.LicenseManager;

namespace ClientLicenseManager
{
	/// <summary>
	/// Displaying license infos.
	/// </summary>
	public partial class PageDisplayLicense : WizardPage
	{
		#region Members

		/// <summary>
		/// Cancel button caption captured on the first activation, restored whenever the page
		/// leaves license viewer mode.
		/// </summary>
		string _OriginalCancelButtonText;

		#endregion Members
		
		#region Constructor

		/// <summary>
		/// Initializes a new PageDisplayLicense instance.
		/// </summary>
		public PageDisplayLicense()
		{
			InitializeComponent();
		}

		#endregion Constructor

		#region Properties

		/// <summary>
		/// Gets or sets if the license should be changed.
		/// </summary>
		public bool ShowChangeLicense { get; set; }

		#endregion Properties

		#region Event Functions

		/// <summary>
		/// Fills controls.
		/// </summary>
		private void PageDisplayLicense_PageActivating(object sender, EventArgs e)
		{
			// First activation sets cacption from form to our original value
			if (string.IsNullOrEmpty(_OriginalCancelButtonText))
			{
				// Captured only once: later activations may find the button already showing Close,
				// which must not be stored as the original.
				_OriginalCancelButtonText = ParentWizard.AbbrechenButton.Text;
			}

			// We can never finish in license changer
			this.CanFinish = !ShowChangeLicense;

			this.cmdChangeLicense.Visible = this.ShowChangeLicense;
			this.lblTitle.Visible = !this.ShowChangeLicense;
			this.Caption = ShowChangeLicense ? Properties.Resources.CurrentLicenseDescription :
			                            Properties.Resources.SelectedLicenseDescription;

			if (ShowChangeLicense)
			{
				// We can close the wizard with Close button in license viewer mode
				ParentWizard.AbbrechenButton.Text = Properties.Resources.CloseButtonText;
			}
			else
			{
				ParentWizard.AbbrechenButton.Text = _OriginalCancelButtonText;
			}
			// We can press back button in license view mode
			CanBack = this.ShowChangeLicense;
			// Back and Cancel are enabled only in viewer mode. In selection mode the wizard can
			// only be left through Finish.
			CanCancel = this.ShowChangeLicense;
			
			// Change finish button text to close when we
			// are not in single license viewer mode
			if (!ShowChangeLicense)
			{
				ParentWizard.FinishButton.Text = Properties.Resources.CloseButtonText;
			}

			// No license gives Trial, a license without a network path gives Single user, and a
			// license with a path gives Multi user.
			string lLicText = Properties.Resources.TrialVersionText;
			if (App.Current.CurrentLicense.OriginalLicense != null)
			{
				lLicText = Properties.Resources.SingleUserText;
				if (!string.IsNullOrEmpty(App.Current.CurrentLicense.OriginalLicenseNetworkPath))
				{
					lLicText = Properties.Resources.MultiUserText;
				}
			}

			// Every edition other than DistrictManager is shown with the standard edition name.
			string lLicEdition = Properties.Settings.Default.StandardEdition;
			if (App.Current.CurrentLicense.OriginalEdition == App.Edition.DistrictManager)
			{
				lLicEdition = Properties.Settings.Default.DistrictManagerEdition;
			}

			lblLicenseEditionText.Text = lLicEdition;
			lblLicenseTypeText.Text = lLicText;
			// Label and path are hidden for an empty path. The text is then left as it was, but it
			// is not visible.
			lblNetworkPath.Visible = !string.IsNullOrEmpty(App.Current.CurrentLicense.OriginalLicenseNetworkPath);
			lblNetworkPathText.Visible = !string.IsNullOrEmpty(App.Current.CurrentLicense.OriginalLicenseNetworkPath);
			if (!string.IsNullOrEmpty(App.Current.CurrentLicense.OriginalLicenseNetworkPath))
			{
				lblNetworkPathText.Text = App.Current.CurrentLicense.OriginalLicenseNetworkPath;
			}

			// Only display license for EM or DM
			this.licEMEditor.LicXLicense = null;
			// Both viewers are cleared on every activation so a license shown earlier is not kept.
			// They stay hidden when there is no license.
			this.licEMEditor.Visible = App.Current.CurrentLicense.OriginalLicense != null;
			
			this.licDMEditor.LicXLicense = null;
			this.licDMEditor.Visible = App.Current.CurrentLicense.OriginalLicense != null;
			
			if (App.Current.CurrentLicense.OriginalLicense != null)
			{
				LicXLicense lLicEM = App.Current.CurrentLicense.OriginalLicense.GetLicenseForGuid(
					Properties.Settings.Default.StandardEditionGuid, false);
				LicXLicense lLicDM = App.Current.CurrentLicense.OriginalLicense.GetLicenseForGuid(
					Properties.Settings.Default.DistrictManagerEditionGuid, false);
				
				// An edition missing from the license file gets a disabled viewer with its edition
				// name, and that viewer is hidden.
				if (lLicEM != null)
				{
					this.licEMEditor.LicXLicense = lLicEM;
					this.licEMEditor.Visible = true;
				}
				else
				{
					this.licEMEditor.SetDisabled(Properties.Settings.Default.StandardEdition);
					this.licEMEditor.Visible = false;
				}
				
				if (lLicDM != null)
				{
					this.licDMEditor.LicXLicense = lLicDM;
					this.licDMEditor.Visible = true;
				}
				else
				{
					this.licDMEditor.SetDisabled(Properties.Settings.Default.DistrictManagerEdition);
					this.licDMEditor.Visible = false;
				}
			}
		}

		#endregion Event Functions

		#region Public Functions

		/// <summary>
		/// Activates the function to select and install a new license
		/// </summary>
		public void ActivateChangeLicense()
		{
			// Takes effect only on the next activation, because PageActivating reads the flag.
			this.ShowChangeLicense = true;
		}

		#endregion Public Functions

		#region Event Functions

		/// <summary>
		/// Provokes to display the select license method.
		/// </summary>
		private void cmdChangeLicense_Click(object sender, EventArgs e)
		{
			// Set caption of cancel button
			ParentWizard.AbbrechenButton.Text = _OriginalCancelButtonText;

			// Show page to choose a license to install
			ParentWizard.NextPage = ParentWizard.Pages["PageSelectType"];
			// The caption is restored before leaving. The flag is cleared after navigating, so the
			// next visit shows the selected license in selection mode.
			ParentWizard.GoNext();
			// We are now in install license mode

			ShowChangeLicense = false;
		}

		#endregion Event Functions
	}
}
