/*
 * Declares a table cell content element that adds nothing to its base element's behavior.
 */
using BriveVik.Drawing;
using BriveVik.Data;

namespace BriveVik.WindowlessComponents.Special.Predefined.Table
{
	#region TableCellStaticContentElement
	public class TableCellStaticContentElement : TableCellBasicContentElement
	{
		public TableCellStaticContentElement()
		{
		}
	}
	#endregion
}
