/*
 * Declares a type that takes all of its behavior from PleaseWaitSuspend and adds nothing of its
 * own.
 */
using System.Windows.Forms;
using static BriveVik.Common.Resources;

namespace BriveVik.Common.Controls.Dialogs
{
	public class ProgressSuspend : PleaseWaitSuspend
	{
		public ProgressSuspend()
		{
		}
	}
}
