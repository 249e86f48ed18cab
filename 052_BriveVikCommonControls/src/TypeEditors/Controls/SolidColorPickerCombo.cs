/*
 * ColorPickerCombo restricted to solid brushes, starting at red.
 */
using System.ComponentModel;
using System.Drawing;

namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	/// <summary>
	/// Summary description for SolidColorPickerCombo.
	/// </summary>
	[ToolboxItem(false)]
	public class SolidColorPickerCombo : ColorPickerCombo
	{
		public SolidColorPickerCombo() : base()
		{
			AllowedBrushTypes = Common.Graphics.BrushTypes.Solid;
			Color = BriveVik.Drawing.Color.Red;
		}

		protected override void Dispose(bool disposing)
		{
			// The components container is disposed only on an explicit Dispose and only if it
			// exists, before the base cleanup runs.
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Vom Komponenten-Designer generierter Code
		private void InitializeComponent()
		{
			SuspendLayout();

			ResumeLayout(false);
		}
		#endregion
	}
}
