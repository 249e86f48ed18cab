/*
 * Shows RTF content in a read-only rich text box on a single-page dialog, with the dialog's RTF
 * property forwarding to the page. The page logs a telemetry action when activated and passes
 * clicked links to Process.Start.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Services;
using BriveVik.Common.Logging;

namespace BriveVik.Easymap.App.Dialogs.AppInfo
{
	public class RTFInfoDialog	:	SimpleDialog
	{
		private RTFInfoPage m_Page;

		public RTFInfoDialog()
		{
			//
			// Requerido para el diseñador
			//
			InitializeComponent();

			// The page is created only outside design mode, so RTF works only on instances created
			// at runtime.
			if (!DesignMode)
			{
				m_Page = new RTFInfoPage();
				this.AddPage(m_Page);
			}
		}

		public string RTF
		{
			get => m_Page.RTF;
			set => m_Page.RTF = value;
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RTFInfoDialog));
			this.SuspendLayout();
			// 
			// RTFInfoDialog
			// 
			this.AccessibleDescription = null;
			this.AccessibleName = null;
			resources.ApplyResources(this, "$this");
			this.BackgroundImage = null;
			this.Font = null;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.MaximizeBox = true;
			this.MinimizeBox = true;
			this.Name = "RTFInfoDialog";
			this.ShowCancelButton = false;
			this.ShowIcon = true;
			this.Title = null;
			this.ResumeLayout(false);
		}
	}
	/// <summary>
	/// Summary description for RTFInfoPage.
	/// </summary>
	public class RTFInfoPage	:	BriveVik.Common.Controls.Wizard.WizardPage
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private System.Windows.Forms.RichTextBox richTextBox1;

		public RTFInfoPage()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();

			// Each activation of the page logs one telemetry action.
			PageActivating += new EventHandler(RTFInfoPage_PageActivating);
		}

		private void RTFInfoPage_PageActivating(object sender, EventArgs e)
		{
			//
			// Telemetry: Open LicenseInfo
			//
			Telemetry.LogAction("LicenseInfo");
		}

		public string RTF
		{
			get	=> richTextBox1.Rtf;
			set => richTextBox1.Rtf = value;
		}

		private void richTextBox1_LinkClicked(object sender, LinkClickedEventArgs e)
		{
			try
			{
				// The link text goes straight to Process.Start; any exception is shown to the user
				// instead of escaping the event handler.
				System.Diagnostics.Process.Start(e.LinkText);
			}
			catch(Exception ex)
			{
				TraceHelper.DisplayError(this.ToIWindow(), ex);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RTFInfoPage));
			this.richTextBox1 = new System.Windows.Forms.RichTextBox();
			this.SuspendLayout();
			// 
			// richTextBox1
			// 
			this.richTextBox1.BackColor = System.Drawing.SystemColors.Window;
			this.richTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			resources.ApplyResources(this.richTextBox1, "richTextBox1");
			this.richTextBox1.Name = "richTextBox1";
			this.richTextBox1.ReadOnly = true;
			this.richTextBox1.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.richTextBox1_LinkClicked);
			// 
			// RTFInfoPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.richTextBox1);
			this.ForeColor = System.Drawing.SystemColors.WindowText;
			this.Name = "RTFInfoPage";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
