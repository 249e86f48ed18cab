/*
 * Edits two values from 0 to 1 through two track bars that run from 0 to 255 and start at 128. The
 * properties convert between the two scales.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Classify.WinForms.UI
{
    /// <summary>
    /// Dialog für Helligkeit und Sättigung der diskreten Farben (Werte 0 bis 1).
    /// </summary>
    public class DlgDiscreteColors : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label labelHelligkeit;
        private System.Windows.Forms.TrackBar trackBarHelligkeit;
        private System.Windows.Forms.Label labelSättigung;
        private System.Windows.Forms.TrackBar trackBarSättigung;
        private System.Windows.Forms.Button OK;
        private System.Windows.Forms.Button Abbrechen;

        public DlgDiscreteColors()
        {
            InitializeComponent();
            Icon = BriveVik.Common.AppHelper.ApplicationIcon.Icon;
        }

        public float Helligkeit
        {
            // Dividing by 255 makes the starting value 128 read back as about 0.502.
            get { return trackBarHelligkeit.Value / 255.0f; }
            set { trackBarHelligkeit.Value = ToTrackValue(value); }
        }

        public float Sättigung
        {
            get { return trackBarSättigung.Value / 255.0f; }
            set { trackBarSättigung.Value = ToTrackValue(value); }
        }

        private static int ToTrackValue(float f)
        {
            // Scales, rounds and clamps. For example, 0.5 gives 127.5, which Math.Round rounds to
            // the even 128, and 1.2 gives 306, which is clamped to 255, so TrackBar.Value is never
            // out of range.
            return Math.Max(0, Math.Min(255, (int)Math.Round(f * 255.0f)));
        }

        private void InitializeComponent()
        {
            this.labelHelligkeit = new System.Windows.Forms.Label();
            this.trackBarHelligkeit = new System.Windows.Forms.TrackBar();
            this.labelSättigung = new System.Windows.Forms.Label();
            this.trackBarSättigung = new System.Windows.Forms.TrackBar();
            this.OK = new System.Windows.Forms.Button();
            this.Abbrechen = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelHelligkeit
            // 
            this.labelHelligkeit.AutoSize = true;
            this.labelHelligkeit.Location = new System.Drawing.Point(12, 15);
            this.labelHelligkeit.Text = "Helligkeit:";
            // 
            // trackBarHelligkeit
            // 
            this.trackBarHelligkeit.Location = new System.Drawing.Point(90, 10);
            this.trackBarHelligkeit.Size = new System.Drawing.Size(220, 45);
            this.trackBarHelligkeit.Maximum = 255;
            this.trackBarHelligkeit.TickFrequency = 16;
            this.trackBarHelligkeit.Value = 128;
            // 
            // labelSättigung
            // 
            this.labelSättigung.AutoSize = true;
            this.labelSättigung.Location = new System.Drawing.Point(12, 65);
            this.labelSättigung.Text = "Sättigung:";
            // 
            // trackBarSättigung
            // 
            this.trackBarSättigung.Location = new System.Drawing.Point(90, 60);
            this.trackBarSättigung.Size = new System.Drawing.Size(220, 45);
            this.trackBarSättigung.Maximum = 255;
            this.trackBarSättigung.TickFrequency = 16;
            this.trackBarSättigung.Value = 128;
            // 
            // OK
            // 
            this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OK.Location = new System.Drawing.Point(154, 115);
            this.OK.Size = new System.Drawing.Size(75, 23);
            this.OK.Text = "OK";
            // 
            // Abbrechen
            // 
            this.Abbrechen.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Abbrechen.Location = new System.Drawing.Point(235, 115);
            this.Abbrechen.Size = new System.Drawing.Size(75, 23);
            this.Abbrechen.Text = "Abbrechen";
            // 
            // DlgDiscreteColors
            // 
            this.AcceptButton = this.OK;
            this.CancelButton = this.Abbrechen;
            this.ClientSize = new System.Drawing.Size(322, 150);
            this.Controls.Add(this.labelHelligkeit);
            this.Controls.Add(this.trackBarHelligkeit);
            this.Controls.Add(this.labelSättigung);
            this.Controls.Add(this.trackBarSättigung);
            this.Controls.Add(this.OK);
            this.Controls.Add(this.Abbrechen);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Diskrete Farben";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
