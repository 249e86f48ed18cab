using System;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Dialogs.WelcomeScreen
{
	partial class ListItemControl : UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			pictureBox = new System.Windows.Forms.PictureBox();
			lblDescription = new System.Windows.Forms.Label();
			lblTitle = new System.Windows.Forms.LinkLabel();
			((System.ComponentModel.ISupportInitialize)(pictureBox)).BeginInit();
			SuspendLayout();
			// 
			// pictureBox
			// 
			pictureBox.Dock = System.Windows.Forms.DockStyle.Left;
			pictureBox.Location = new System.Drawing.Point(0, 0);
			pictureBox.Name = "pictureBox";
			pictureBox.Size = new System.Drawing.Size(47, 40);
			pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			pictureBox.TabIndex = 0;
			pictureBox.TabStop = false;
			pictureBox.Click += new System.EventHandler(pictureBox_Click);
			// 
			// lblDescription
			// 
			lblDescription.AutoEllipsis = true;
			lblDescription.Dock = System.Windows.Forms.DockStyle.Fill;
			lblDescription.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			lblDescription.Location = new System.Drawing.Point(47, 21);
			lblDescription.Name = "lblDescription";
			lblDescription.Size = new System.Drawing.Size(347, 19);
			lblDescription.TabIndex = 2;
			lblDescription.Text = "lblDescription";
			lblDescription.Click += new System.EventHandler(pictureBox_Click);
			// 
			// lblTitle
			// 
			lblTitle.AutoEllipsis = true;
			lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
			lblTitle.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			lblTitle.LinkArea = new System.Windows.Forms.LinkArea(0, 255);
			lblTitle.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
			lblTitle.Location = new System.Drawing.Point(47, 0);
			lblTitle.Name = "lblTitle";
			lblTitle.Size = new System.Drawing.Size(347, 21);
			lblTitle.TabIndex = 3;
			lblTitle.TabStop = true;
			lblTitle.Text = "linkLabel1";
			lblTitle.UseCompatibleTextRendering = true;
			lblTitle.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(lblTitle_LinkClicked);
			// 
			// ListItemControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(lblDescription);
			Controls.Add(lblTitle);
			Controls.Add(pictureBox);
			Name = "ListItemControl";
			Size = new System.Drawing.Size(394, 40);
			((System.ComponentModel.ISupportInitialize)(pictureBox)).EndInit();
			ResumeLayout(false);
		}

		private PictureBox pictureBox;
		private Label lblDescription;
		private LinkLabel lblTitle;
	}
}
