/*
 * A small fixed window with two text lines, a progress bar and a cancel button. ShowProgress and
 * ShowCancel hide the bar or the button, and UpdateLayout then shrinks the window to just below
 * the lowest visible control. A click on cancel disables the button and raises CancelClicked; the
 * next UpdateLayout enables it again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Dialogs
{
	/// <summary>
	/// Kleines Fenster mit Aktionstext, zweiter Zeile, Fortschrittsbalken und Abbrechen-Schaltfläche.
	/// </summary>
	public class ProgressDlg : Form
	{
		private Label labelAction;
		private Label labelAction2;
		private ProgressBar progressBar;
		private Button btnCancel;
		private bool m_showCancel = true;
		private bool m_showProgress = true;

		/// <summary>
		/// Raised when the user presses the cancel button.
		/// </summary>
		public event EventHandler CancelClicked;

		public ProgressDlg()
		{
			InitializeComponent();
			UpdateLayout();
		}

		private void InitializeComponent()
		{
			this.labelAction = new Label();
			this.labelAction2 = new Label();
			this.progressBar = new ProgressBar();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// labelAction
			// 
			this.labelAction.AutoEllipsis = true;
			this.labelAction.Location = new Point(12, 12);
			this.labelAction.Name = "labelAction";
			this.labelAction.Size = new Size(336, 18);
			this.labelAction.Text = "Bitte warten...";
			// 
			// labelAction2
			// 
			this.labelAction2.AutoEllipsis = true;
			this.labelAction2.Location = new Point(12, 32);
			this.labelAction2.Name = "labelAction2";
			this.labelAction2.Size = new Size(336, 18);
			// 
			// progressBar
			// 
			this.progressBar.Location = new Point(12, 56);
			this.progressBar.Maximum = 1000;
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new Size(336, 16);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new Point(273, 80);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.Text = "Abbrechen";
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			// 
			// ProgressDlg
			// 
			this.ClientSize = new Size(360, 112);
			this.ControlBox = false;
			this.Controls.Add(this.labelAction);
			this.Controls.Add(this.labelAction2);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressDlg";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Bitte warten";
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Erste Textzeile.
		/// </summary>
		public string ActionText
		{
			get { return labelAction.Text; }
			set { labelAction.Text = value ?? ""; }
		}

		/// <summary>
		/// Zweite Textzeile, leer wenn null.
		/// </summary>
		public string ActionText2
		{
			get { return labelAction2.Text; }
			set { labelAction2.Text = value ?? ""; }
		}

		/// <summary>
		/// Fortschritt in Prozent (0..100).
		/// </summary>
		public float PercentReady
		{
			get { return progressBar.Value / 10f; }
			set
			{
				// The bar runs from 0 to 1000, so it stores tenths of a percent. For example,
				// 37.25 becomes 372.5, which rounds to 372, and the getter returns 37.2. A value
				// of 150 is clamped to 1000, and -5 to 0.
				int v = (int)Math.Round(Math.Max(0, Math.Min(100, value)) * 10);
				progressBar.Value = v;
			}
		}

		public bool ShowProgress
		{
			get { return m_showProgress; }
			set
			{
				m_showProgress = value;
				UpdateLayout();
			}
		}

		public bool ShowCancel
		{
			get { return m_showCancel; }
			set
			{
				m_showCancel = value;
				UpdateLayout();
			}
		}

		private void UpdateLayout()
		{
			progressBar.Visible = m_showProgress;
			btnCancel.Visible = m_showCancel;
			btnCancel.Enabled = true;
			// Example: cancel hidden but bar shown gives 56 + 16 = 72, so the client height
			// becomes 81. With both shown it is 80 + 23 + 9 = 112.
			int bottom = m_showCancel ? btnCancel.Bottom : (m_showProgress ? progressBar.Bottom : labelAction2.Bottom);
			ClientSize = new Size(ClientSize.Width, bottom + 9);
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			btnCancel.Enabled = false;
			CancelClicked?.Invoke(this, EventArgs.Empty);
		}
	}
}
