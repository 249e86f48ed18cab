/*
 * Thumbnail browser page for .pal files that renders each file as a square of vertical colour
 * stripes, one per palette colour. When a file cannot be read or drawn, it shows the unavailable
 * image instead.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Logging;

using BriveVik.ColorManagement;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Classify.UI
{
	public class PagePalFileBrowser : PageThumbnailBrowser
    {
        public PagePalFileBrowser()
		{
            Filter = "Palete-Files (*.pal)|*.pal";
        }

        /// <summary>
        /// With 64 pixels and 4 colours, each stripe is 16 pixels wide. Each fill reaches (ic+1)
        /// stripe widths from its left edge, and the next colour paints over the overlap. An empty
        /// palette leaves the bitmap blank.
        /// </summary>
        public static Image GeneratePalThumbnail(string filename, int ImageSize)
        {
            float fImageSize = ImageSize;

            Color[] cs = MCPalFile.LoadFromFile(filename);
            if (cs == null)
            {
                return null;
            }

            Bitmap b = new Bitmap((int) fImageSize, (int) fImageSize);
            using(Graphics g = Graphics.FromImage(b))
            {
                float fWidth = fImageSize / cs.Length;

                for (int ic = 0; ic < cs.Length; ic++)
                {
                    using (SolidBrush brush = new SolidBrush(cs[ic]))
                    {
                        g.FillRectangle(brush, new RectangleF(ic*fWidth, 0, (ic+1)*fWidth, fImageSize));
                    }
                }
            }

            return b;
        }

        /// <summary>
        /// Errors are logged and replaced by the unavailable image, so a single bad file does not
        /// break the page.
        /// </summary>
        protected override BriveVik.Drawing.IImage GenerateThumbnail(string filename)
        {
            try
            {
                Image image = GeneratePalThumbnail(filename, ImageSize);

                if (image == null)
                {
                    return _ImageUnavail;
                }

                return image.FromGDI();
            }
            catch (Exception x)
            {
                TraceHelper.TraceError("PalFileBrowserDialog.GenerateThumbnail", x, true);
                return _ImageUnavail;
            }
        }
	}
}
