using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Touch {
	/// <summary>
	/// Touch-Gesten eines Fensters (Windows 7 WM_GESTURE): welche Pan-Gesten ein Fenster erhält und
	/// was eine WM_GESTURE-Nachricht meldet. Ohne Windows-Gestenunterstützung geschieht nichts.
	/// </summary>
	public static class GestureConfig {
		/// <summary>
		/// Art der Geste (GID_*).
		/// </summary>
		public enum GestureType {
			Begin = 1,
			End = 2,
			Zoom = 3,
			Pan = 4,
			Rotate = 5,
			TwoFingerTap = 6,
			PressAndTap = 7
		}

		/// <summary>
		/// Inhalt einer WM_GESTURE-Nachricht.
		/// </summary>
		public class GestureInfo {
			public GestureType Type { get; set; }
			public int Flags { get; set; }
			public System.Drawing.Point Location { get; set; }
			public ulong Arguments { get; set; }
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct GESTUREINFO {
			public int cbSize;
			public int dwFlags;
			public int dwID;
			public IntPtr hwndTarget;
			public short x;
			public short y;
			public int dwInstanceID;
			public int dwSequenceID;
			public ulong ullArguments;
			public int cbExtraArgs;
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct GESTURECONFIG {
			public int dwID;
			public int dwWant;
			public int dwBlock;
		}

		private const int GID_PAN = 4;
		private const int GC_PAN = 0x01;
		private const int GC_PAN_ALL = 0x1F;

		[DllImport("user32.dll", EntryPoint = "GetGestureInfo")]
		private static extern bool NativeGetGestureInfo(IntPtr hGestureInfo, ref GESTUREINFO pGestureInfo);

		[DllImport("user32.dll")]
		private static extern bool SetGestureConfig(IntPtr hwnd, int dwReserved, int cIDs, GESTURECONFIG[] pGestureConfig, int cbSize);

		private static bool IsSupported {
			get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
		}

		/// <summary>
		/// Liest die Geste einer WM_GESTURE-Nachricht; null, wenn sie nicht gelesen werden kann.
		/// </summary>
		public static GestureInfo GetGestureInfo(ref Message m) {
			if (!IsSupported)
				return null;
			var gi = new GESTUREINFO();
			gi.cbSize = Marshal.SizeOf(typeof(GESTUREINFO));
			if (!NativeGetGestureInfo(m.LParam, ref gi))
				return null;
			// Das Handle bleibt offen: die Nachricht geht weiter an DefWindowProc, das es schließt.
			return new GestureInfo {
				Type = (GestureType)gi.dwID,
				Flags = gi.dwFlags,
				Location = new System.Drawing.Point(gi.x, gi.y),
				Arguments = gi.ullArguments
			};
		}

		/// <summary>
		/// Legt fest, welche Pan-Gesten das Fenster des Controls erhält; None sperrt alle.
		/// </summary>
		public static void SetAllowedPanGestures(Control control, PanGestures gestures) {
			if (!IsSupported || control == null)
				return;
			int want = gestures == PanGestures.None ? 0 : GC_PAN | (int)gestures;
			var config = new GESTURECONFIG[] {
				new GESTURECONFIG { dwID = GID_PAN, dwWant = want, dwBlock = GC_PAN_ALL & ~want }
			};
			SetGestureConfig(control.Handle, 0, config.Length, config, Marshal.SizeOf(typeof(GESTURECONFIG)));
		}
	}
}
