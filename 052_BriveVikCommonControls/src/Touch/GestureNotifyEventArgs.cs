using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Touch {
	/// <summary>
	/// Data of a WM_GESTURENOTIFY message: where the gesture starts (screen coordinates) and which
	/// pan gestures the window allows; handlers may change AllowedPanGestures.
	/// </summary>
	public class GestureNotifyEventArgs : EventArgs {
		[StructLayout(LayoutKind.Sequential)]
		private struct GESTURENOTIFYSTRUCT {
			public uint cbSize;
			public uint dwFlags;
			public IntPtr hwndTarget;
			public short x;
			public short y;
			public uint dwInstanceID;
		}

		public GestureNotifyEventArgs(Message m) {
			if (m.LParam != IntPtr.Zero) {
				var gns = (GESTURENOTIFYSTRUCT)Marshal.PtrToStructure(m.LParam, typeof(GESTURENOTIFYSTRUCT));
				Location = new Point(gns.x, gns.y);
				Target = gns.hwndTarget;
			}
		}

		/// <summary>
		/// Start of the gesture in screen coordinates.
		/// </summary>
		public Point Location { get; private set; }

		public IntPtr Target { get; private set; }

		public PanGestures AllowedPanGestures { get; set; }
	}
}
