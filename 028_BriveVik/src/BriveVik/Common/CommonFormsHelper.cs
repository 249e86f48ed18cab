/*
 * Peeks the message queue for a form's window without removing anything. An overload throttles
 * this per form name, skipping calls that come sooner than a minimum number of milliseconds after
 * the last one.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Common;
using BriveVik.WinApi;

namespace BriveVik.Common {
	public static class CommonFormsHelper {
		public static void RefreshForm (Form f) {
			Win32.User32.PeekMessage(out _, f.Handle, 0, 0, PM_NOREMOVE);
		}

		public static void RefreshForm (Form f, int nMinTimeSpan) {
			long nLastRefresh = 0;
			// A missing entry leaves 0, so the first call refreshes. Forms with the same Name
			// share one timestamp.
			s_lastMsgs.TryGetValue(f.Name, out nLastRefresh);
			if (System.Math.Abs(System.Environment.TickCount - nLastRefresh) < nMinTimeSpan) {
				return;
			}

			CommonFormsHelper.RefreshForm(f);
			s_lastMsgs[f.Name] = System.Environment.TickCount;
		}

		const uint PM_NOREMOVE = 0;    // Don't remove messages from the queue.
		private static Dictionary<string, long> s_lastMsgs = new Dictionary<string, long>();
	}
}
