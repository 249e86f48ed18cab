/*
 * Reuses the brush editor for alpha only: it allows only solid and null brushes and locks the
 * color picker to gray, so Alpha reads and writes the alpha of a gray solid brush.
 */
using System.Drawing;
using BriveVik.Common.Graphics;
using BriveVik.Theming.Winforms;
using BriveVik.Common.Controls.TypeEditors.Forms;


namespace BriveVik.Common.Controls.TypeEditors.Forms
{
	public class TransparencyOnlyEditForm : BrushEditForm
	{
		public TransparencyOnlyEditForm()
		{
			AllowedTypes = BrushTypes.Solid | BrushTypes.Null;
			solidColorPickerComboSolid.Enabled = false;
			solidColorPickerComboSolid.Color = BriveVik.Drawing.Color.Gray;
		}

		public int Alpha
		{
			get { return ((BriveVik.Drawing.SolidBrush)Pinsel).Color.A; }
			set { Pinsel = new BriveVik.Drawing.SolidBrush(BriveVik.Drawing.Color.FromArgb(value, BriveVik.Drawing.Color.Gray)); }
		}
	}
}
