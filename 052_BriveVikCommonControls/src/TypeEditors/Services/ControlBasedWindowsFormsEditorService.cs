using System;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.TypeEditors.Services
{
	public class ControlBasedWindowsFormsEditorService : System.Windows.Forms.Design.IWindowsFormsEditorService
	{
	}
}
