/*
 * Provides a thumbnail browser page for palette files. The constructor takes the file filter and
 * caption from resources, falling back to empty strings when they are null. GenerateThumbnail
 * delegates to the static GeneratePalThumbnail, which loads the palette's colors and paints them
 * as vertical stripes across a square image. A null result or an exception yields the
 * _ImageUnavail placeholder instead.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using BriveVik.Common.Graphics;
using BriveVik.Drawing;
using BriveVik.Classify.WinForms.Properties;

namespace BriveVik.Classify.WinForms.UI
{
    public class PagePalFileBrowser : Common.Controls.Dialogs.PageThumbnailBrowser
    {
        public PagePalFileBrowser() : base()
        {
            Filter = Resources.PalettenDateienFilter ?? "";
            this.Caption = Resources.PalettenDateien ?? "";
            this.Text = this.Caption;
        }

        public static BriveVik.Drawing.IImage GeneratePalThumbnail(string filename, int ImageSize)
        {
            try
            {
                BriveVik.Drawing.Color[] colors = PalFile.LoadFromFile(filename);

                // A file that yields no colors produces null, which the page replaces with its
                // placeholder.
                if (colors == null)
                {
                    return null;
                }
                // create thumbnail:
                BriveVik.Drawing.IBitmap bm = Drawing.Winforms.WinformsFactory.Default.CreateBitmap(ImageSize, ImageSize);
                using (BriveVik.Drawing.IGraphics g = BriveVik.Drawing.Winforms.WinformsFactory.Default.CreateGraphics(bm))
                {
                    // Each color gets an equal share of the width, and stripe n starts at n*w; for
                    // example, 64 pixels and 16 colors give 4-pixel stripes. An empty palette
                    // makes w infinite, skips the loop, and returns an unpainted bitmap.
                    float w = ImageSize / (float)colors.Length;
                    for (int n = 0; n < colors.Length; ++n)
                    {
                        using var brush = new BriveVik.Drawing.SolidBrush(colors[n]);
                        g.FillRectangle(brush, new BriveVik.Drawing.RectangleF(n * w, 0, (n + 1) * w, ImageSize));
                    }
                }
                return bm;
            }
            catch (Exception ex)
            {
                // Errors are reported and the method falls through to return null rather than
                // throwing.
                Common.Logging.TraceHelper.TraceAndReportError(ex, true, true);
            }
            return null;
        }

        protected override BriveVik.Drawing.IImage GenerateThumbnail(string filename)
        {
            try
            {
                BriveVik.Drawing.IImage image = GeneratePalThumbnail(filename, this.ImageSize);
                if (image == null)
                {
                    return _ImageUnavail;
                }
                return image;
            }
            catch (Exception e)
            {
                // Any exception escaping thumbnail creation is traced and turned into the
                // placeholder, so one bad file does not break browsing.
                Common.Logging.TraceHelper.TraceError("PalFileBrowserDialog.GenerateThumbnail", e, true);
                return _ImageUnavail;
            }
        }
    }
}
