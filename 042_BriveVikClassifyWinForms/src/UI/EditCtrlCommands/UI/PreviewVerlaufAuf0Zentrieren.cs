/*
 * Dialog that compares the current class colors with the colors after the zero-centering command,
 * drawing each set as a row of equal-width strips. The preview runs the command on a clone, so the
 * editor's Klassifizierung is untouched here. Command must be set before the form paints, since
 * both paint handlers dereference it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands.UI
{
	internal class PreviewVerlaufAuf0Zentrieren
		: Form
	{
		CmdVerlaufAuf0Zentrieren m_command;
		private IContainer components;
		private Label label1;
		private Panel panelAktuell;
		private Label label2;
		private Panel panel1;
		private Button btnCancel;
		private Button btnOk;

		public PreviewVerlaufAuf0Zentrieren()
		{
			this.InitializeComponent();
		}
		public CmdVerlaufAuf0Zentrieren Command
		{
			get
			{
				return this.m_command;
			}
			set
			{
				this.m_command = value;
			}
		}
		void PaintColors(Panel p, Klassifizierung k, Graphics g)
		{
			// Strip width uses integer division, so a 100-pixel panel with 3 classes gives
			// 33-pixel strips and leaves 1 pixel unpainted at the right.
			Rectangle r = new Rectangle(
				new Point(0, 0)
				, new Size(p.Width / k.Count, p.Height));
			for (int i = 0; i < k.Count; i++)
			{
				g.FillRectangle(k[i].farbe.ToGDI(true), r);
				r.Offset(r.Width, 0);
			}
		}

		private void panelAktuell_Paint(object sender, PaintEventArgs e)
		{
			PaintColors(panelAktuell, this.Command.EditCtrl.Klassifizierung, e.Graphics);
		}

		private void panel1_Paint(object sender, PaintEventArgs e)
		{
			// Cloning on every paint keeps repeated repaints from applying the command to already
			// changed data.
			Klassifizierung k = (Klassifizierung)this.Command.EditCtrl.Klassifizierung.Clone();
			CmdVerlaufAuf0Zentrieren.DoCommand(k, this.Command.Get0Klasse());
			PaintColors(panel1, k, e.Graphics);
		}

		private void PreviewVerlaufAuf0Zentrieren_Paint(object sender, PaintEventArgs e)
		{

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(PreviewVerlaufAuf0Zentrieren));
			this.label1 = new Label();
			this.panelAktuell = new Panel();
			this.label2 = new Label();
			this.panel1 = new Panel();
			this.btnCancel = new Button();
			this.btnOk = new Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// panelAktuell
			// 
			resources.ApplyResources(this.panelAktuell, "panelAktuell");
			this.panelAktuell.BorderStyle = BorderStyle.Fixed3D;
			this.panelAktuell.Name = "panelAktuell";
			this.panelAktuell.Paint += new PaintEventHandler(this.panelAktuell_Paint);
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// panel1
			// 
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.BorderStyle = BorderStyle.Fixed3D;
			this.panel1.Name = "panel1";
			this.panel1.Paint += new PaintEventHandler(this.panel1_Paint);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			// 
			// PreviewVerlaufAuf0Zentrieren
			// 
			this.AcceptButton = this.btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.panelAktuell);
			this.Controls.Add(this.label1);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PreviewVerlaufAuf0Zentrieren";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Paint += new PaintEventHandler(this.PreviewVerlaufAuf0Zentrieren_Paint);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

	}

}
