using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace BriveVik.Common.Controls.Boxes
{
	/// <summary>
	/// State images that make the check boxes of a list view look like radio buttons: image 0 is
	/// the unselected, image 1 the selected button.
	/// </summary>
	public static class RadioButtonImageList
	{
		public static ImageList Create(Size size, Color backColor)
		{
			ImageList list = new ImageList();
			list.ColorDepth = ColorDepth.Depth32Bit;
			list.ImageSize = size;
			list.Images.Add(CreateImage(size, backColor, RadioButtonState.UncheckedNormal));
			list.Images.Add(CreateImage(size, backColor, RadioButtonState.CheckedNormal));
			return list;
		}

		private static Bitmap CreateImage(Size size, Color backColor, RadioButtonState state)
		{
			Bitmap bmp = new Bitmap(size.Width, size.Height);
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
			{
				g.Clear(backColor);
				Size glyph = RadioButtonRenderer.GetGlyphSize(g, state);
				Point pt = new Point((size.Width - glyph.Width) / 2, (size.Height - glyph.Height) / 2);
				RadioButtonRenderer.DrawRadioButton(g, pt, state);
			}
			return bmp;
		}
	}
}
