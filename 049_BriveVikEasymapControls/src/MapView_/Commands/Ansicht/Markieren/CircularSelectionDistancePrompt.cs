/*
 * Modal dialog for a circle radius between 0 and 100,000,000; Enter or OK returns OK, Escape or
 * Cancel returns Cancel, and the caller then reads Radius.
 */
using System;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.MapView_.Commands.Ansicht.Markieren
{
	/// <summary>
	/// Asks for the radius of a circular selection (plain circle mode, without the pro
	/// surroundings settings). OK takes the entered radius, Cancel cancels the selection.
	/// </summary>
	public class CircularSelectionDistancePrompt : Form
	{
		private Label lblRadius;
		private NumericUpDown numRadius;
		private Button btnOK;
		private Button btnCancel;

		public CircularSelectionDistancePrompt()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Radius of the circle in metres.
		/// </summary>
		public float Radius
		{
			get { return (float)numRadius.Value; }
			// Clamped first because NumericUpDown throws outside Minimum..Maximum; -5 becomes 0.
			set { numRadius.Value = Math.Max(numRadius.Minimum, Math.Min(numRadius.Maximum, (decimal)value)); }
		}

		private void InitializeComponent()
		{
			this.lblRadius = new System.Windows.Forms.Label();
			this.numRadius = new System.Windows.Forms.NumericUpDown();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numRadius)).BeginInit();
			this.SuspendLayout();
			// 
			// lblRadius
			// 
			this.lblRadius.AutoSize = true;
			this.lblRadius.Location = new System.Drawing.Point(12, 15);
			this.lblRadius.Name = "lblRadius";
			this.lblRadius.Text = "Radius (m):";
			// 
			// numRadius
			// 
			this.numRadius.DecimalPlaces = 0;
			this.numRadius.Location = new System.Drawing.Point(100, 12);
			this.numRadius.Maximum = new decimal(new int[] { 100000000, 0, 0, 0 });
			this.numRadius.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
			this.numRadius.Name = "numRadius";
			this.numRadius.Size = new System.Drawing.Size(140, 20);
			this.numRadius.TabIndex = 0;
			this.numRadius.ThousandsSeparator = true;
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(84, 48);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(165, 48);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Abbrechen";
			// 
			// CircularSelectionDistancePrompt
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(252, 83);
			this.Controls.Add(this.lblRadius);
			this.Controls.Add(this.numRadius);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CircularSelectionDistancePrompt";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Umkreis";
			((System.ComponentModel.ISupportInitialize)(this.numRadius)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
