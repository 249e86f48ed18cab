/*
 * Draws a thumbnail of the chosen TIFF in the property grid's value box. It draws nothing for an
 * empty filename and falls back to the base painting on any failure.
 */
using BriveVik.Common.Controls.TypeEditors;
using BriveVik.Drawing;
using BriveVik.Drawing.Design;

using BriveVik.Common;
namespace BriveVik.WindowlessComponents.Special.GeoTiff
{
	
	internal class GeoTiffImageSourceEditor : ImageSourceEditorWinforms
	{
		public override void PaintValue(PaintValueEventArgs e)
		{
			string filename = e.Value as string;
			if (string.IsNullOrEmpty(filename))
				return;
			try
			{
				var tiff = new TiffEx(filename);
				var bitmap = tiff.GetBitmap(e.Bounds.Size, new BriveVik.Drawing.Rectangle(0, 0, tiff.Width, tiff.Height), e.Graphics.DrawingFactory);
				e.Graphics.DrawImage(bitmap, e.Bounds);
			}
			catch
			{
				base.PaintValue(e);
			}
		}
	}
}    
