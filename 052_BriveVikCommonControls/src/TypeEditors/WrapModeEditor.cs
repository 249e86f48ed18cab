/*
 * Shows a WrapMode value as a picture without any edit UI: PaintValue maps the value through
 * GetPicture to a resource bitmap and stretches it over the cell bounds. Values that are not a
 * WrapMode, and modes without a picture, get only the base painting.
 */
using System.ComponentModel;
using BriveVik.Common.Controls.TypeEditors.Controls;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.TypeEditors
{
	/// <summary>
	/// Paints the picture of a <see cref="WrapMode"/> value (lists and property grid); no edit UI.
	/// </summary>
	public class WrapModeEditor : LTTypeEditor
	{
		public override LTTypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return LTTypeEditorEditStyle.None;
		}

		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		private static System.Drawing.Bitmap GetPicture(WrapMode mode)
		{
			switch (mode)
			{
				case WrapMode.Tile:
					return TypeEditors_Controls_Resources.WrapMode_Tile;
				case WrapMode.TileFlipX:
					return TypeEditors_Controls_Resources.WrapMode_FlipX;
				case WrapMode.TileFlipY:
					return TypeEditors_Controls_Resources.WrapMode_FlipY;
				case WrapMode.TileFlipXY:
					return TypeEditors_Controls_Resources.WrapMode_FlipXY;
				case WrapMode.Clamp:
					return TypeEditors_Controls_Resources.WrapMode_Clamp;
				// Any other mode has no picture, so PaintValue draws nothing of its own.
				default:
					return null;
			}
		}

		public override void PaintValue(PaintValueEventArgs e)
		{
			// Base painting runs first, so the picture is drawn on top of it.
			base.PaintValue(e);
			if (!(e.Value is WrapMode))
				return;
			var picture = GetPicture((WrapMode)e.Value);
			if (picture == null)
				return;
			e.Graphics.DrawImage(picture.FromGDI(), e.Bounds);
		}
	}
}
