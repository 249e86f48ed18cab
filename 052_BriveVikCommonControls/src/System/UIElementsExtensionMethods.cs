/*
 * Paints and measures TypeDescription items as combobox content or list rows: an optional icon at
 * the left followed by the caption. A static constructor caches a default combobox height and a
 * shared single-line StringFormat, which is used when TypeDescription.UseCompatibleTextRendering
 * is on. DrawCombobox gives ComboBoxRendererPlus a per-call _RenderComboboxContent whose callback
 * builds DrawTypeDescriptionArgs and calls Draw. Draw and Measure first let a custom paint or
 * measure delegate take over, then place the icon with DrawIcon and the text with DrawText, each
 * step moving the bounds' left edge to the right. FitsBounds repeats the width arithmetic to
 * decide whether the content fits.
 */
using System.Windows.Forms;

using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using WinFormsGDI = System.Drawing;

namespace System
{
    /// <summary>
    /// Various helper functions when working with UI elements, window frames,
    /// non-visual pieces of data (in windowless controls),
    /// </summary>
    public static class UIElementsExtensionMethods
    {
        /// <summary>
        /// Height of a ComboBox created with default settings, read once in the static constructor;
        /// DefaultComboBoxHeight and DefaultHeight return it whatever height an actual instance
        /// has.
        /// </summary>
        private static int m_ComboBoxHeight;
        /// <summary>
        /// Shared format for the compatible-rendering branches of Measure and DrawText: vertically
        /// centred, left aligned, on one line, with path-style ellipsis trimming.
        /// </summary>
        private static StringFormat s_sf;

        /// <summary>
        /// That static constructor sets up statical members like m_ComboBoxHeight etc.
        /// </summary>
        static UIElementsExtensionMethods()
        {
            // The temporary control is disposed as soon as its height is read; only the number is
            // kept.
            using (System.Windows.Forms.ComboBox cmb = new System.Windows.Forms.ComboBox())
            {
                m_ComboBoxHeight = cmb.Height;
            }

            s_sf = (StringFormat) StringFormat.GenericTypographic.Clone();
            s_sf.LineAlignment = StringAlignment.Center;
            s_sf.Alignment = StringAlignment.Near;
            s_sf.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.FitBlackBox | StringFormatFlags.NoClip;
            s_sf.Trimming = StringTrimming.EllipsisPath;
        }

        /// <summary>
        /// Same cached value that DefaultHeight returns.
        /// </summary>
        public static int DefaultComboBoxHeight
        {
            get { return m_ComboBoxHeight; }
        }

        /// <summary>
        /// A convenient function to find out what the height of a combobox would be.
        /// </summary>
        public static int DefaultHeight(this System.Windows.Forms.ComboBox cmb)
        {
            return m_ComboBoxHeight;
        }

        /// <summary>
        /// Overload with the default item state, FlatStyle.Standard and no flat appearance.
        /// </summary>
        public static void DrawCombobox
            (this TypeDescription desc, IGraphics g, Rectangle bounds, ComboBoxStyle style)
        {
            DrawCombobox(desc, g, bounds, style, default(UIElementItemStates), FlatStyle.Standard, null);
        }

        /// <summary>
        /// Unlike the cached height, this creates a new ComboBox on every call and asks for a
        /// height of 200 before reading Height. The result is the height the control keeps after
        /// that request.
        /// </summary>
        public static int GetComboboxHeight()
        {
            using (System.Windows.Forms.ComboBox cmb = new System.Windows.Forms.ComboBox())
            {
                cmb.Size = new WinFormsGDI.Size(100, 200);
                return cmb.Height;
            }
        }

        /// <summary>
        /// Draw a combobox containing the contents of a TypeDescription.
        /// </summary>
        /// <param name="desc">TypeDescription whose contents to draw.</param>
        /// <param name="ig">Graphics that is capable of drawing at device resolution.</param>
        /// <param name="bounds">Bounds for the combobox.</param>
        /// <param name="style">Drop-down style of the combobox, determines the height and may add another drop-down button.</param>
        public static void DrawCombobox
            (this TypeDescription desc, IGraphics ig, Rectangle bounds, ComboBoxStyle style,
            UIElementItemStates state, FlatStyle flatStyle, BriveVik.Theming.Winforms.FlatStyleSupport.IFlatAppearance flatAppearance)
        {
            // A new adapter per call captures desc so the callback below paints this item. A null
            // desc makes the callback draw nothing.
            _RenderComboboxContent comboContent = new _RenderComboboxContent(desc);

            // Graphics and bounds are converted to GDI types, and the adapter's handler is passed
            // as the content callback.
            BriveVik.Common.Controls.Boxes.ComboBoxRendererPlus.DrawCombobox(
                ig.ToGDI(), bounds.ToGDI(), style,
                state,
                comboContent.DrawComboboxContentHandler,
                flatStyle, flatAppearance
                );
        }

        /// <summary>
        /// Holds one TypeDescription so its painting can be passed as a delegate bound to that
        /// instance.
        /// </summary>
        private class _RenderComboboxContent
        {
            private readonly TypeDescription _desc;

            public _RenderComboboxContent(TypeDescription desc)
            { _desc = desc; }

            /// <summary>
            /// Converts each value of the content event to the BriveVik drawing types and delegates
            /// to Draw. The fore colour becomes the brush, whose colour DrawText later reads.
            /// </summary>
            public void DrawComboboxContentHandler(
                BriveVik.Common.Controls.Boxes.DrawComboContentArgs e
                )
            {
                if (_desc == null)
                    return;

                DrawTypeDescriptionArgs args = new DrawTypeDescriptionArgs();
                args.Graphics = e.Graphics.FromGDI();
                args.Font = e.Font.FromGDI();
                args.Brush = e.ForeColor.FromGDI();
                args.Bounds = (RectangleF)e.Bounds.FromGDI();
                args.BackColor = e.BackColor.FromGDI();
                args.State = e.State;
                _desc.Draw(args);
            }
        }

        /// <summary>
        /// Returns SizeF.Empty when desc, g or font is null. A custom measure result wins unless it
        /// is empty. Otherwise the width is the icon slot plus the text width, and the height is
        /// the larger of the two.
        /// </summary>
        public static SizeF Measure(this TypeDescription desc, IGraphics g, BriveVik.Drawing.Font font, RectangleF supposedBounds)
        {
            if (desc == null)
                return SizeF.Empty;

            if (g == null)
                return SizeF.Empty;

            if (font == null)
                return SizeF.Empty;

            if (desc.CustomPaintMeasure != null)
            {
                DrawTypeDescriptionArgs args = new DrawTypeDescriptionArgs();
                args.Graphics = g;
                args.Font = font;
                args.Bounds = supposedBounds;
                SizeF custom = desc.CustomPaintMeasure(
                    desc, desc.CustomPaintContext, args);
                if (!custom.IsEmpty)
                    return custom;
            }

            SizeF sz = SizeF.Empty;
            // Removes 2 pixels from each side, the same inset that Draw applies before painting.
            supposedBounds.Inflate(-2, 0);

            string s = desc.FullCaption;

            if (desc.IconProvider != null)
            {
                // The icon slot is the smaller of the row height and the preferred image height,
                // plus a 2-pixel gap. For example, a row height of 20 and a preferred height of 16
                // give 18, which is added to the width and also used as the minimum height.
                float fWidth = Math.Min(supposedBounds.Height, desc.PreferredImageSize.Height);
                fWidth += 2;
                sz.Width += fWidth;
                if (sz.Height < fWidth)
                    sz.Height = fWidth;

                // The text is then measured only in the width left after the icon slot.
                supposedBounds.X += fWidth;
                supposedBounds.Width -= fWidth;
            }
            if (!TypeDescription.UseCompatibleTextRendering)
            {
                string sText = desc.FullCaption;
                // The width is rounded up and then reduced by 10, so 100.3 becomes 101 and then
                // 91.
                var size = Size.Ceiling(supposedBounds.Size).ToGDI();
                size.Width -= 10; // Let ellipsis draw a few pixels.

                // Uses the same flags as the shortening pass in DrawText, so the measured width
                // reflects the shortened caption.
                WinFormsGDI.Size sizeText
                    = System.Windows.Forms.TextRenderer.MeasureText(
                    sText, font.ToGDI(true), size,
                    System.Windows.Forms.TextFormatFlags.ModifyString | System.Windows.Forms.TextFormatFlags.PathEllipsis | System.Windows.Forms.TextFormatFlags.VerticalCenter);
                sz.Width += sizeText.Width;
                if (sz.Height < sizeText.Height)
                    sz.Height = sizeText.Height;
            }
            else
            {
                // Compatible-rendering branch: measures with the shared format inside the bounds
                // reduced by the icon, without the 10-pixel reserve.
                SizeF size = g.MeasureString(s, font, supposedBounds.Size, s_sf);

                sz.Width += size.Width;
                if (sz.Height < size.Height)
                    sz.Height = size.Height;
            }
            return sz;
        }

        /// <summary>
        /// Draws image as an imageSize square at the left of bounds and returns bounds moved past
        /// it plus a 2-pixel gap. A null image returns bounds unchanged, and a disabled bitmap is
        /// converted to greyscale first.
        /// </summary>
        public static RectangleF DrawIcon(this IImage image, float imageSize, DrawTypeDescriptionArgs args, RectangleF bounds)
        {
            if (image == null)
                return bounds;

            if (args.State == UIElementItemStates.Disabled &&
                image is IBitmap)
                image = BriveVik.Common.Graphics.BitmapHelper.BitmapHelper.ToGreyscaleBitmap(
                    (IBitmap) image, args.Graphics.DrawingFactory );

            // The top offset is rounded up: a height of 20 and an image of 15 give top + ceil(2.5)
            // = top + 3. When the image is taller than bounds, it is aligned to the top instead.
            var top = bounds.Height <= imageSize ? bounds.Top : bounds.Top + (float)Math.Ceiling((bounds.Height - imageSize) / 2);
            args.Graphics.DrawImage(image, bounds.Left, top, imageSize, imageSize);

            bounds.X += imageSize + 2;
            bounds.Width -= imageSize + 2;
            return bounds;
        }
        /// <summary>
        /// Draws text in GrayText when the state is disabled. When returnNewBounds is true, the
        /// result is bounds moved past the text plus 2 pixels; otherwise bounds is returned
        /// unchanged.
        /// </summary>
        public static RectangleF DrawText(this string text, DrawTypeDescriptionArgs args, RectangleF bounds, string separator, bool returnNewBounds)
        {
            RectangleF newBounds = bounds;
            Brush brush = args.Brush;
            if (args.State == UIElementItemStates.Disabled)
            {
                brush = SystemBrushes.GrayText;
            }

            if (!TypeDescription.UseCompatibleTextRendering)
            {
                // Separators are swapped for backslashes so PathEllipsis treats the caption as a
                // path. For example, separator "." turns "A.B.C" into "A\B\C".
                string sText = text.Replace(separator, "\\");
                var size = Size.Ceiling(bounds.Size);
                size.Width -= 10; // Let ellipsis draw a few pixels.
                // The returned size is discarded. With ModifyString, TextRenderer writes the
                // shortened text into sText itself.
                System.Windows.Forms.TextRenderer.MeasureText(
                    sText, args.Font.ToGDI(true), size.ToGDI(),
                    System.Windows.Forms.TextFormatFlags.ModifyString | System.Windows.Forms.TextFormatFlags.PathEllipsis | System.Windows.Forms.TextFormatFlags.VerticalCenter);

                // The shortened text ends at a NUL character, and everything from that point on is
                // cut off.
                int separatorIndex = sText.IndexOf('\0');
                if (separatorIndex > -1)
                    sText = sText.Substring(0, separatorIndex);
                text = sText.Replace("\\", separator);

                // The brush is used as a SolidBrush colour. No ellipsis flag is passed because the
                // text was already shortened above.
                System.Windows.Forms.TextRenderer.DrawText(args.Graphics.ToGDI(),
                    text, args.Font.ToGDI(true), bounds.Ceiling().ToGDI(),
                    ((SolidBrush)brush).Color.ToGDI(),
                    System.Windows.Forms.TextFormatFlags.VerticalCenter);

                if (returnNewBounds)
                {
                    WinFormsGDI.Size textSize = System.Windows.Forms.TextRenderer.MeasureText(
                        text, args.Font.ToGDI(true), bounds.Ceiling().Size.ToGDI(),
                        System.Windows.Forms.TextFormatFlags.VerticalCenter);

                    // For example, a text width of 40 moves X right by 42 and shrinks Width by 42.
                    newBounds.X += textSize.Width + 2;
                    newBounds.Width -= textSize.Width + 2;
                }
            }
            else
            {
                args.Graphics.DrawString(text, args.Font, brush, bounds, s_sf);
                if (returnNewBounds)
                {
                    SizeF textSize = args.Graphics.MeasureString(text, args.Font, bounds.Size, s_sf);
                    // When the first transform element is 1 (no horizontal scaling), the width is
                    // rounded up to whole pixels.
                    if (args.Graphics.Transform.Elements[0] == 1)
                        textSize.Width = (int)Math.Ceiling(textSize.Width);
                    newBounds.X += textSize.Width + 2;
                    newBounds.Width -= textSize.Width + 2;
                }
            }

            return newBounds;
        }

        /// <summary>
        /// Prepare proper arguments used in order to retrieve the icon of a TypeDescription.
        /// </summary>
        public static BriveVik.Common.Graphics.IconProviderArgs GetIconProviderArgs(
            DrawTypeDescriptionArgs args,
            float imgSize)
        {
            // Both dimensions are imgSize with a minimum of 16 and truncated, so 12 gives 16x16
            // and 20.6 gives 20x20.
            return new BriveVik.Common.Graphics.IconProviderArgs(
                new BriveVik.Drawing.Size(
                    (int)Math.Max(16, imgSize),
                    (int)Math.Max(16, imgSize)
                ),
                args.BackColor,
                args.Graphics.DrawingFactory
            );
        }

        /// <summary>
        /// Draw the contents of a single item in a combobox list, decendents list or address bar.
        /// </summary>
        /// <param name="desc">
        /// Model of the namespace/assembly/project element to paint.
        /// Determines the icon, prepend symbol etc.
        /// </param>
        public static void Draw(this TypeDescription desc, DrawTypeDescriptionArgs args)
        {
            if (desc == null)
                return;

            if (args == null || args.Graphics == null || args.Font == null)
                return;

            // A custom painter returning true has drawn everything; false falls through to the
            // default icon and caption.
            if (desc.CustomPaint != null &&
                desc.CustomPaint(desc, desc.CustomPaintContext, args))
                return;

            RectangleF bounds = args.Bounds;
            Brush br = args.Brush;
            // SetClip below changes the graphics state, so it is saved here and restored in
            // finally even if drawing throws.
            var state = args.Graphics.Save();
            try
            {
                bounds.Inflate(-2, 0);
                args.Graphics.SetClip(bounds);
                if (desc.IconProvider != null)
                {
                    // The icon size comes from the font height, capped by the row height, unlike
                    // Measure, which uses PreferredImageSize.
                    float imgSize = Math.Min(bounds.Height, args.Font.Height);
                    BriveVik.Common.Graphics.IconProviderArgs iconArgs = GetIconProviderArgs(args, imgSize);
                    IImage icon = desc.GetIcon(iconArgs);
                    if (icon != null)
                        bounds = DrawIcon(icon, imgSize, args, bounds);
                }

                string str = desc.FullCaption;
                // The bounds after the text are not needed, so returnNewBounds is false.
                bounds = DrawText(str, args, bounds, desc.Separator, false);
            }
            finally
            {
                args.Graphics.Restore(state);
            }
        }

        /// <summary>
        /// Compute whether the controls contents would fall inside the given boundaries.
        /// </summary>
        /// <param name="desc">The contents to paint.</param>
        /// <param name="g">The Graphics instance under construction to (later) pass to the paint method.</param>
        /// <param name="font">The font to use.</param>
        /// <param name="rcBounds">The available bounds.</param>
        /// <returns>True to indicate that the paint conforms to the bounds, false else.</returns>
        public static bool FitsBounds(this TypeDescription desc, IGraphics g, BriveVik.Drawing.Font font, RectangleF rcBounds)
        {
            // A missing desc, graphics or font counts as fitting.
            if (desc == null || g == null || font == null)
                return true;

            BriveVik.Drawing.Drawing2D.GraphicsState state = g.Save();
            try
            {
                rcBounds.Inflate(-2, 0);
                // The custom measure is used only when a custom painter also exists, and only its
                // width is compared.
                if (desc.CustomPaint != null &&
                    desc.CustomPaintMeasure != null)
                {
                    DrawTypeDescriptionArgs args = new DrawTypeDescriptionArgs();
                    args.Graphics = g;
                    args.Font = font;
                    args.Bounds = rcBounds;
                    SizeF custom = desc.CustomPaintMeasure(
                        desc, desc.CustomPaintContext, args);
                    return custom.Width <= rcBounds.Width;
                }

                string s = desc.FullCaption;

                if (desc.IconProvider != null)
                {
                    // Reserves the PreferredImageSize width plus 2 for the icon, with no
                    // row-height cap.
                    rcBounds.X = rcBounds.X + desc.PreferredImageSize.Width + 2;
                    rcBounds.Width -= desc.PreferredImageSize.Width + 2;
                }

                // Measured without bounds or format, so the full caption width is compared. For
                // example, a width of 120 in bounds of 130 with a 16-pixel icon leaves
                // 130-4-18=108, so it does not fit.
                var sz = g.MeasureString(s, font);

                return sz.Width <= rcBounds.Width;
            }
            finally
            {
                g.Restore(state);
            }
        }
    }
}
