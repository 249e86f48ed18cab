using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using BriveVik.Theming;
using BriveVik.Theming.Winforms;
using BriveVik.Theming.Winforms.Controls;

namespace BriveVik.Common.Controls.Toolstrips
{
	/// <summary>
	/// Provides means for inactive but captioned menu items which can act as group captions.
	/// </summary>
	[ThemeAsMenuHeader]
	public class InactiveToolStripMenuItem : ToolStripMenuItem
	{
		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public InactiveToolStripMenuItem()
		{
		}

		/// <summary>
		/// Specifies whether the the menu itmes can be chosen. Is always false for this class.
		/// </summary>
		public override bool CanSelect => false;

		/// <summary>
		/// This is overidden for manual drawing, in order to support specific renderers.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// System colours are the fallback when the owner's renderer is not a professional
			// renderer or has no colour table.
			Color topColor = SystemColors.Control;
			Color bottomColor = SystemColors.Control;
			Color lineColor = SystemColors.ControlDark;
			ToolStripProfessionalRenderer r = this.GetToolStrip()?.Renderer as ToolStripProfessionalRenderer; // only draw borders for professional renderers (not for dialog controls one)
			if (r?.ColorTable != null)
			{
				topColor = r.ColorTable.ToolStripGradientBegin;
				bottomColor = r.ColorTable.ToolStripGradientEnd;
				lineColor = r.ColorTable.MenuBorder;
			}
			// Themed renderers draw the caption as a flat bar in the scheme's caption background
			// instead of a gradient.
			if (r is ThemedToolstripRenderer && GlobalColorScheme.Current != null)
			{
				topColor = GlobalColorScheme.Current.CaptionBar.Default.Background;
				bottomColor = topColor;
			}
			// The angle of 90 degrees runs the gradient top to bottom.
			using (LinearGradientBrush background = new LinearGradientBrush(ContentRectangle, topColor, bottomColor, 90))
				e.Graphics.FillRectangle(background, ContentRectangle);
			// A pen width of 0 draws a one-pixel line regardless of the graphics transform.
			using (Pen p = new Pen(lineColor, 0))
				e.Graphics.DrawLine(p, ContentRectangle.Left, ContentRectangle.Bottom, ContentRectangle.Right, ContentRectangle.Bottom);
			base.OnPaint(e);
		}
	}
}
