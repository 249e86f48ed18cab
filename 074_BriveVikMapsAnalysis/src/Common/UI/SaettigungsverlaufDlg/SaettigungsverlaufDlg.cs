/*
 * A fixed-size dialog with two percent spinners (0 to 100, one decimal), which the two brightness
 * properties convert to and from the 0..1 range. OK and Cancel close it with the matching dialog
 * result.
 */
using System;
using System.Windows.Forms;

namespace BriveVik.Maps.Analysis.Common.UI.SaettigungsverlaufDlg
{
	/// <summary>
	/// Asks for the brightness at the start and at the end of a grey ramp (Sättigungsverlauf).
	/// Both values run from 0 (black) to 1 (white); the dialog shows them in percent.
	/// </summary>
	public class SaettigungsverlaufDlg : Form
	{
		private Label lblVon;
		private Label lblNach;
		private NumericUpDown numVon;
		private NumericUpDown numNach;
		private Button btnOK;
		private Button btnCancel;

		public SaettigungsverlaufDlg()
		{
			InitializeComponent();
		}

		/// <summary>Helligkeit am Anfang des Verlaufs (0..1).</summary>
		public float HelligkeitVon
		{
			get { return (float)numVon.Value / 100f; }
			set { numVon.Value = ToPercent(value); }
		}

		/// <summary>Helligkeit am Ende des Verlaufs (0..1).</summary>
		public float HelligkeitNach
		{
			get { return (float)numNach.Value / 100f; }
			set { numNach.Value = ToPercent(value); }
		}

		/// <summary>
		/// Treats NaN as 0, clamps to 0..1 and rounds to one decimal, so the value fits the
		/// spinner's range and precision. For example, 0.4567 becomes 45.7 and reads back as 0.457,
		/// while 1.3 becomes 100.
		/// </summary>
		private static decimal ToPercent(float value)
		{
			if (float.IsNaN(value)) value = 0f;
			return (decimal)Math.Round(Math.Max(0f, Math.Min(1f, value)) * 100f, 1);
		}

		private void InitializeComponent()
		{
			this.lblVon = new Label();
			this.lblNach = new Label();
			this.numVon = new NumericUpDown();
			this.numNach = new NumericUpDown();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			((System.ComponentModel.ISupportInitialize)(this.numVon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numNach)).BeginInit();
			this.SuspendLayout();

			this.lblVon.AutoSize = true;
			this.lblVon.Location = new System.Drawing.Point(12, 16);
			this.lblVon.Text = "Helligkeit von (%):";

			this.numVon.DecimalPlaces = 1;
			this.numVon.Location = new System.Drawing.Point(150, 12);
			this.numVon.Size = new System.Drawing.Size(80, 20);
			this.numVon.Minimum = 0;
			this.numVon.Maximum = 100;

			this.lblNach.AutoSize = true;
			this.lblNach.Location = new System.Drawing.Point(12, 46);
			this.lblNach.Text = "Helligkeit bis (%):";

			this.numNach.DecimalPlaces = 1;
			this.numNach.Location = new System.Drawing.Point(150, 42);
			this.numNach.Size = new System.Drawing.Size(80, 20);
			this.numNach.Minimum = 0;
			this.numNach.Maximum = 100;

			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(74, 80);
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.Text = "OK";

			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(155, 80);
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.Text = "Abbrechen";

			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(244, 115);
			this.Controls.Add(this.lblVon);
			this.Controls.Add(this.numVon);
			this.Controls.Add(this.lblNach);
			this.Controls.Add(this.numNach);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.Text = "Sättigungsverlauf";
			((System.ComponentModel.ISupportInitialize)(this.numVon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numNach)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
