/*
 * Creates a native window as soon as it is constructed, so its messages reach ProcessMessage
 * handlers. The window caption is the application's product name and version plus a
 * caller-supplied suffix, and disposing destroys the handle.
 */
using System;
using System.Windows.Forms;

namespace BriveVik.Common.Utilities.UI_Helper.DummyWindows
{
	/// <summary>
	/// Zusammenfassung für DummyWindowWithMessages.
	/// </summary>
	public class DummyWindowWithMessages : NativeWindowWithMessages, IDisposable
	{
		#region Konstruktoren ------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// With the empty suffix the caption is just the product name followed by the version.
		/// </summary>
		public DummyWindowWithMessages() : this("") {}		

		public DummyWindowWithMessages(String Name)
		{
			CreateParams cp = new CreateParams();
			cp.Caption = GetWindowName(Name);
            _WindowName = cp.Caption;
			CreateHandle(cp);
		}	
		#endregion Konstruktoren ------------------------------------------------------------------------------------------------------------------------

		#region Method ------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Plain concatenation with no separator, e.g. product "App", version "1.0" and name "Main"
		/// give "App1.0Main".
		/// </summary>
		public static String GetWindowName(String Name)
		{
			return Application.ProductName+Application.ProductVersion+Name;
		}
		#endregion Method ------------------------------------------------------------------------------------------------------------------------


        private string _WindowName;
        public string WindowName { get { return _WindowName; } }

		#region IDisposable Member ------------------------------------------------------------------------------------------------------------------------
		/// <summary>
		/// Checks the handle first, so a second Dispose, or one after the handle is gone, skips
		/// DestroyHandle.
		/// </summary>
		public void Dispose()
		{
			if(Handle != IntPtr.Zero)
				DestroyHandle();
		}
		#endregion IDisposable Member ------------------------------------------------------------------------------------------------------------------------
	}
}
