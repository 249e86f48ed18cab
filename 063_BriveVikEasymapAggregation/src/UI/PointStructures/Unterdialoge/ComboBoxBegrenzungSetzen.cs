/*
 * Empty internal class whose only constructor does nothing.
 */
using System.Windows.Forms;
using BriveVik.Common.Controls.HighDPI;


namespace BriveVik.Easymap.Aggregation.UI.PointStructures.Unterdialoge
{
  internal class ComboBoxBegrenzungSetzen
	{
		public ComboBoxBegrenzungSetzen()
		{
		}
	}
}
