/*
 * Tree node for a windowless component that also tracks an active-page flag: it reports selected
 * only when both are set, and draws a dotted frame around an active Paper.
 */
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer {
	public class PaperTreeNode : WindowlessComponentTreeNode {
		private bool m_IsActivePage = false;

		public PaperTreeNode(WindowlessComponent wc, NodeExplorer explorer) : base(wc, explorer) {
		}

		public bool IsActivePage {
			get { return m_IsActivePage; }
			set { m_IsActivePage = value; }
		}

		public override bool Selected {
			get {
				// A node selected in the base but not marked as the active page reads as
				// unselected.
				return base.Selected && IsActivePage;
			}
			set {
				base.Selected = value;
				IsActivePage = value;
			}
		}

		public override void Draw(DrawTreeNodeEventArgs e) {
			base.Draw(e);

			if (m_wc is Paper && IsActivePage) {
				using (Pen pen = new Pen(SystemColors.InactiveCaptionText)) {
				pen.DashStyle = DashStyle.Dot;
					
				// Subtracting one from width and height keeps the right and bottom lines inside
				// the node bounds.
				e.Graphics.DrawRectangle(
					pen,
					e.Bounds.Left,
					e.Bounds.Top,
					e.Bounds.Width-1,
					e.Bounds.Height-1);
				}
			}
		}
	}
}
