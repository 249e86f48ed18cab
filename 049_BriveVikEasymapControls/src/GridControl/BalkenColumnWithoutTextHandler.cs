/*
 * Bar column variant that draws only the bar graphic and leaves the cell text out, because
 * DrawContent returns false here.
 */
using C1.Win.C1FlexGrid;

using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Easymap.Controls.GridControl
{
	public class BalkenColumnWithoutTextHandler : BalkenColumnHandlerBase
	{
		public BalkenColumnWithoutTextHandler()
		{
		}

		#region ToString
		public override string ToString()
		{
			return GridControl_Resources.BalkenOhneDaten;
		}
		#endregion

		protected override bool DrawContent { get { return false; } }
	}
}
