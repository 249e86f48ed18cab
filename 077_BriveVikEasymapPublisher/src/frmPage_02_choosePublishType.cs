/*
 * Wizard page where the user picks whether to publish a new workbook, replace one or copy one,
 * then sets the upload mode on the wizard's access object and reroutes the following pages. Each
 * command link stores a lowercase string in Action and runs the page's Next logic before
 * advancing. The NextPressed handler reads Action, removes any frmPage_02a_WorkbookSelection left
 * from an earlier pass, and inserts a fresh one after this page for replace or copy. It then
 * checks quotas and updates the title. PageActivating enables the links from the upload permission
 * and from the replaceable-workbook flag, which it refreshes first by calling GetWorkbooks.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Common.Winforms;
using BriveVik.Easymap.Publisher.Exceptions;
using BriveVik.Easymap.Publisher.Model;
using BriveVik.Easymap.Publisher.Properties;
using BriveVik.Easymap.Controls.Toolstrips;
using BriveVik.Common.Graphics;
using Resources = BriveVik.Easymap.Publisher.Properties.Resources;
using ChoosePublishType = BriveVik.Easymap.Publisher.Model.ChoosePublishType;

namespace BriveVik.Easymap.Publisher
{
	public partial class frmPage_02_ChoosePublishType : Common.Controls.Wizard.Special.WizardPageWithHelp
	{
		#region Fields
		/// <summary>
		/// Created in the constructor from btnLoginControl; its Wizard is assigned again on every
		/// activation, since the parent wizard is only reachable once the page is hosted.
		/// </summary>
		ToolStripLoginControl loginControl;
		#endregion

		#region Construction and disposition
		public frmPage_02_ChoosePublishType() : base()
		{
			InitializeComponent();
			// Default choice, so a plain Next press publishes as new and cmdNew gets the focus on
			// first activation.
			Action = "new";
			var scale = this.GetAutoScaleFactor();
			// The 32x32 icon size is scaled by the form's auto-scale factor, and each link's
			// ImageScalingSize is set to the rendered image size so the bitmap is shown at that
			// size.
			var size = new Size(32, 32).Scale(scale);
			cmdNew.Image = BriveVik.Easymap.Publisher.Properties.Resources.Kartenmappe_hochladen.ToXamlBitmap("Kartenmappe_hochladen", size, cmdNew.BackColor);
			cmdNew.ImageScalingSize = cmdNew.Image.Size;
			cmdCopy.Image = BriveVik.Easymap.Publisher.Properties.Resources.Kartenmappe_kopieren.ToXamlBitmap("Kartenmappe_kopieren", size, cmdNew.BackColor);
			cmdCopy.ImageScalingSize = cmdCopy.Image.Size;
			cmdReplace.Image = BriveVik.Easymap.Publisher.Properties.Resources.Kartenmappe_ersetzen.ToXamlBitmap("Kartenmappe_ersetzen", size, cmdNew.BackColor);
			cmdReplace.ImageScalingSize = cmdReplace.Image.Size;
			#region StatusBar-Login
			this.loginControl = frmPage_05_Settings.AssignLoginControl(btnLoginControl);
			#endregion
		}
		#endregion

		#region Events

		#region Routines
		public frmWizard Wizard
		{
			get
			{
				// The cast assumes the hosting wizard is a frmWizard; a different parent type
				// throws InvalidCastException.
				return (frmWizard)this.ParentWizard;
			}
		}

		private void frmPage_02_ChoosePublishType_PageActivating(object sender, EventArgs e)
		{
			this.CanNext = true;

			// StatusBar-Login
			this.btnLoginControl.Text = Wizard.CurrentEVAccess.Credentials.UserProfile.DisplayNameEmail;
			this.loginControl.Wizard = Wizard;

			if (Action == "replace")
				this.cmdReplace.Focus();
			else
				this.cmdNew.Focus();

			this.CanNext = Wizard.CurrentEVAccess.Credentials.Permission.AllowWorkbookUpload;
			// GetWorkbooks must run before HasReplacableWorkbooks is read below, because that flag
			// decides whether replace and copy are enabled.
			using(new WaitCursor())
				Wizard.CurrentEVAccess.GetWorkbooks(); // #58751: Determines if there are replaceable workbooks. Can take some time if many workbooks exist.
			// 01.09.2018: #65351: Rechte existieren nur noch zur Kartenmappe
			cmdNew.Enabled = Wizard.CurrentEVAccess.Credentials.Permission.AllowWorkbookUpload;
			cmdReplace.Enabled = Wizard.CurrentEVAccess.Credentials.Permission.AllowWorkbookUpload;
			// 26.11.2019: Copy is now possible...
			cmdCopy.Enabled = Wizard.CurrentEVAccess.Credentials.Permission.AllowWorkbookUpload;
			// With upload permission, replace and copy are further limited to when replaceable
			// workbooks exist; without it all three links stay disabled and Next is off.
			if (Wizard.CurrentEVAccess.Credentials.Permission.AllowWorkbookUpload)
			{
				cmdReplace.Enabled = Wizard.CurrentEVAccess.HasReplacableWorkbooks;
				cmdCopy.Enabled = Wizard.CurrentEVAccess.HasReplacableWorkbooks;
			}
			if (!Wizard.CurrentEVAccess.Credentials.Permission.AllowWorkbookUpload)
			{
				MessageBox.Show(Wizard, Resources.SieBesitzenKeineAusreichendeBerechtigungUmKartenmappen, Resources.KeineBerechtigung, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// An empty action resets the title to the base text, dropping any mode suffix from a
			// previous pass.
			SetWizardTitle("");
		}

		/// <summary>
		/// Holds "new", "replace" or "copy"; compared case-insensitively in NextPressed and
		/// SetWizardTitle.
		/// </summary>
		private string Action
		{
			get;
			set;
		}

		private void frmPage_02_ChoosePublishType_NextPressed(object sender, CancelEventArgs e)
		{
			using(new WaitCursor())
			{
				var action = Action;
				// #58751: Remove the extra page if it's present; it's absent when the wizard is paged back
				for (int i = 0; i < this.ParentWizard.Pages.Count; i++)
					if (this.ParentWizard.Pages[i] is frmPage_02a_WorkbookSelection)
					{
						this.ParentWizard.Pages.Remove(this.ParentWizard.Pages[i]);
						// After Remove, the page that followed the selection page shifts into
						// index i, so NextPage points to it; the replace and copy branches
						// override NextPage again.
						this.ParentWizard.NextPage = this.ParentWizard.Pages[i];
						break;
					}
				if (action.ToLowerInvariant() == "new")
				{
					Wizard.CurrentEVAccess.SetUploadMode(ChoosePublishType.PublishMode.New);
				}
				else if (action.ToLowerInvariant() == "replace")
				{
					// Inserting at this page's index plus one and setting NextPage makes the new
					// selection page the next one shown.
					var index = this.ParentWizard.GetPageIndex(this) + 1;
					var replacePage = new frmPage_02a_WorkbookSelection();
					this.ParentWizard.Pages.Insert(index, replacePage);
					this.ParentWizard.NextPage = replacePage;
					Wizard.CurrentEVAccess.SetUploadMode(ChoosePublishType.PublishMode.Replace);
				}
				else if( action.ToLowerInvariant() == "copy" )
				{
					var index = this.ParentWizard.GetPageIndex( this ) + 1;
					var copyPage = new frmPage_02a_WorkbookSelection();
					this.ParentWizard.Pages.Insert( index, copyPage );
					this.ParentWizard.NextPage = copyPage;
					Wizard.CurrentEVAccess.SetUploadMode(ChoosePublishType.PublishMode.Copy);
				}
				else
				{
					// Any value other than the three known actions cancels the move and keeps the
					// wizard on this page.
					TraceHelper.TraceError( "Easymap.AddIn.Publish ==> Action wurde nicht ausgewählt oder ist nicht bekannt." );
					MessageBox.Show( this.ParentWizard, Resources.BitteWaehlenSieEinenVeroeffentlichungsmodusAus, Resources.BitteAuswaehlen, MessageBoxButtons.OK, MessageBoxIcon.Error );
					e.Cancel = true;
					return;
				}
				// Runs after SetUploadMode; an exceeded quota disables Next and Apply and cancels
				// navigation, leaving any selection page just inserted in the page list.
				try
				{
					using (new PleaseWait(this.ParentWizard))
					{
						Wizard.CurrentEVAccess.CheckWorkbookQuotas();
					}
				}
				catch( QuotasSucceededException ex )
				{
					this.CanNext = false;
					this.CanApply = false;
					e.Cancel = true;
					TraceHelper.TraceError( ex, true );
					MessageBox.Show( this, ex.Message, Resources.LimitsUeberschritten, MessageBoxButtons.OK, MessageBoxIcon.Error );
					return;
				}

				// The title gains the mode suffix only when the quota check passed.
				SetWizardTitle( action );
			}
		}

		#region SetWizardTitle
		/// <summary>
		/// Sets the wizard title to the correct publishing mode
		/// </summary>
		/// <param name="action">the action - new, replace, copy</param>
		private void SetWizardTitle(string action)
		{
			// #54402
			Wizard.Text = Resources.KartenmappeFreigeben;
			if (Management.IsDebugMode)
				Wizard.Text += " ## DEBUG ##";
			// For example "Replace" yields the base text plus " - " plus ActionType_Ersetzen; an
			// unrecognised action leaves only the base text and any debug marker.
			if (!String.IsNullOrEmpty(action))
			{
				var text = "";
				if (action.ToLowerInvariant() == "new")
				{
					text = Resources.ActionType_Neu;
					Wizard.Text += " - " + text;
					return;
				}

				if (action.ToLowerInvariant() == "replace")
				{
					text = Resources.ActionType_Ersetzen;
					Wizard.Text += " - " + text;
					return;
				}

				if (action.ToLowerInvariant() == "copy")
				{
					text = Resources.ActionType_Kopieren;
					Wizard.Text += " - " + text;
				}
			}
		}
		#endregion SetWizardTitle

		private void cmdNew_Click( object sender, EventArgs e )
		{
			Action = "new";
			// GoNext does not ask the page: its Next logic (mode, selection page, quotas) runs first, as for Weiter.
			if (Next())
				Wizard.GoNext();
		}

		private void cmdReplace_Click( object sender, EventArgs e )
		{
			// Action must be set before Next, because the Next handler reads it.
			Action = "replace";
			if (Next())
				Wizard.GoNext();
		}

		private void cmdCopy_Click(object sender, EventArgs e)
		{
			Action = "copy";
			// When Next() returns false, as for an unknown action or an exceeded quota, the wizard
			// stays on this page.
			if (Next())
				Wizard.GoNext();
		}

		#endregion

		#region Routines
		/// <summary>
		/// Release the icon resource.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// InitializeComponent never assigns components, so it stays null unless set elsewhere
			// and only the base disposal runs.
			if( disposing && (components != null) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#endregion
	}
}
