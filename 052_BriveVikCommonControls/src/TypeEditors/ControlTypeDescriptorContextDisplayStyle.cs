/*
 * Adapts a WinForms control to ITypeDescriptorContextDisplayStyle, converting its font and colours
 * to BriveVik.Drawing types through FromGDI. With no control set, the properties fall back to the
 * WinForms default font and the system control-text and control colours. Alignment is always Near.
 */
namespace BriveVik.Common.Controls.TypeEditors
{
	using System.Windows.Forms;
  using BriveVik.Common.Graphics.TypeEditors.Attributes;

  ///<summary>
  /// Provides basic data to draw the current context.
  ///</summary>
	public class ControlTypeDescriptorContextDisplayStyle : ITypeDescriptorContextDisplayStyle
  {
		public ControlTypeDescriptorContextDisplayStyle()
		{}

    public ControlTypeDescriptorContextDisplayStyle(Control c)
    {
      Control = c;
    }

		/// <summary>
		/// May be null or replaced at any time, because every property reads it again on each get.
		/// </summary>
		public Control Control { get; set; }

		public BriveVik.Drawing.Font Font
		{
			get { return BriveVik.Drawing.Winforms.Extensions.FromGDI((Control == null) ? System.Windows.Forms.Control.DefaultFont : Control.Font); }
		}

		public BriveVik.Drawing.Color ForeColor
		{
			get { return  (Control == null) ? BriveVik.Drawing.SystemColors.ControlText : BriveVik.Drawing.Winforms.Extensions.FromGDI(Control.ForeColor); }
		}

		public BriveVik.Drawing.Color BackColor
		{
      get { return (Control == null) ? BriveVik.Drawing.SystemColors.Control : BriveVik.Drawing.Winforms.Extensions.FromGDI(Control.BackColor); }
		}

		public BriveVik.Drawing.StringAlignment Alignment
		{
			get { return BriveVik.Drawing.StringAlignment.Near; }
		}
  }
}
