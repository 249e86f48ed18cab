using System;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.PropertyEditors
{
	public class SettingsGrid : UserControl
	{
	}
}
