using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace BriveVik.Common.Controls
{
	using Graphics = System.Drawing.Graphics;

	/// <summary>
	/// Small shared images: the expand/collapse glyphs of trees, accordions and property tables.
	/// </summary>
	public static class StockImages
	{
		private static Image s_expanded;
		private static Image s_collapsed;

		/// <summary>
		/// Glyph of an opened node (a box with a minus).
		/// </summary>
		public static Image Expanded
		{
			get
			{
				if (s_expanded == null)
					s_expanded = CreateGlyph(true);
				return s_expanded;
			}
		}

		/// <summary>
		/// Glyph of a closed node (a box with a plus).
		/// </summary>
		public static Image Collapsed
		{
			get
			{
				if (s_collapsed == null)
					s_collapsed = CreateGlyph(false);
				return s_collapsed;
			}
		}

		/// <summary>
		/// Draws the system's glyph of a closed tree node centred in rc.
		/// </summary>
		public static void RenderCollapsedSystem(Graphics g, Rectangle rc)
		{
			RenderSystem(g, rc, false);
		}

		/// <summary>
		/// Draws the system's glyph of an opened tree node centred in rc.
		/// </summary>
		public static void RenderExpandedSystem(Graphics g, Rectangle rc)
		{
			RenderSystem(g, rc, true);
		}

		private static void RenderSystem(Graphics g, Rectangle rc, bool expanded)
		{
			VisualStyleElement element = expanded ? VisualStyleElement.TreeView.Glyph.Opened : VisualStyleElement.TreeView.Glyph.Closed;
			if (Application.RenderWithVisualStyles && VisualStyleRenderer.IsElementDefined(element))
			{
				var renderer = new VisualStyleRenderer(element);
				Size size = renderer.GetPartSize(g, ThemeSizeType.True);
				var glyphRect = new Rectangle(rc.X + (rc.Width - size.Width) / 2, rc.Y + (rc.Height - size.Height) / 2, size.Width, size.Height);
				renderer.DrawBackground(g, glyphRect);
				return;
			}
			DrawGlyph(g, rc, expanded);
		}

		private static Image CreateGlyph(bool expanded)
		{
			var bmp = new Bitmap(16, 16);
			using (Graphics g = Graphics.FromImage(bmp))
				DrawGlyph(g, new Rectangle(0, 0, 16, 16), expanded);
			return bmp;
		}

		/// <summary>
		/// A 9x9 box with a minus (opened) or plus (closed), centred in rc.
		/// </summary>
		private static void DrawGlyph(Graphics g, Rectangle rc, bool expanded)
		{
			int size = 9;
			int x = rc.X + (rc.Width - size) / 2;
			int y = rc.Y + (rc.Height - size) / 2;
			var box = new Rectangle(x, y, size - 1, size - 1);
			g.FillRectangle(SystemBrushes.Window, box);
			g.DrawRectangle(SystemPens.ControlDark, box);
			int mid = size / 2;
			g.DrawLine(SystemPens.ControlText, x + 2, y + mid, x + size - 3, y + mid);
			if (!expanded)
				g.DrawLine(SystemPens.ControlText, x + mid, y + 2, x + mid, y + size - 3);
		}
	}
}
