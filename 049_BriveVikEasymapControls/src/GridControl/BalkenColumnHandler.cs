/*
 * Bar column handler that draws the shared bar graphic and then the cell's text on top of it,
 * because DrawContent returns true.
 */
using C1.Win.C1FlexGrid;

using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Easymap.Controls.GridControl
{
	public class BalkenColumnHandler : BalkenColumnHandlerBase
	{
		public BalkenColumnHandler()
		{
		}

		#region ToString
		public override string ToString()
		{
			return GridControl_Resources.BalkenMitDaten;
		}
		#endregion

		protected override bool DrawContent { get { return true; } }
	}
}
