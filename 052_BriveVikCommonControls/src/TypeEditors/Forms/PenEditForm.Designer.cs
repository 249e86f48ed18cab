using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.TypeEditors.Forms
{
	partial class PenEditForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label2;
		private BriveVik.Common.Controls.TypeEditors.Controls.PatternCombo patternCombo1;
		private System.Windows.Forms.NumericUpDown numericUpDown1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private System.Windows.Forms.PictureBox pictureBox3;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.HScrollBar scrollTransparenz1;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PenEditForm));
			panel1 = new System.Windows.Forms.Panel();
			label1 = new System.Windows.Forms.Label();
			button1 = new System.Windows.Forms.Button();
			groupBox2 = new System.Windows.Forms.GroupBox();
			pictureBox3 = new System.Windows.Forms.PictureBox();
			pictureBox2 = new System.Windows.Forms.PictureBox();
			pictureBox1 = new System.Windows.Forms.PictureBox();
			scrollTransparenz1 = new System.Windows.Forms.HScrollBar();
			numericUpDown1 = new System.Windows.Forms.NumericUpDown();
			label3 = new System.Windows.Forms.Label();
			patternCombo1 = new BriveVik.Common.Controls.TypeEditors.Controls.PatternCombo();
			label2 = new System.Windows.Forms.Label();
			buttonOK = new System.Windows.Forms.Button();
			buttonCancel = new System.Windows.Forms.Button();
			colorDialog1 = new System.Windows.Forms.ColorDialog();
			groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(pictureBox3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(numericUpDown1)).BeginInit();
			SuspendLayout();
			// 
			// panel1
			// 
			panel1.AccessibleDescription = null;
			panel1.AccessibleName = null;
			resources.ApplyResources(panel1, "panel1");
			panel1.BackgroundImage = null;
			panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			panel1.Font = null;
			panel1.Name = "panel1";
			panel1.Paint += new System.Windows.Forms.PaintEventHandler(panel1_Paint);
			// 
			// label1
			// 
			label1.AccessibleDescription = null;
			label1.AccessibleName = null;
			resources.ApplyResources(label1, "label1");
			label1.Font = null;
			label1.Name = "label1";
			// 
			// button1
			// 
			button1.AccessibleDescription = null;
			button1.AccessibleName = null;
			resources.ApplyResources(button1, "button1");
			button1.BackgroundImage = null;
			button1.Font = null;
			button1.Name = "button1";
			button1.UseVisualStyleBackColor = true;
			button1.Click += new System.EventHandler(button1_Click);
			// 
			// groupBox2
			// 
			groupBox2.AccessibleDescription = null;
			groupBox2.AccessibleName = null;
			resources.ApplyResources(groupBox2, "groupBox2");
			groupBox2.BackgroundImage = null;
			groupBox2.Controls.Add(pictureBox3);
			groupBox2.Controls.Add(pictureBox2);
			groupBox2.Controls.Add(pictureBox1);
			groupBox2.Controls.Add(scrollTransparenz1);
			groupBox2.Controls.Add(numericUpDown1);
			groupBox2.Controls.Add(label3);
			groupBox2.Controls.Add(patternCombo1);
			groupBox2.Controls.Add(label2);
			groupBox2.Controls.Add(button1);
			groupBox2.Controls.Add(label1);
			groupBox2.Controls.Add(panel1);
			groupBox2.Font = null;
			groupBox2.Name = "groupBox2";
			groupBox2.TabStop = false;
			// 
			// pictureBox3
			// 
			pictureBox3.AccessibleDescription = null;
			pictureBox3.AccessibleName = null;
			resources.ApplyResources(pictureBox3, "pictureBox3");
			pictureBox3.BackgroundImage = null;
			pictureBox3.Font = null;
			pictureBox3.ImageLocation = null;
			pictureBox3.Name = "pictureBox3";
			pictureBox3.TabStop = false;
			// 
			// pictureBox2
			// 
			pictureBox2.AccessibleDescription = null;
			pictureBox2.AccessibleName = null;
			resources.ApplyResources(pictureBox2, "pictureBox2");
			pictureBox2.BackgroundImage = null;
			pictureBox2.Font = null;
			pictureBox2.ImageLocation = null;
			pictureBox2.Name = "pictureBox2";
			pictureBox2.TabStop = false;
			// 
			// pictureBox1
			// 
			pictureBox1.AccessibleDescription = null;
			pictureBox1.AccessibleName = null;
			resources.ApplyResources(pictureBox1, "pictureBox1");
			pictureBox1.BackgroundImage = null;
			pictureBox1.Font = null;
			pictureBox1.ImageLocation = null;
			pictureBox1.Name = "pictureBox1";
			pictureBox1.TabStop = false;
			// 
			// scrollTransparenz1
			// 
			scrollTransparenz1.AccessibleDescription = null;
			scrollTransparenz1.AccessibleName = null;
			resources.ApplyResources(scrollTransparenz1, "scrollTransparenz1");
			scrollTransparenz1.BackgroundImage = null;
			scrollTransparenz1.Font = null;
			scrollTransparenz1.LargeChange = 16;
			scrollTransparenz1.Maximum = 255 + 16 - 1;
			scrollTransparenz1.Name = "scrollTransparenz1";
			scrollTransparenz1.Scroll += new System.Windows.Forms.ScrollEventHandler(scrollTransparenz1_Scroll);
			// 
			// numericUpDown1
			// 
			numericUpDown1.AccessibleDescription = null;
			numericUpDown1.AccessibleName = null;
			resources.ApplyResources(numericUpDown1, "numericUpDown1");
			numericUpDown1.Font = null;
			numericUpDown1.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
			numericUpDown1.Name = "numericUpDown1";
			numericUpDown1.ValueChanged += new System.EventHandler(numericUpDown1_ValueChanged);
			// 
			// label3
			// 
			label3.AccessibleDescription = null;
			label3.AccessibleName = null;
			resources.ApplyResources(label3, "label3");
			label3.Font = null;
			label3.Name = "label3";
			// 
			// patternCombo1
			// 
			patternCombo1.AccessibleDescription = null;
			patternCombo1.AccessibleName = null;
			resources.ApplyResources(patternCombo1, "patternCombo1");
			patternCombo1.BackgroundImage = null;
			patternCombo1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			patternCombo1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			patternCombo1.Font = null;
			patternCombo1.FormattingEnabled = true;
			patternCombo1.Name = "patternCombo1";
			patternCombo1.SelectedIndexChanged += new System.EventHandler(patternCombo1_SelectedIndexChanged);
			// 
			// label2
			// 
			label2.AccessibleDescription = null;
			label2.AccessibleName = null;
			resources.ApplyResources(label2, "label2");
			label2.Font = null;
			label2.Name = "label2";
			// 
			// buttonOK
			// 
			buttonOK.AccessibleDescription = null;
			buttonOK.AccessibleName = null;
			resources.ApplyResources(buttonOK, "buttonOK");
			buttonOK.BackgroundImage = null;
			buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			buttonOK.Font = null;
			buttonOK.Name = "buttonOK";
			buttonOK.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			buttonCancel.AccessibleDescription = null;
			buttonCancel.AccessibleName = null;
			resources.ApplyResources(buttonCancel, "buttonCancel");
			buttonCancel.BackgroundImage = null;
			buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			buttonCancel.Font = null;
			buttonCancel.Name = "buttonCancel";
			buttonCancel.UseVisualStyleBackColor = true;
			// 
			// PenEditForm
			// 
			AcceptButton = buttonOK;
			CancelButton = buttonCancel;
			AccessibleDescription = null;
			AccessibleName = null;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackgroundImage = null;
			Controls.Add(buttonCancel);
			Controls.Add(buttonOK);
			Controls.Add(groupBox2);
			Font = null;
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			Icon = null;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "PenEditForm";
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(pictureBox3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(numericUpDown1)).EndInit();
			ResumeLayout(false);
		}

		#endregion
	}
}
