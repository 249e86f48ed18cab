using System.Windows.Forms;
using BriveVik.Common.UIElements;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Controls.Properties;

namespace BriveVik.Common.Controls.Dialogs
{
	internal static class PleaseWaitDialog
	{
		/// <summary>
		/// Passes straight through to the shared progress dialog; the value is in milliseconds.
		/// </summary>
		public static int WaitTime { get => ProgressDialog.WaitTime; set => ProgressDialog.WaitTime = value; }
		public static bool Showing => ProgressDialog.Showing;

		/// <summary>
		/// This shows a progress dialogue without a cancel button so the user sees how busy it is.
		/// Don't forget that <see cref="ProgressDialog.WaitTime"/> can be set in milliseconds.
		/// </summary>
		public static bool Show(IWin32Window owner, string messageText = null)
		{
			// Null and empty text both fall back to the resource message.
			if (string.IsNullOrEmpty(messageText))
				{
				messageText = Resources.BitteWarten;
				}

			// Cleared on every call because the setting is shared and an earlier caller may have
			// turned the cancel button on.
			ProgressDialog.ShowCancel = false;
			return ProgressDialog.Show(owner, messageText, false);
		}

		public static bool Show(IWindow owner, string messageText = null)
		{
			// Converts the owner so both overloads share one path.
			return Show(owner.ToWin32(), messageText);
		}

		public static void Suspend()
		{
			ProgressDialog.Suspend();
		}

		public static void Resume()
		{
			ProgressDialog.Resume();
		}
	}
}
