using System;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.DataGridView
{
	public class DataGridViewContextMenu : ContextMenuStrip
	{
	}
}
