/*
 * A DataGridView that limits its background painting to ClipRect when that rectangle is non-empty.
 * PaintBackground fills the clipped area white, then lets the base class paint only inside it. A
 * resize fills ClipRect white at once, and assigning ClipRect invalidates the grid so it repaints
 * with the new region.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BriveVik.WindowlessComponents.Special.Predefined.Decoration.Editors.Controls
{
	/// <summary> 
	/// Erweiterung eines DataGridView um die Option "Nicht gezeichneten Hintergruund zeichnen"
	/// </summary>
	[ToolboxItem(false)]
	public class DataGridViewWithClip : DataGridView
	{
		private Rectangle m_clipRect;

		#region Constructor

		public DataGridViewWithClip()
		{
		}

		#endregion

		#region Properties

		public Rectangle ClipRect
		{
			get => m_clipRect;
			set
			{
				m_clipRect = value;
				Invalidate();
			}
		}

		#endregion

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			if (ClipRect.IsEmpty)
				return;
			using (Graphics g = CreateGraphics())
			{
				g.FillRectangle(Brushes.White, ClipRect);
			}
		}

		protected override void PaintBackground(Graphics graphics, Rectangle clipBounds, Rectangle gridBounds)
		{
			GraphicsState oldState = graphics.Save();
			if (!ClipRect.IsEmpty)
			{
				// Both the bounds passed to the base and the Graphics clip are narrowed, so the
				// base cannot draw outside ClipRect.
				clipBounds.Intersect(ClipRect);
				graphics.IntersectClip(ClipRect);
				graphics.FillRectangle(Brushes.White, clipBounds);
			}

			try
			{
				base.PaintBackground(graphics, clipBounds, gridBounds);
			}
			finally
			{
				// The saved state is restored in finally, so the narrowed clip does not outlive
				// this call even if the base throws.
				graphics.Restore(oldState);
			}
		}
	}
}
