/*
 * Base page for the point-structure wizard. It turns the wizard's activate, Next, Back and Finish
 * events into the virtual hooks OnEnterPage, OnCheckCanExitPage and OnExitPage, and carries the
 * shared EMDocument and InitProperties for subclasses. Next and Finish run the check with UI
 * allowed and cancel the move if it fails. Back runs the check without UI and is never cancelled.
 * Finish also activates each remaining page and calls its Next.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Evnetro = BriveVik;
using WizardPage = BriveVik.Common.Controls.Wizard.WizardPage;
using WizardPageWithHelp = BriveVik.Common.Controls.Wizard.Special.WizardPageWithHelp;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Aggregation.Factories.PointStructures;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.Aggregation.UI.PointStructures
{
	internal class PagePointStructure : WizardPageWithHelp
	{
		public PagePointStructure()
			: base()
		{
			this.PageActivating += new EventHandler(PagePointStructure_PageActivating);
			this.NextPressed += new CancelEventHandler(PagePointStructure_NextPressed);
			this.FinishPressed += new CancelEventHandler(PagePointStructure_FinishPressed);
			this.BackPressed += new CancelEventHandler(PagePointStructure_BackPressed);
			this.ApplyAutoScaleModeFont(typeof(PagePointStructure));
		}

		protected override AutoScaleMode DefaultAutoScaleMode
		{
			get { return AutoScaleMode.Inherit; }
		}

		private EMDocument m_doc;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public EMDocument Document
		{
			get { return m_doc; }
			set
			{
				m_doc = value;

				// The hook runs on every assignment, including null or the same document again.
				OnDocumentChanged();
			}
		}

		protected virtual void OnDocumentChanged()
		{ }

		private EMPointStructureFactory.InitProperties m_props;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public EMPointStructureFactory.InitProperties Properties
		{
			get { return m_props; }
			set 
			{
				m_props = value;
			}
		}

		/// <summary>
		/// Returning false cancels Next and Finish. The allowUI argument is true for those two
		/// buttons and false for Back.
		/// </summary>
		protected virtual bool OnCheckCanExitPage(bool allowUI)
		{
			return true; 
		}

		protected virtual void OnExitPage()
		{ }

		protected virtual void OnEnterPage()
		{ }

		private void PagePointStructure_PageActivating(object sender, EventArgs e)
		{
			this.OnEnterPage();
		}

		private void PagePointStructure_BackPressed(object sender, CancelEventArgs e)
		{
			// Back always succeeds, but a page that fails the check skips OnExitPage, so its
			// values are not written back.
			if (this.OnCheckCanExitPage(false))
				this.OnExitPage();
		}
		
		private void PagePointStructure_FinishPressed(object sender, CancelEventArgs e)
		{
			 e.Cancel = !this.OnCheckCanExitPage(true);
			 if (e.Cancel)
				 return;

			this.OnExitPage();

			// Finish from an earlier page steps ActivePage through every remaining page; this page was
			// checked and left above. The loop stops only when NextPage becomes null.
			while (true)
			{
				if (this.ParentWizard.NextPage == null)
					break;

				this.ParentWizard.ActivePage = this.ParentWizard.NextPage;

				this.ParentWizard.ActivePage.Next();
			}
		}

		private void PagePointStructure_NextPressed(object sender, CancelEventArgs e)
		{
			e.Cancel = !this.OnCheckCanExitPage(true);
			if (!e.Cancel)
				this.OnExitPage();
		}

		/// <summary>
		/// Raises the button event itself before moving, because GoNext and GoFinish are called
		/// directly rather than through a button press. On the last page it finishes instead of
		/// moving on.
		/// </summary>
		protected void DoAutoNext()
		{
			if (this.ParentWizard.NextPage != null)
			{
				this.FireNextPressed();
				this.ParentWizard.GoNext();
			}
			else
			{
				this.FireFinishPressed();
				this.ParentWizard.GoFinish();
			}
		}
	}
}
