using System.Windows.Forms;

namespace BriveVik.Common.Utilities.UI_Helper.DummyWindows
{
	/// <summary>
	/// Übergibt ein Nachricht von einem Dummy-Control an einen Überwacher (Handler)
	/// </summary>
	public delegate void MessageEventHandler(object Sender, ref Message msg, ref bool Handled);

}
