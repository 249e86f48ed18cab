/*
 * Provides a wizard page for editing free text, with a textbox, a macro drop-down that inserts
 * scripting expressions, a clear button and font zoom buttons. On load it gives the scripting
 * context provider to the drop-down, hides the drop-down when there is no provider and puts the
 * caret at the end of the text. When the page is applied, the text is evaluated as a script. If
 * the evaluation records an exception, the user is asked whether to keep the text anyway.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.TypeEditors.Forms.FontEditForm_Controls;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Common.Scripting;

namespace BriveVik.Data.Common.Winforms.Scripting.UI
{
    public partial class PageEditScriptedText : WizardPage
    {
		public PageEditScriptedText()
		{
			this.InitializeComponent();
			toolStripButtonTextKleiner.Image = FontEditFormAdditionalToolbar.ImageVerkleinern;
			toolStripButtonTextGroesser.Image = FontEditFormAdditionalToolbar.ImageVergroessern;
			CaptionXamlImageDefinition = BriveVik.Common.Resources.Properties;
		}

		/// <summary>
		/// This must be set before the page loads, because the load handler copies it into the
		/// drop-down at that point.
		/// </summary>
		public IScriptingContextProvider ScriptingContextProvider { get; set; }

		private void PageEditScriptWithDefaults_Load(object sender, EventArgs e)
		{
			textMakrosDropDown.ScriptingContextProvider = ScriptingContextProvider;
			textMakrosDropDown.Visible = ScriptingContextProvider != null;
			HideLeftPanelIfNoCustomActions();

			this.textBox1.Focus();
			this.textBox1.SelectionStart = this.textBox1.Text.Length;
			this.textBox1.SelectionLength = 0;
			this.textBox1.ScrollToCaret();
		}

		/// <summary>
		/// The drop-down reads the textbox state just before it opens, and the selection handler
		/// below writes the chosen expression back into the textbox.
		/// </summary>
		private void textMakrosDropDown_DropDownOpening(object sender, EventArgs e)
		{
			textMakrosDropDown.InitializeFromTextbox(textBox1);
		}

		private void textMakrosDropDown_ExpressionSelected(object sender, EventArgs e)
		{
			textMakrosDropDown.ApplyToTextbox(textBox1);
		}

		public string Text
		{
			get { return textBox1.Text; }
			set { textBox1.Text = value; }
		}


		/// <summary>
		/// If the stack panel holds no custom actions, the drop-down moves into the wizard's bottom
		/// panel and the left panel is hidden.
		/// </summary>
		private void HideLeftPanelIfNoCustomActions()
		{
            if (flowLayoutPanel1.Controls.Count > 0)
            {
                return;
            }

       
            // optisch besser, wenn der Dropdown-Button rechts wäre, als daneben
            textMakrosDropDown.Parent.Controls.Remove(textMakrosDropDown);
			// ParentWizard must already be set by the time Load runs.
			ParentWizard.PanelBottom.Controls.Add(textMakrosDropDown);
            textMakrosDropDown.Margin = new Padding(3, 3, 30, 3);


			panel1.Visible = false;
		}

		private void buttonDeleteAll_Click(object sender, EventArgs e)
		{
			textBox1.Clear();
		}

		private void toolStripButtonTextKleiner_Click(object sender, EventArgs e)
		{
			// Each click scales the font by 0.8 or 1.25, and these limits stop shrinking once the
			// size is below 4 and stop growing once it exceeds 30; for example, a 30-point font
			// still grows once, to 37.5.
			if (textBox1.Font.Size < 4)
			{
				return;
			}
			textBox1.Font = textBox1.Font.Scale(0.8f);
		}

		private void toolStripButtonTextGroesser_Click(object sender, EventArgs e)
		{
			if (textBox1.Font.Size > 30)
			{
				return;
			}
			textBox1.Font = textBox1.Font.Scale(1.25f);
		}

        /// <summary>
        /// Returns null when there is no provider or when evaluation left no CurrentException;
        /// otherwise it returns that exception's message.
        /// </summary>
        private string GetScriptError()
        {
            if (ScriptingContextProvider == null)
            {
                return null;
            }

            using (ScriptingManager scriptManager = new ScriptingManager())
            {
                scriptManager.Expression = this.textBox1.Text;
                using (var scriptingContextReceiver = ReceivedScriptingContextProvider.GetScriptingContext(ScriptingContextProvider))
                {
                    scriptManager.Eval(scriptingContextReceiver.ReceivedContext);
                    return scriptingContextReceiver.ReceivedContext.CurrentException?.Message;
                }
            }
        }

		protected override bool OnPageApply(WizardPage.ApplyReasons r)
		{
			string scriptError = GetScriptError();
			if (scriptError != null)
			{
				string text = "Skriptfehler";
				// Cancel is the default button, so pressing Enter keeps the user on the page;
				// choosing OK proceeds with the failing text.
				DialogResult res = MessageBox.Show(this, scriptError, text, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
				if (res == DialogResult.Cancel)
				{
					return false;
				}
			}

			return base.OnPageApply(r);
        }
    }
}
