/*
 * Shows a modal confirmation form whose message is built from two captions, with a checkbox that
 * lets the user stop further prompts. The static ShowDialog is the only way in. If showAgain is
 * already false it returns OK without creating a form. Otherwise it sets both captions, shows the
 * form, and on OK writes the inverted checkbox state back into showAgain.
 */
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.UI.Dialogs
{
	/// <summary>
	/// Summary description for DlgAskSwitchMarkierungsebene.
	/// </summary>
	public class DlgAskSwitchMarkierungsebene : System.Windows.Forms.Form
	{
		private BriveVik.Common.Controls.Textfields.FormattableLabel label1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.CheckBox checkBoxDontShowAgain;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.ToolTip toolTip1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private string m_captionMarkierungsebene;
		private string m_captionPlanungssebene;
		/// <summary>
		/// The constructor is private, so instances come only from the static ShowDialog; the
		/// checkbox always starts unchecked.
		/// </summary>
		private DlgAskSwitchMarkierungsebene()
		{
			// Required designer support
			InitializeComponent();

            DontShowAgain = false;
		}

		/// <summary>
		/// Each caption setter re-renders the label. After the first assignment in ShowDialog the
		/// other caption is still null, and only the second call passes both values.
		/// </summary>
		private string CaptionMarkierungsebene
		{
			get { return m_captionMarkierungsebene; }
			set
			{
				m_captionMarkierungsebene = value;
				BuildMessage();
			}
		}
		private string CaptionPlanungsebene
		{
			get { return m_captionPlanungssebene; }
			set
			{
				m_captionPlanungssebene = value;
				BuildMessage();
			}
		}
		private void BuildMessage()
		{
			// The argument order is fixed: the Planungsebene caption first, then the
			// Markierungsebene caption.
			label1.SetParameters(m_captionPlanungssebene, m_captionMarkierungsebene);
		}

		private bool DontShowAgain
		{
			get { return checkBoxDontShowAgain.Checked; }
			set { checkBoxDontShowAgain.Checked = value; }
		}

		public static DialogResult ShowDialog(IWin32Window parent, string planungsebene, 
            string markierungsebene, ref bool showAgain)
		{
			// When the user has opted out earlier, nothing is shown and OK is returned as if
			// confirmed.
			if(showAgain == false)
				return DialogResult.OK;

			using var dlg = new DlgAskSwitchMarkierungsebene();
			dlg.CaptionMarkierungsebene = markierungsebene;
			dlg.CaptionPlanungsebene = planungsebene;
			DialogResult result = dlg.ShowDialog(parent);
			// The preference changes only on OK. Example: checkbox ticked and OK pressed gives
			// showAgain = false, so the next call returns OK at once. Cancel leaves showAgain
			// unchanged.
			if(result == DialogResult.OK)
				showAgain = !dlg.DontShowAgain;
			return result;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DlgAskSwitchMarkierungsebene));
			this.label1 = new BriveVik.Common.Controls.Textfields.FormattableLabel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.checkBoxDontShowAgain = new System.Windows.Forms.CheckBox();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Name = "label1";
			this.toolTip1.SetToolTip(this.label1, resources.GetString("label1.ToolTip"));
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BackColor = System.Drawing.SystemColors.Control;
			this.panel1.Controls.Add(this.checkBoxDontShowAgain);
			this.panel1.Controls.Add(this.btnCancel);
			this.panel1.Controls.Add(this.btnOK);
			this.panel1.Name = "panel1";
			this.toolTip1.SetToolTip(this.panel1, resources.GetString("panel1.ToolTip"));
			// 
			// checkBoxDontShowAgain
			// 
			resources.ApplyResources(this.checkBoxDontShowAgain, "checkBoxDontShowAgain");
			this.checkBoxDontShowAgain.Name = "checkBoxDontShowAgain";
			this.toolTip1.SetToolTip(this.checkBoxDontShowAgain, resources.GetString("checkBoxDontShowAgain.ToolTip"));
			this.checkBoxDontShowAgain.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.toolTip1.SetToolTip(this.btnCancel, resources.GetString("btnCancel.ToolTip"));
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Name = "btnOK";
			this.toolTip1.SetToolTip(this.btnOK, resources.GetString("btnOK.ToolTip"));
			this.btnOK.UseVisualStyleBackColor = true;
			// 
			// DlgAskSwitchMarkierungsebene
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.label1);
			this.Controls.Add(this.panel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DlgAskSwitchMarkierungsebene";
			this.ShowInTaskbar = false;
			this.toolTip1.SetToolTip(this, resources.GetString("$this.ToolTip"));
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
