using System;
using System.Drawing;
using System.Windows.Forms;

namespace ClientLicenseManager
{
	/// <summary>
	/// Main dialog to set machine license.
	/// </summary>
	public partial class frmMain : BriveVik.Common.Controls.Wizard.WizardDialog
	{
		#region Constructor

		/// <summary>
		/// Initializes a new frmMain instance.
		/// </summary>
		public frmMain()
		{
			// Kept in the foreground at startup. The designer starts timerResetTopMost, whose
			// first tick drops TopMost again.
			this.TopMost = true;
			InitializeComponent();

			this.Text = string.Format(Properties.Resources.ApplicationTitle, Properties.Settings.Default.ProductNameLong);

			this.ApplyPageImage = false;
			this.CaptionImage = Properties.Resources.App_85;
			
			// Add pages
			this.Pages.Add(new PageSelectType());
			// Pages are later looked up by name, for example "PageDisplayLicense", so each page's
			// Name must match these strings.
			this.Pages.Add(new PageSetTrial());
			this.Pages.Add(new PageSetSingleUser());
			this.Pages.Add(new PageSetMultiUser());
			this.PageDisplayLicense = new PageDisplayLicense();
			this.Pages.Add(this.PageDisplayLicense);

			// With an existing license the wizard opens on the license view in viewer mode instead
			// of the default initial page.
			if (App.Current.CurrentLicense.OriginalLicense != null)
			{
				// Show Install page
				PageDisplayLicense lPage = (PageDisplayLicense)this.Pages["PageDisplayLicense"];
				lPage.ShowChangeLicense = true;
				this.InitialPage = lPage;
			}
		}

		/// <summary>
		/// Sets static defaults shared by every WizardTitle in the process.
		/// </summary>
		internal static void InitWizardStyle()
		{
			BriveVik.Common.Controls.Wizard.WizardTitle.DefaultColorCaption = System.Drawing.Color.FromArgb(61, 61, 61);
			BriveVik.Common.Controls.Wizard.WizardTitle.DefaultBackgroundImage = Properties.Resources.EMWizardDialogHintergrund;
			BriveVik.Common.Controls.Wizard.WizardTitle.DefaultFontCaption = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
		}

		#endregion Constructor
		
		#region Properties

		/// <summary>
		/// Gets the page with the license description.
		/// </summary>
		public PageDisplayLicense PageDisplayLicense { get; private set; }

		#endregion Properties

		#region Event Functions

		/// <summary>
		/// Prohibit going behind the main screen.
		/// </summary>
		private void frmMain_Load(object sender, System.EventArgs e)
		{
			this.TopMost = true;
			this.ShowInTaskbar = true;
		}
		/// <summary>
		/// Disable sticking to foreground after acivating start up function
		/// </summary>
		private void timerResetTopMost_Tick(object sender, EventArgs e)
		{
			// Stopped first so the reset runs only once.
			timerResetTopMost.Stop();
			this.TopMost = false;
			this.ShowInTaskbar = true;
			this.Activate();
		}

		#endregion Event Functions
	}
}
