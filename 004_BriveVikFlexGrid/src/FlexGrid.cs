/*
 * Derives a grid control from C1FlexGrid without adding any behavior of its own.
 */
using System.Windows.Forms;

namespace BriveVik.FlexGrid
{
	public class FlexGrid : C1.Win.C1FlexGrid.C1FlexGrid
	{
		public FlexGrid()
		{
		}
	}
}
