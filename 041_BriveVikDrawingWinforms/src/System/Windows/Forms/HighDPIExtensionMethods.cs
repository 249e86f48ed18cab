/*
 * Helps WinForms code adapt to the screen's DPI. GetDpi caches the screen DPI on first use and
 * asks for a window's own DPI when a handle exists. GetAutoScaleFactor turns that DPI into a
 * factor against 96, and DragSize and GetDpiAware build on it. The ScaleControl overloads and
 * ScaleImageList take such a factor and resize columns, rows, splitters and images in place,
 * mostly through ScaleValue's rounding. RenderSymbol draws one centred text symbol, optionally
 * rotated, and leaves the Graphics as it found it.
 */
using System.Linq;

#region using directives

using System;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.WinApi;

#endregion

namespace System.Windows.Forms
{
    using Size = System.Drawing.Size;
    using FontStyle = System.Drawing.FontStyle;

    public static class HighDPIExtensionMethods
    {
        /// <summary>
        /// Holds the screen DPI. It is filled on the first GetDpi call and is not read from the
        /// screen again afterwards.
        /// </summary>
        private static SizeF s_autoScaleFactor;

        /// <summary>
        /// An extra multiplier on tool-strip border padding, applied on top of the system's own
        /// border multiplier. Being public and static, it is shared by every caller.
        /// </summary>
        public static int BorderMultiplierFactor = 1;
        public static void InitializeHighDPI(this ToolStrip toolStrip, int extraSize = 0, bool setBorder = false)
        {
            if (toolStrip == null)
            {
                return;
            }

            // The image size is the system small-icon size plus extraSize on each side, so 16x16
            // with extraSize 4 gives 20x20.
            var sz = SystemInformation.SmallIconSize;
            var szNew = new Size(sz.Width + extraSize, sz.Height + extraSize);
            toolStrip.ImageScalingSize = szNew;

            var borderSize = SystemInformation.BorderSize.Width * SystemInformation.BorderMultiplierFactor *
                             BorderMultiplierFactor;
            // Padding is changed only when setBorder is true. With a 1-pixel border, a system
            // multiplier of 1 and BorderMultiplierFactor 2, each side gets 2 pixels.
            if (setBorder)
            {
                toolStrip.Padding = new Padding(borderSize, borderSize, borderSize, borderSize);
            }
        }

        public static SizeF GetDpi(IntPtr hwnd)
        {
            if (s_autoScaleFactor.IsEmpty)
            {
                using (var gf = Graphics.FromHwnd(IntPtr.Zero))
                {
                    s_autoScaleFactor = new SizeF(gf.DpiX, gf.DpiY);
                }
            }

            // With no window handle, or when the per-window query returns an empty size, the
            // cached screen DPI is used instead.
            if (hwnd == IntPtr.Zero)
            {
                return s_autoScaleFactor;
            }

            var sz = Win32.GetDpiForWindow(hwnd, true);
            if (sz.IsEmpty)
            {
                return s_autoScaleFactor;
            }

            return sz;
        }

        public static SizeF GetDpi(this Control cntrl)
        {
            // Returns the size of DPI or 1 pixel on the given control
            var hwnd = cntrl?.IsHandleCreated == true ? cntrl.Handle : IntPtr.Zero;
            return GetDpi(hwnd);
        }

        public static int GetDpiAware(this Control cntrl, int n)
        {
            // The X and Y factors are averaged and the product is rounded, so factors of 1.5 and
            // 1.5 turn 10 into 15.
            var sz = GetAutoScaleFactor(cntrl);
            return (int)Math.Round(n * (sz.Width + sz.Height) / 2);
        }
        public static SizeF GetAutoScaleFactor(IntPtr hwnd)
        {
            var sz = GetDpi(hwnd);
            // This is the factor relative to 96 DPI: 144 DPI gives 1.5 and 120 gives 1.25.
            return new SizeF(sz.Width / 96, sz.Height / 96);
        }

        /// <summary>
        ///     Standard DPI is 96 for some historic reason M$oft is not willing to explain, along the lines of 8 * 12.
        /// </summary>
        /// <param name="cntrl">Control - which can be null</param>
        /// <returns>Factor with which to multiply the standard 96 dpi it it was designed for to get actual</returns>
        public static SizeF GetAutoScaleFactor(this Control cntrl)
        {
            // A null control, or one whose handle is not created yet, falls back to the screen's
            // factor; reading Handle is skipped, so no handle is forced into existence here.
            var hwnd = cntrl?.IsHandleCreated == true ? cntrl.Handle : IntPtr.Zero;
            return GetAutoScaleFactor(hwnd);
        }
        public static SizeF GetAutoScaleFactor(ToolStrip ts)
        {
            var hwnd = ts?.IsHandleCreated == true ? ts.Handle : IntPtr.Zero;
            return GetAutoScaleFactor(hwnd);
        }

        /// Icon from M$ resources is 16x16 for normal, 24x24 for 150% scaling, 32x32 for High-DPI or 255 maximum for Tile image
        public static Size FixIconSize(this Size sz)
        {
            // Sizes are returned unchanged on OS versions above 6.1 (any 6.1.x build does not
            // count as above) or when either side is under 8. Otherwise each side is rounded down
            // to a multiple of 8, so 20x30 becomes 16x24.
            if (Environment.OSVersion.Version > new Version(6, 1, Int32.MaxValue) || sz.Width < 8 || sz.Height < 8)
            {
                return sz;
            }

            return new Size(sz.Width - (sz.Width % 8), sz.Height - (sz.Height % 8));
        }

        /// <summary>
        /// Walks up the parent chain until it reaches an IContainerControl or a control with no
        /// parent. Only a ContainerControl has dimensions to compare, so any other result,
        /// including a null control, returns false.
        /// </summary>
        public static bool MustPerformAutoScale(Control control)
        {
            // Find a container somewhere up the chain:
            while (control?.Parent != null && !(control is IContainerControl))
            {
                control = control.Parent;
            }

            // If there is no container, or it is not ContainerControl, no autoscale will be performed:
            if (!(control is ContainerControl container))
            {
                return false;
            }

            // Returns true when the dimensions the container was designed with differ from its
            // current ones.
            return container.AutoScaleDimensions != container.CurrentAutoScaleDimensions;
        }

        public static Size DragSize
        {
            get
            {
                var scaleFactor = GetAutoScaleFactor((ToolStrip)null);
                var sz = SystemInformation.DragSize;
                // The system drag size is first enlarged by half and truncated, then scaled by the
                // screen factor: 4x4 becomes 6x6, which becomes 9x9 at 144 DPI.
                sz = new Size((int)(sz.Width * 1.5), (int)(sz.Height * 1.5));
                return new Size((int)(sz.Width * scaleFactor.Width), (int)(sz.Height * scaleFactor.Height));
            }
        }

        public static int ScaleValue(int value, float factor)
        {
            // Rounds to the nearest integer, with ties going to the even neighbour: 25 at 1.5
            // gives 38, but 15 at 1.5 gives 22.
            return (int)Math.Round((double)value * factor, 0);
        }

        public static void ScaleControl(this ListView listView, SizeF factor)
        {
            // Scale columns:
            if (listView == null)
            {
                return;
            }

            for (var colIndex = 0; colIndex < listView.Columns.Count; colIndex++)
            {
                var col = listView.Columns[colIndex];
                if (col != null)
                {
                    // Column widths use ScaleValue's rounding, but the tile size below is
                    // truncated and is changed only in Tile view.
                    col.Width = ScaleValue(col.Width, factor.Width);
                }
            }

            // Scale tile size if required:
            if (listView.View == View.Tile)
            {
                listView.TileSize = new Size((int)(listView.TileSize.Width * factor.Width),
                    (int)(listView.TileSize.Height * factor.Height));
            }
        }

        public static void ScaleControl(this DataGridView dataGridView, SizeF factor, bool scaleRows = true)
        {
            if (dataGridView == null)
            {
                return;
            }

            // The header height and the row-header width are scaled even when the grid has no
            // rows.
            dataGridView.ColumnHeadersHeight = ScaleValue(dataGridView.ColumnHeadersHeight, factor.Height);
            dataGridView.RowHeadersWidth = ScaleValue(dataGridView.RowHeadersWidth, factor.Width);

            // With scaleRows false or no rows, the row template is not scaled either.
            if (!scaleRows || dataGridView.Rows.Count <= 0)
            {
                return;
            }

            if (dataGridView.RowTemplate != null)
            {
                dataGridView.RowTemplate.Height = ScaleValue(dataGridView.RowTemplate.Height, factor.Height);
            }

            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                row.Height = ScaleValue(row.Height, factor.Height);
            }
        }

        public static void ScaleControl(this SplitContainer splitContainer, SizeF factor)
        {
            if (splitContainer == null)
            {
                return;
            }

            // A vertical splitter moves along the width, so it takes the width factor; a
            // horizontal one takes the height factor.
            var fFactor = (splitContainer.Orientation == Orientation.Vertical) ? factor.Width : factor.Height;

            if (splitContainer.FixedPanel == FixedPanel.Panel1)
            {
                splitContainer.SplitterDistance = ScaleValue(splitContainer.SplitterDistance, fFactor);
            }
            else if (splitContainer.FixedPanel == FixedPanel.Panel2)
            {
                // When Panel2 is fixed, Panel2's size is scaled and the splitter is moved back by
                // the growth. For example, a Panel2 that is 100 wide at factor 1.5 becomes 150,
                // and the splitter distance drops by 50.
                var width = (splitContainer.Orientation == Orientation.Vertical)
                    ? splitContainer.Panel2.ClientSize.Width
                    : splitContainer.Panel2.ClientSize.Height;
                var widthNew = ScaleValue(width, fFactor);
                splitContainer.SplitterDistance -= (widthNew - width);
            }
            else
            {
                splitContainer.SplitterDistance = ScaleValue(splitContainer.SplitterDistance, fFactor);
            }
        }

        public static void ScaleControl(this ComboBox comboBox, SizeF factor)
        {
            // Sadly, scaling ComboBox Width and Height doesn't seem to work, so lets leave it be for now
        }

        public static void ScaleControl(this TextBox textBox, SizeF factor)
        {
            // Sadly, scaling TextBox Width and Height doesn't seem to work, so lets leave it be for now
        }
        public static void ScaleImageList(this ImageList imageList, SizeF factor)
        {
            if (imageList == null || (factor.Width == 1f && factor.Height == 1f))
            {
                return;
            }
            // The images and keys are copied first because Clear below removes them from the list.
            var lstImages = new System.Collections.Generic.List<Image>(imageList.Images.Cast<Image>());
            var lstImageKeys = new System.Collections.Generic.List<string>(imageList.Images.Keys.Cast<string>());

            var width = ScaleValue(imageList.ImageSize.Width, factor.Width);
            var height = ScaleValue(imageList.ImageSize.Height, factor.Height);

            // Each side is capped at 256 while keeping the aspect ratio, using integer division: a
            // 200x100 list at factor 2 becomes 400x200, then 256x128.
            if (width > 256)
            {
                // Maintain aspect ratio:
                height = (height * 256) / width;
                width = (width * 256) / width;
            }
            if (height > 256)
            {
                // Maintain aspect ratio:
                width = (width * 256) / height;
                height = (height * 256) / height;
            }

            imageList.ImageSize = new Size(width, height);
            imageList.Images.Clear();
            // If the number of keys differs from the number of images, the list stays cleared,
            // with the new size and no images.
            if (lstImageKeys.Count != lstImages.Count)
            {
                return;
            }
            for (var imgIndex = 0; imgIndex < lstImages.Count; imgIndex++)
            {
                // Each image is redrawn into a new Bitmap of the new size and stored under its old
                // key.
                imageList.Images.Add(lstImageKeys[imgIndex], new Bitmap(lstImages[imgIndex], imageList.ImageSize));
            }
        }

        public static void ScaleControl(this TreeView treeView, SizeF factor)
        {
            if (treeView == null)
            {
                return;
            }

            // Both image lists are rebuilt by ScaleImageList, which replaces every image in them
            // with a resized copy.
            if (treeView.ImageList != null)
            {
                ScaleImageList(treeView.ImageList, factor);
            }

            if (treeView.StateImageList != null)
            {
                ScaleImageList(treeView.StateImageList, factor);
            }
        }
        
        public static void RenderSymbol(this Graphics g, string symbol, Rectangle bounds, Color foreColor, float angle = 0f)
        {
            // Uses Segoe UI Symbol at 10 points.
            RenderSymbol(g, "Segoe UI Symbol", 10f, symbol, bounds, foreColor, angle);
        }
       
        public static void RenderSymbol(this Graphics g, string fontName, float fontSize, string symbol,
        Rectangle bounds, Color foreColor, float angle = 0f)
        {
            // The state is saved here and restored in finally, so the transforms and the
            // text-rendering hint set below do not stay on the caller's Graphics, even if drawing
            // throws.
            var s = g.Save();
            try
            {
                if (angle != 0)
                {
                    // The rotation is about the centre of the bounds, including their X and Y
                    // offset.
                    g.TranslateTransform(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height / 2f);
                    g.RotateTransform(angle);
                    g.TranslateTransform(-(bounds.X + bounds.Width / 2f), -(bounds.Y + bounds.Height / 2f));
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                }
                using (var font = new Font(fontName, fontSize, FontStyle.Regular, GraphicsUnit.Point))
                {
                    // The text is centred both ways within bounds. NoClip lets a symbol larger
                    // than the bounds draw in full, and NoWrap keeps it on one line.
                    using (var sf = StringFormat.GenericDefault)
                    {
                        sf.Alignment = StringAlignment.Center;
                        sf.LineAlignment = StringAlignment.Center;
                        sf.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
                        using (var br = new SolidBrush(foreColor))
                        {
                            g.DrawString(symbol, font, br, bounds, sf);
                            
                        }
                    }
                }
            }
            finally
            {
                g.Restore(s);
            }
        }


    }
}
