using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Common.Controls.Wizard.Special
{
	/// <summary>
	/// Can be used to change the <see cref="ILtHelpProvider.HelpNamespace"/> and 
	/// <see cref="ILtHelpProvider.HelpKeyword"/> when the page is activated. 
	/// </summary>
	public class WizardPageWithHelp : WizardPage
	{
		public WizardPageWithHelp() :
			base()
		{
			this.PageActivating += new EventHandler(WizardPageWithHelp_PageActivating);
			this.PageDeactivating += new EventHandler(WizardPageWithHelp_PageDeactivating);
		}

		#region fields

		private string m_ltHelpKeyword;

		/// <summary>
		/// Holds the help entries this page replaced. Activation pushes one and deactivation pops
		/// one, so every replacement is paired with exactly one restore.
		/// </summary>
		private Stack<string> m_replacedHelpKeywords = new Stack<string>();

		#endregion // fields

		#region methods

		void WizardPageWithHelp_PageActivating(object sender, EventArgs e)
		{
			// A null LtHelpProviderEntry leaves the wizard's current help untouched, and nothing
			// is pushed.
			if (ApplyPageHelp && null != LtHelpProviderEntry)
			{ // replace help namespace and help keyword
				m_replacedHelpKeywords.Push(this.ParentWizard.GetHelpProvider());
				this.ParentWizard.SetHelpProvider(this.LtHelpProviderEntry);
			}
		}
		void WizardPageWithHelp_PageDeactivating(object sender, EventArgs e)
		{
			// The Count check keeps a deactivation with no matching replacement from popping an
			// empty stack, which would throw.
			if (ApplyPageHelp && null != LtHelpProviderEntry && m_replacedHelpKeywords.Count > 0)
			{ // set old help hint
				string s = m_replacedHelpKeywords.Pop();

				this.ParentWizard.SetHelpProvider(s);
			}
		}
		#endregion // methods

		#region properties

		[DefaultValue(true)]
		public bool ApplyPageHelp
		{
			get
			{
				return m_bApplyPageHelp;
			}
			set
			{
				m_bApplyPageHelp = value;
			}
		}
		private bool m_bApplyPageHelp = true;

		/// <summary>
		/// Provide help for the specific wizard page
		/// </summary>
		/// <remarks>
		/// the help is provided as LtHelpProviderEntry because the contained help namespace
		/// might be dependent on a settings string including the users prefered localization
		/// </remarks>
		[DefaultValue((string)null)]
		public string LtHelpProviderEntry
		{
			get
			{
				return m_ltHelpKeyword;
			}
			set
			{
				m_ltHelpKeyword = value;
			}
		}
		#endregion // properties
	}
}
