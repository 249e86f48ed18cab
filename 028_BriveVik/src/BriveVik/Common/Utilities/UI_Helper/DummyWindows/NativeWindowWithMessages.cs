/*
 * When there are ProcessMessage subscribers, each window message goes to them first, and default
 * window processing runs only if none of them sets Handled to true.
 */
using System;
using System.Windows.Forms;

namespace BriveVik.Common.Utilities.UI_Helper.DummyWindows
{
	public delegate void MessageEventHandler( Object sender, ref Message m, ref Boolean Handled );

	/// <summary>
	/// Zusammenfassung für NativeWindowWithMessages.
	/// </summary>
	public class NativeWindowWithMessages : NativeWindow
	{ 
		public event MessageEventHandler		ProcessMessage = null;

		protected override void WndProc( ref Message m )
		{
			if(ProcessMessage != null)
			{
				bool Handled = false;
				ProcessMessage(this, ref m, ref Handled);
				if(!Handled) base.WndProc(ref m);
			}
			else
				base.WndProc (ref m);
		}
	}
}
