/*
 * User control that shows a single drop-down button on a tool strip and forwards its data source,
 * descriptor, selection and selection event to that button. The constructor pins the control's
 * height to the strip's height. It sizes the button to the strip width minus a DPI-scaled margin,
 * and the Resize handler repeats that width calculation.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.UIElements
{
	using Size = System.Drawing.Size;

	public class TypeDescriptionButton : UserControl
	{
		private IContainer components;
		private BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip toolStrip1;
		private TypeDescriptionToolStripButton dropDownButton;

		public TypeDescriptionButton()
		{
			InitializeComponent();
			
			// Equal minimum and maximum heights lock the control to the strip's height, so only
			// the width can change, between 25 DPI-scaled pixels and 10000.
			MinimumSize = new Size(this.GetDpiAware(25), toolStrip1.Height);
			MaximumSize = new Size(10000, toolStrip1.Height);
			Size = new Size(DefaultSize.Width, toolStrip1.Height);
			dropDownButton.Width = toolStrip1.Width - this.GetDpiAware(5);
		}

		/// <summary>
		/// These are runtime values held by the button, so they are hidden from designer
		/// serialization.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public System.Collections.IEnumerable DataSource
		{
			get { return dropDownButton.DataSource; }
			set { dropDownButton.DataSource = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UITypeDescriptor Descriptor
		{
			get { return dropDownButton.Descriptor; }
			set { dropDownButton.Descriptor = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object SelectedItem
		{
			get { return dropDownButton.SelectedItem; }
			set { dropDownButton.SelectedItem = value; }
		}
		public event EventHandler SelectedItemChanged
		{
			add { dropDownButton.SelectedItemChanged += value; }
			remove { dropDownButton.SelectedItemChanged -= value; }
		}

		private void TypeDescriptionButton_Resize(object sender, EventArgs e)
		{
			dropDownButton.Width = toolStrip1.Width - this.GetDpiAware(5);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
			// After base disposal the button's data source and descriptor are set to null,
			// releasing its references to them.
			DataSource = null;
			Descriptor = null;
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.toolStrip1 = new BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip();
			this.dropDownButton = new TypeDescriptionToolStripButton();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			this.toolStrip1.CanOverflow = false;
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.dropDownButton});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(246, 25);
			this.toolStrip1.Stretch = true;
			this.toolStrip1.TabIndex = 0;
			// 
			// dropDownButton
			// 
			this.dropDownButton.AutoSize = false;
			this.dropDownButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.dropDownButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.dropDownButton.Name = "dropDownButton";
			this.dropDownButton.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			this.dropDownButton.ShowSelection = true;
			this.dropDownButton.Size = new System.Drawing.Size(193, 22);
			this.dropDownButton.Text = null;
			this.dropDownButton.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// TypeDescriptionButton
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStrip1);
			this.Name = "TypeDescriptionButton";
			this.Size = new System.Drawing.Size(246, 125);
			this.Resize += new System.EventHandler(this.TypeDescriptionButton_Resize);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
