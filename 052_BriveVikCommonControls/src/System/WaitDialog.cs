/*
 * Makes PleaseWait available as WaitDialog in the System namespace, forwarding the window argument
 * to the base constructor.
 */
#region Using directives


#endregion

using BriveVik.Common.Controls.Dialogs;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace System
	{
	public class WaitDialog : PleaseWait
		{
		public WaitDialog( IWin32Window wnd )
			: base( wnd )
			{
			}
		}
	}
