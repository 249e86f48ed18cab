/*
 * Makes hyperlinks under the pointer clickable. Each move sends the host a Link message at the
 * pointer, remembers whether any URI lies there, and switches to a hand cursor. On release over a
 * link, it queries again and opens each URI with the shell. Queries return null when there is no
 * host, no link or an exception, which is logged.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using Point=BriveVik.Drawing.Point;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

namespace BriveVik.WindowlessComponents.Special.Mouse
{
	public class LinkMode : BaseMouseMode
	{
		/// <summary>
		/// Result of the last move's query; it drives Cursor and gates OnMouseUp.
		/// </summary>
		private bool _overLink = false;
		private Point m_ptLast = Point.Empty;
		private PointF m_fptLast = PointF.Empty;

		public LinkMode(WindowlessHostControl control) : base(control)
		{
		}

		/// <summary>
		/// Collects links by sending the Link message at the last move point; an empty result
		/// becomes null, so callers test only one case.
		/// </summary>
		private System.Collections.Generic.IEnumerable<Uri> GetLinks()
		{
            try
            {
                if (Host == null)
                {
                    return null;
                }
                LinkEventArgsF args = new LinkEventArgsF();
                args.Point = m_ptLast;
                Host.SendMessage(MessageTypes.Link, args, m_ptLast);
                if (args.Links.Count() == 0)
                {
                    return null;
                }
                return args.Links;
            }
            catch(Exception ex)
            {
                TraceHelper.TraceError(ex);
                return null;
            }
		}

		protected override void OnMouseDown(MouseEventArgsF e)
		{
		}

		protected override void OnMouseDrag(MouseEventArgsF e)
		{
		}

		protected override void OnMouseMove(MouseEventArgsF e)
		{
			m_ptLast = e.MouseEventArgs.Location.FromGDI() ;
			var links = GetLinks();
            _overLink = links != null && links.Any();
			// Keeps a handled flag set by others and adds its own when over a link.
			e.Handled = e.Handled || _overLink;
		}

		protected override void OnMouseUp(MouseEventArgsF e)
		{
			if (!_overLink)
				return;
			// Queried again at the last move point; the release position itself is not used.
			var links = GetLinks();
			if (links==null) return;
			foreach (System.Uri link in links)
			{
                ProcessStartInfo info = new ProcessStartInfo()
                {
                    FileName = link.AbsoluteUri,
                    UseShellExecute = true,
                };
                
				// Opens the URI with the shell's default handler and releases the process handle
				// at once.
				using (Process.Start(info)) { }
			}
			e.Handled = links.Any();
		}

		protected override void OnMouseDoubleClick(MouseEventArgsF e)
		{
		}


		protected override void OnMouseHover(MouseEventArgsF e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
		}

		protected override void OnKeyPress(KeyPressEventArgsF e)
		{
		}

		protected override void OnKeyUp(KeyEventArgsF e)
		{
		}

		protected override void OnKeyDown(KeyEventArgsF e)
		{
		}

		protected override void OnGestureNotify(GestureNotifyEventArgsF e)
		{
		}


		/// <summary>
		/// Cursor use in specific mode.
		/// </summary>
		public override Cursor Cursor
		{
			// Hand cursor over a link, otherwise whatever cursor is current.
			get
			{
                if (!_overLink)
                    return System.Windows.Forms.Cursor.Current;
				return Cursors.Hand;
			}
		}
	}
}
