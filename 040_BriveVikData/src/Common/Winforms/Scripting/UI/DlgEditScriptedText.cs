/*
 * Wraps one PageEditScriptedText in a tabbed wizard dialog centred on screen. Its
 * ScriptingContextProvider and Text properties pass straight through to that page, so callers set
 * them before showing the dialog and read Text afterwards.
 */
namespace BriveVik.Data.Common.Winforms.Scripting.UI
{
    public class DlgEditScriptedText : BriveVik.Common.Controls.Wizard.WizardDialog
    {
		public DlgEditScriptedText()
		{
			WizardMode = BriveVik.Common.Controls.Wizard.WizardModes.Tabbed;
			ApplyPageCaption = false;      
			ApplyPageDescription = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;

			PageEditScriptedText = new PageEditScriptedText();
			Pages.Add(PageEditScriptedText);
		}

		public PageEditScriptedText PageEditScriptedText { get; private set; }

		public BriveVik.Data.Common.Scripting.IScriptingContextProvider ScriptingContextProvider
		{
			get { return PageEditScriptedText.ScriptingContextProvider; }
			set { PageEditScriptedText.ScriptingContextProvider = value; }
		}

		/// <summary>
		/// This hides the form's own Text, so through this type Text means the page's textbox
		/// content; through a Form or Control reference it is still the window title.
		/// </summary>
		public string Text
		{
			get { return PageEditScriptedText.Text; }
			set { PageEditScriptedText.Text = value; }
		}
    }
}
