using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.UIElements;

namespace BriveVik.Common.Controls.UIElements
{
	/// <summary>
	/// Drop-down combo whose list is a TypeDescriptionList. Opening and closing are handled by
	/// ComboBoxDropDown.
	/// </summary>
	public class TypeDescriptionComboBoxFlat2 : ComboBoxDropDown
	{
		private System.ComponentModel.IContainer components;

		public TypeDescriptionComboBoxFlat2()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		protected override IDropDownControl CreateIDropDownControl()
		{
			// A new list is created on each call.
			return new TypeDescriptionList();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// TypeDescriptionComboBoxFlat2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "TypeDescriptionComboBoxFlat2";
			this.Size = new System.Drawing.Size(153, 35);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
