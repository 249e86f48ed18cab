using System;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Dialogs.WelcomeScreen
{
	partial class LinkControl : UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			linkText = new System.Windows.Forms.LinkLabel();
			linkImage = new System.Windows.Forms.PictureBox();
			toolTip1 = new System.Windows.Forms.ToolTip(components);
			((System.ComponentModel.ISupportInitialize)(linkImage)).BeginInit();
			SuspendLayout();
			// 
			// linkText
			// 
			linkText.AutoEllipsis = true;
			linkText.Dock = System.Windows.Forms.DockStyle.Fill;
			linkText.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			linkText.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			linkText.LinkColor = System.Drawing.SystemColors.WindowText;
			linkText.Location = new System.Drawing.Point(20, 0);
			linkText.Name = "linkText";
			linkText.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
			linkText.Size = new System.Drawing.Size(307, 21);
			linkText.TabIndex = 1;
			linkText.TabStop = true;
			linkText.Text = "linkLabel1";
			linkText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			linkText.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(linkLabel1_LinkClicked);
			// 
			// linkImage
			// 
			linkImage.Cursor = System.Windows.Forms.Cursors.Hand;
			linkImage.Dock = System.Windows.Forms.DockStyle.Left;
			linkImage.Location = new System.Drawing.Point(0, 0);
			linkImage.Name = "linkImage";
			linkImage.Size = new System.Drawing.Size(20, 21);
			linkImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			linkImage.TabIndex = 3;
			linkImage.TabStop = false;
			linkImage.Click += new System.EventHandler(linkImage_Click);
			// 
			// LinkControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(linkText);
			Controls.Add(linkImage);
			MinimumSize = new System.Drawing.Size(16, 16);
			Name = "LinkControl";
			Size = new System.Drawing.Size(327, 21);
			((System.ComponentModel.ISupportInitialize)(linkImage)).EndInit();
			ResumeLayout(false);

		}

		#endregion

		private LinkLabel linkText;
		private PictureBox linkImage;
		private ToolTip toolTip1;
	}
}
