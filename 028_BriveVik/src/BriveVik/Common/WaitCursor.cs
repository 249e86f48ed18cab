using BriveVik.Common.Logging;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common
{
	/// <summary>
	/// Visualisiert länger dauernde Vorgänge durch Cursor-Form.
	/// </summary>
	public class WaitCursor : IDisposable
	{
		/// <summary>
		/// Null when no form of this application is active; all calls then do nothing.
		/// </summary>
		private Control m_CurrentForm;
		public WaitCursor()
		{
			m_CurrentForm = Form.ActiveForm;
			Set(m_CurrentForm);
		}
		public WaitCursor(Control frm)
		{
			m_CurrentForm = frm;
			Set(frm);
		}
		public void Dispose()
		{
			Reset(m_CurrentForm);
			m_CurrentForm = null;
		}

		public static void Set(Control c, Cursor oldCursor, bool value)
		{
			// A call from another thread is ignored, not marshalled, so the cursor stays
			// unchanged.
			if (c != null && !c.InvokeRequired)
			{
				c.Cursor = value ? Cursors.WaitCursor : oldCursor;
				c.UseWaitCursor = value;

				//WaitCursor-Doku beschreibt nicht genau, wann der Cursor bleibt/ gewechselt wird...
				if (value)
				{
					TraceHelper.TraceVerbose("WaitCursor Start");
				}
				else
				{
					TraceHelper.TraceVerbose("WaitCursor Ende");
				}
			}
		}
		public static void Set(Control c, bool value)
		{
			Set(c, Cursors.Default, value);
		}
		public static void Set(Control c)
		{
			Set(c, true);
		}
		/// <summary>
		/// Resetting always sets the default cursor, not the one before; use the overload with
		/// oldCursor to keep it.
		/// </summary>
		public static void Reset(Control c)
		{
			Set(c, false);

			// Moves the cursor to where it is, which makes Windows redraw it at once.
			if (c != null && !c.IsDisposed)
			{
				PostMouseMove(c);
			}
		}
		public static void Reset(Control c, Cursor oldCursor)
		{
			Set(c, oldCursor, false);
		}

		private static void PostMouseMove(Control c)
		{
			//irgendwie wird die Anzeige nicht immer gleich geupdatet. Also - nerven wir etwas rum damit.
			Point mpos = Control.MousePosition;
			Cursor.Position = new Point(mpos.X, mpos.Y);
		}
	}
}
