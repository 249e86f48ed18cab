/*
 * A solid color picker that also allows transparent brushes.
 */
using System.Windows.Forms;
using BriveVik.Common.Graphics;


namespace BriveVik.Common.Controls.TypeEditors.Controls
{
	public class SolidTransparentColorPicker : SolidColorPicker
	{
		public SolidTransparentColorPicker()
		{
		}


		protected override BrushTypes GetInitialAllowedBrushTypes()
		{
			return ( BrushTypes.Solid | BrushTypes.Transparent );
		}


		public override bool ShowEffectsButton
		{
			get
			{
				// Returning a constant replaces any base value, so the effects button is always
				// shown.
				return true;
			}
		}
	}
}
