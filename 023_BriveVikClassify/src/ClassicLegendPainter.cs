using System;
using System.Windows.Forms;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Classify
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using BriveVik.Common.Graphics;

    /// <summary>
    /// All settings are plain fields read at the start of each call, so a change takes effect on
    /// the next DrawLegend or RenderLegendAsHtml call.
    /// </summary>
    public class ClassicLegendPainter : ILegendPainter, ILegendHtmlRenderer
    {
        #region Eigenschaften

        /// <summary>
        /// Prefix for classes without a lower bound; it is drawn in the lower-value column,
        /// followed by the upper value.
        /// </summary>
        private string untenOffen = "bis unter";
        /// <summary>
        /// Suffix for classes without an upper bound; it is drawn right after the lower value.
        /// </summary>
        private string obenOffen = "und mehr";
        /// <summary>
        /// Separator drawn between lower and upper bound of a class that has both.
        /// </summary>
        private string bis = "...";
        private bool showBezeichnung = false;
        private bool showValues = true;
        /// <summary>
        /// When set, the rest class is drawn first, ahead of the indexed classes, and counts as one
        /// extra row.
        /// </summary>
        private bool showRestklasse = false;
        /// <summary>
        /// When false, the column count is forced to 1 in both renderers.
        /// </summary>
        private bool allowMultiColumn = true;
        private string infoText = "";
        private string copyrightText = "";
        /// <summary>
        /// Horizontal alignment of the caption; vertically it is always centred in its band.
        /// </summary>
        private StringAlignment captionAlignment = StringAlignment.Center;

        public bool AllowMultiColumn
        {
            get { return allowMultiColumn; }
            set { allowMultiColumn = value; }
        }

        public string UntenOffenText
        {
            get { return untenOffen; }
            set { untenOffen = value; }
        }

        public string ObenOffenText
        {
            get { return obenOffen; }
            set { obenOffen = value; }
        }

        public string BisText
        {
            get { return bis; }
            set { bis = value; }
        }

        public bool ShowBezeichnung
        {
            get { return showBezeichnung; }
            set { showBezeichnung = value; }
        }

        public bool ShowValues
        {
            get { return showValues; }
            set { showValues = value; }
        }

        public bool ShowRestklasse
        {
            get { return showRestklasse; }
            set { showRestklasse = value; }
        }

        public string InfoText
        {
            get { return infoText; }
            set { infoText = value; }
        }

        public string CopyrightText
        {
            get { return copyrightText; }
            set { copyrightText = value; }
        }

        public StringAlignment CaptionAlignment
        {
            get { return captionAlignment; }
            set { captionAlignment = value; }
        }

        /// <summary>
        /// Adds a 2% side inset to the caption band and a margin of one column gap on both sides of
        /// the legend.
        /// </summary>
        private bool margins = false;
        public bool Margins
        {
            get { return margins; }
            set { margins = value; }
        }

        #endregion

        /// <summary>
        /// Lower bound as text: the rest class yields its name, a null bound yields "", and
        /// IFormattable values use the classification's FormatString with a null provider, i.e. the
        /// current culture.
        /// </summary>
        private string kv(Klassifizierung k, Werteklasse wk)
        {
            if (wk.Equals(wk.Klassifizierung.Restklasse))
                return wk.bezeichnung;
            else if (wk.von == null)
                return "";
            else if (wk.von is IFormattable)
                return (wk.von as IFormattable).ToString(k.FormatString, null);
            else
                return wk.von.ToString();
        }

        /// <summary>
        /// Upper bound as text, formatted like kv but without the rest-class case.
        /// </summary>
        private string kb(Klassifizierung k, Werteklasse wk)
        {
            if (wk.bis == null)
                return "";
            else if (wk.bis is IFormattable)
                return (wk.bis as IFormattable).ToString(k.FormatString, null);
            else
                return wk.bis.ToString();
        }

        #region ILegendPainter Members

        /// <summary>
        /// Zeichnet die Klassifizierung 
        /// </summary>
        /// <param name="g">Zeichenfläche</param>
        /// <param name="k">Klassifizierung mit der zu zeichnenden Legende.</param>
        /// <param name="r">Rectangle in das die Klassifizierung gezeichnet werden soll.</param>
        public void DrawLegend(Klassifizierung k, string caption, RectangleF r, Graphics g)
        {
            // Auf der sicheren Seite ...
            if (r.Width == 0 || r.Height == 0)
                return;

            // Inset of 1/50 per side: a 500x200 rectangle becomes Inflate(-10, -4), i.e. 480x192.
            RectangleF cr = r;
            cr.Inflate(-cr.Width / 50, -cr.Height / 50);
            Font fnt;
            int cols, spaltenbreite, boxengroesse, rowheight, infocolumns, textRows;
            RectangleF text, legend;
            float maxFontSize;
            // Columns follow the aspect ratio: 480x192 gives sqrt(2.5)+0.5 = 2.08, floored to 2
            // columns; a tall area still yields at least 1.
            float sqr = allowMultiColumn ?
                        (float)System.Math.Sqrt(cr.Width / cr.Height) + 0.5f :
                        1;
            cols = Math.Max(1, (int)System.Math.Floor(sqr));
            infocolumns = infoText == "" && copyrightText == "" ? 0 : 1;
            // With 5 classes, no rest class and 2 columns, textRows = ceil(5/2) = 3.
            int rows = k.Count + (showRestklasse ? 1 : 0);
            textRows = (int)System.Math.Ceiling(rows / (float)cols);

            // Definiere Titel-Rectangle
            StringFormat sf = new StringFormat(StringFormat.GenericTypographic);
            text = cr;
            legend = cr;
            // The caption band takes the top fifth of the inset area and the legend the remaining
            // four fifths; for a height of 192 that is 38.4 and 153.6.
            legend.Y = cr.Top + cr.Height / 5;
            legend.Height = cr.Height - cr.Height / 5;
            text.Height = legend.Top - text.Top;

            // Anpassen der Schriftgröße von caption (vom Titel), Kunde wollte noch 2% Rand.
            if (margins)
                text.Inflate(text.Width * -0.02f, 0);
            // The caption font starts at the band height and is shrunk until the caption fits;
            // AdjustFont disposes the font it replaces, so only its returned font may be used
            // afterwards.
            fnt = new Font("Arial", text.Height);
            // Hilfsmethode aufrufen, um Font innerhalb struct-Text anzupassen
            fnt = AdjustFont(g, fnt, caption, text);
            // The fitted caption size caps the entry font below, so entries never exceed 90% of
            // the caption.
            maxFontSize = fnt.Size;

            sf.Alignment = captionAlignment;
            sf.LineAlignment = StringAlignment.Center;
            // XOR toggles the LineLimit flag inherited from GenericTypographic rather than setting
            // it.
            sf.FormatFlags ^= StringFormatFlags.LineLimit;
            g.DrawString(caption, fnt, Brushes.Black, text, sf);

            // Legende
            spaltenbreite = (int)(legend.Width / 20);
            int margin = margins ? spaltenbreite : 0;
            // Width of one value column after gaps and margins: legend width 480, gap 480/20 = 24,
            // 2 columns, no info column, no margins gives (480 - 24) / 2 = 228.
            int swidth = (int)((legend.Width - (cols + infocolumns - 1) * spaltenbreite - 2 * margin) / (cols + infocolumns));
            // Vertical gap between rows, capped at 1/20 of the legend height: for 153.6 and 3 rows
            // it is min(7.68, 25.6) = 7 after truncation.
            boxengroesse = (int)System.Math.Min(legend.Height / 20, System.Math.Max(1, (legend.Height - textRows * (legend.Height / 6)) / textRows));
            // The rest of the height is split evenly into rows, (153.6 - 21) / 3 = 44; with no
            // rows at all a height of 20 is used.
            rowheight = textRows > 0 ? (int)((legend.Height - textRows * boxengroesse) / textRows) : 20;
            // Row height is capped at a quarter of the column width, 57 in the example.
            if (rowheight > swidth / 4) rowheight = swidth / 4;

            // Index -1 stands for the rest class, so starting there draws it before k[0].
            int ri = showRestklasse ? -1 : 0;
            int row = 0;
            fnt.Dispose();
            // Entry font: row height or 90% of the caption size, whichever is smaller.
            fnt = new Font("Arial", System.Math.Min(rowheight, maxFontSize * 0.9f));

            Matrix origTrans = g.Transform;
            // From here on all coordinates are relative to the legend's top-left corner; the
            // original transform is restored at the end.
            g.TranslateTransform(legend.Left, legend.Top, MatrixOrder.Append);


            // After the cap above, rowheight never exceeds swidth/4, so the box is half a row
            // high, 22 in the example.
            int boxsize = rowheight > swidth / 4 ? swidth / 4 : rowheight / 2;
            SizeF mw = new SizeF();
            SizeF mb = new SizeF((float)(swidth - boxsize), (float)rowheight);
            string str;
            SizeF szr, szb, szu, szo, szw, szBis, szBez, szRest;
            szr = new SizeF();
            szb = new SizeF();
            szu = new SizeF();
            szo = new SizeF();
            szw = new SizeF();
            szBis = new SizeF();
            szBez = new SizeF();
            szRest = new SizeF();
            // -2 marks that no class supplied the widest lower bound, upper bound or name; -1
            // would be the rest class.
            int rkVon = -2, rkBis = -2, rkB = -2;

            #region berechne Breite der Werteklasse
            // First pass measures, per part of the label, the widest text so that later drawing
            // can align lower bounds, separators, upper bounds and names in fixed columns across
            // all rows.
            for (int i = ri; i < k.Count; i++)
            {
                Werteklasse wk = (i == -1) ? k.Restklasse : k[i];

                if (showValues)
                {
                    if (i == -1)
                        str = wk.bezeichnung;
                    else if (wk.von != null && wk.bis != null)
                        str = kv(k, wk) + bis + kb(k, wk);
                    else if (wk.von != null)
                        str = kv(k, wk) + obenOffen;
                    else if (wk.bis != null)
                        str = untenOffen + kb(k, wk);
                    else
                        str = "??";
                    szw = g.MeasureString(str, fnt);
                    if (szw.Width > mw.Width)
                        mw.Width = szw.Width;
                    if (szw.Height > mw.Height)
                        mw.Height = szw.Height;

                    // Kaufe die max. Breiten ein
                    if (i != -1)
                    {
                        if (wk.von == null)
                        {
                            // untenOffen ...
                            szw = g.MeasureString(untenOffen, fnt);
                            if (szw.Width > szu.Width)
                                szu.Width = szw.Width;
                            if (szw.Height > szu.Height)
                                szu.Height = szw.Height;
                        }
                        else
                        {
                            szw = g.MeasureString(kv(k, wk), fnt);
                            if (szw.Width > szr.Width)
                            {
                                szr.Width = szw.Width;
                                rkVon = i;
                            }
                            if (szw.Height > szr.Height)
                                szr.Height = szw.Height;
                        }
                    }

                    if (i != -1)
                    {
                        if (wk.bis == null)
                        {
                            // obenOffen ...
                            szw = g.MeasureString(obenOffen, fnt);
                            if (szw.Width > szo.Width)
                                szo.Width = szw.Width;
                            if (szw.Height > szo.Height)
                                szo.Height = szw.Height;
                        }
                        else
                        {
                            szw = g.MeasureString(kb(k, wk), fnt);
                            if (szw.Width > szb.Width)
                            {
                                szb.Width = szw.Width;
                                rkBis = i;
                            }
                            if (szw.Height > szb.Height)
                                szb.Height = szw.Height;
                        }
                    }
                }

                if (i != -1 && showBezeichnung)
                {
                    szw = g.MeasureString(wk.bezeichnung, fnt);
                    if (szw.Width > szBez.Width)
                    {
                        szBez.Width = szw.Width;
                        rkB = i;
                    }
                    if (szw.Height > szBez.Height)
                        szBez.Height = szw.Height;
                }

            }
            szBis = g.MeasureString(bis, fnt);
            szw = g.MeasureString(" ", fnt);
            szRest = g.MeasureString(k.Restklasse.bezeichnung, fnt);
            #endregion

            // The available label width is one column minus the box and one space.
            mb.Width -= szw.Width;
            RectangleF mr = new RectangleF(0, 0, mb.Width, mb.Height);
            short usecase = 0;
            float umrissbreite = 0f;
            Werteklasse wkVon = rkVon < 0 ? k.Restklasse : k[rkVon];
            Werteklasse wkBis = rkBis < 0 ? k.Restklasse : k[rkBis];
            str = "";

            // Choose the label whose width best represents the widest row and fit the font to it.
            // usecase 1: the lower-open prefix is wider than lower value plus space plus
            // separator; usecase 3: the upper-open suffix is wider than separator, space and upper
            // value; otherwise lower, separator and upper of the widest classes are combined.
            if (showValues)
            {
                if (szu.Width > szr.Width + szw.Width + szBis.Width)
                {
                    str = untenOffen + " ";
                    usecase = 1;
                }
                else
                {
                    str = kv(k, wkVon) + " " + bis + " ";
                }
                if (szo.Width > szBis.Width + szw.Width + szb.Width)
                {
                    // usecase 2: both open texts dominate, so the width is split between them in
                    // proportion to their measured widths and each is fitted separately.
                    if (szu.Width > szr.Width + szw.Width + szBis.Width)
                    {
                        str = untenOffen;
                        umrissbreite = szu.Width + szo.Width - szBis.Width +
                                szw.Width + szBez.Width;
                        mr.Width = mb.Width * szu.Width / umrissbreite;
                        usecase = 2;
                    }
                    else
                    {
                        str = kv(k, wkVon) + " " + obenOffen;
                        usecase = 3;
                    }
                }
                else
                {
                    str += kb(k, wkBis);
                }
            }
            if (showBezeichnung)
            {
                if (str.Length > 0)
                    str += " ";
                str += k[rkB].bezeichnung;
            }
            // The font may only shrink here; the second fit for usecase 2 starts from the already
            // shrunk font.
            fnt = AdjustFont(g, fnt, str.ToString(), mr);
            if ((usecase == 2))
            {
                mr.Width = mb.Width * szo.Width / umrissbreite;
                fnt = AdjustFont(g, fnt, obenOffen, mr);
            }
            // All column widths are measured again with the final font, since the first pass used
            // the larger starting font.
            if (rkVon != -2)
                szr = g.MeasureString(kv(k, wkVon), fnt);
            szBis = g.MeasureString(bis, fnt);
            if (rkBis != -2)
                szb = g.MeasureString(kb(k, wkBis), fnt);
            if (rkB != -2)
                szBez = g.MeasureString(k[rkB].bezeichnung, fnt);
            szu = g.MeasureString(untenOffen, fnt);
            szo = g.MeasureString(obenOffen, fnt);
            szw = g.MeasureString(" ", fnt);
            szRest = g.MeasureString(k.Restklasse.bezeichnung, fnt);

            // also jetzt ... Infotext ...
            if (infocolumns > 0)
            {
                Rectangle infoRect = new Rectangle();
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Near;
                infoRect.X = 0;
                infoRect.Y = 0;
                infoRect.Width = swidth;
                infoRect.Height = (int)(legend.Height - text.Height) - (copyrightText == "" ? 0 : (boxengroesse + rowheight)); 

                if (infoText != "")
                {
                    // This overload measures with wrapping, so the info text may span several
                    // lines; its result becomes the font for all following entries.
                    fnt = AdjustFont(g, fnt, infoText, infoRect, sf);
                }
            }
            sf.LineAlignment = StringAlignment.Center;
            sf.Alignment = StringAlignment.Near;

            Rectangle box = new Rectangle();
            PointF rp = new PointF();
            int offset = margin;
            // Outer loop advances one column, inner loop fills it top to bottom until textRows
            // entries are drawn or the classes run out.
            while (ri < k.Count)
            {
                int down = 0;
                while (ri < k.Count)
                {
                    Werteklasse wk = (ri == -1) ? k.Restklasse : k[ri];
                    box.X = offset;
                    box.Y = down + boxengroesse;
                    box.Width = box.Height = boxsize;
                    g.FillRectangle(wk.farbe.ToGDI(), box);
                    g.DrawRectangle(Pens.Black, box);

                    rp.X = box.Right;
                    rp.Y = box.Top + boxsize / 2;
                    // Far alignment draws text ending at rp, so rp.X is advanced by a column's
                    // full width before each draw, right-aligning values within that column.
                    sf.Alignment = StringAlignment.Far;
                    if (showValues)
                    {
                        if (ri == -1)
                        {
                            rp.X += szRest.Width;
                            g.DrawString(wk.bezeichnung, fnt, Brushes.Black, rp, sf);
                        }
                        else if (wk.von == null)
                        {
                            rp.X += szu.Width;
                            g.DrawString(untenOffen, fnt, Brushes.Black, rp, sf);
                        }
                        else
                        {
                            rp.X += szr.Width;
                            g.DrawString(kv(k, wk), fnt, Brushes.Black, rp, sf);
                        }

                        // Cursor moves past one space, then past the separator column and the
                        // upper-value column, each right-aligned at its end.
                        rp.X += szw.Width;
                        if (ri != -1)
                        {
                            if (wk.bis == null)
                            {
                                sf.Alignment = StringAlignment.Near;
                                g.DrawString(obenOffen, fnt, Brushes.Black, rp, sf);
                                // After the suffix the cursor jumps to where a closed class's row
                                // would end, so names line up below each other.
                                rp.X = box.Right + szr.Width +
                                szw.Width + szBis.Width + szw.Width + szb.Width + szw.Width;
                            }
                            else
                            {
                                if (wk.von != null)
                                {
                                    rp.X += szBis.Width;
                                    g.DrawString(bis, fnt, Brushes.Black, rp, sf);
                                    rp.X += szw.Width;
                                }
                                rp.X += szb.Width;
                                g.DrawString(kb(k, wk), fnt, Brushes.Black, rp, sf);
                                rp.X += szw.Width;
                            }
                        }
                    }
                    if (ri != -1 && showBezeichnung)
                    {
                        if (!showValues)
                            rp.X += szw.Width;
                        sf.Alignment = StringAlignment.Near;
                        g.DrawString(wk.bezeichnung, fnt, Brushes.Black, rp, sf);
                    }
                    ri++;
                    row++;
                    // row counts across all columns, so every textRows entries close a column.
                    if (row % textRows == 0 || ri >= k.Count)
                        break;
                    down = down + boxengroesse + rowheight;
                }
                if (ri >= k.Count)
                    break;
                // Next column starts one gap plus one column width further right.
                offset = offset + spaltenbreite + swidth;
            }

            // Infotext
            if (infocolumns > 0)
            {
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Near;
                // Info column sits one gap and one column width beyond the offset of the last
                // legend column.
                box.X = offset + spaltenbreite + swidth;
                box.Y = boxengroesse;
                box.Width = swidth;
                box.Height = rowheight * textRows + boxengroesse * (textRows - 1) - (copyrightText == "" ? 0 : (boxengroesse + rowheight));
                if (infoText != "")
                {
                    g.DrawString(infoText, fnt, Brushes.Black, box, sf);
                }
                box.Y = box.Y + box.Height;
                box.Height = boxengroesse + rowheight;
                if (copyrightText != "")
                {
                    Font copyrightFont = new Font(fnt.FontFamily, fnt.SizeInPoints * 0.8f);
                    sf.LineAlignment = StringAlignment.Center;
                    g.DrawString(copyrightText, copyrightFont, Brushes.Black, box, sf);
                    copyrightFont.Dispose();
                }
            }

            // und zurücksetzen ...
            g.Transform =
            origTrans;
            // The transform, string format and final font are disposed here; the caption font was
            // already disposed above.
            origTrans.Dispose();
            sf.Dispose();
            fnt.Dispose();
        }

        /// <summary>
        /// Shrinks the font to 95% per step until the unwrapped string fits the rectangle, e.g. 20
        /// pt becomes 19 then 18.05. The loop also stops once the size no longer changes. Each new
        /// font is Arial whatever family came in, and the font passed in is disposed whenever a
        /// smaller one replaces it.
        /// </summary>
        private Font AdjustFont(Graphics g, Font font, string str, RectangleF rt)
        {
            while (true)
            {
                SizeF sz = g.MeasureString(str, font);
                if (sz.Width <= rt.Width &&
                    sz.Height <= rt.Height)
                {
                    return font;
                }
                float newSize = font.Size * 9.5f / 10f;
                if (newSize == font.Size)
                {
                    return font;
                }
                font.Dispose();
                font = null;
                font = new Font("Arial", newSize);
            }
        }

        /// <summary>
        /// Same shrinking as above, but measurement uses the rectangle size and string format, so
        /// the text may wrap within the width.
        /// </summary>
        private Font AdjustFont(Graphics g, Font font, string str, RectangleF rt, StringFormat sf)
        {
            while (true)
            {
                SizeF sz = g.MeasureString(str, font, rt.Size, sf);
                if (sz.Width <= rt.Width &&
                    sz.Height <= rt.Height)
                {
                    return font;
                }
                float newSize = font.Size * 9.5f / 10f;
                if (newSize == font.Size)
                {
                    return font;
                }
                font.Dispose();
                font = null;
                font = new Font("Arial", newSize);
            }
        }

        #endregion

        #region ILegendHtmlRenderer Members

        private string HtmlColor(System.Drawing.Color col)
        {
            // Lowercase #rrggbb from RGB, e.g. (255, 128, 0) gives "#ff8000"; alpha is dropped.
            return string.Format("#{0:x2}{1:x2}{2:x2}", col.R, col.G, col.B);
        }

        /// <summary>
        /// Builds an outer table with a caption header row, one cell per legend column holding its
        /// own table of rows, and an optional info cell; entries are filled column by column.
        /// </summary>
        public string RenderLegendAsHtml(Klassifizierung k, string caption)
        {
            string html;
            int rows = k.Count + (showRestklasse ? 1 : 0);
            // Column count here depends on the number of rows, not on an aspect ratio: 5 rows give
            // sqrt(5)+0.5 = 2.74, floored to 2 columns and 3 rows per column.
            float sqr = allowMultiColumn ?
                (float)(Math.Sqrt(rows) + 0.5) :
                1;
            sqr = Math.Max(1, (int)Math.Floor(sqr));
            int cols = (int)Math.Max(1,
                Math.Floor(sqr));
            // Two extra columns for the header colspan: a 5-pixel spacer cell and the info cell.
            int infocolumns = infoText == "" && copyrightText == "" ? 0 : 2;
            int textRows = (int)Math.Ceiling(rows / (float)cols);

            html = "<table width=\"100%\">\n";

            html += "<thead><tr><td colspan=\"" + (cols + infocolumns).ToString() +
            "\" align=\"left\"><p class=\"header\">" + caption + "</p></td></tr></thead>\n";
            html += "<tbody><tr><td height=\"100%\">\n";

            for (int c = 0; c < cols; c++)
            {
                html += "<table height=\"100%\" width=\"100%\">";
                for (int r = 0; r < textRows; r++)
                {
                    // der Index des Legendeneintrags in der Klassifizierung
                    int i = r + c * textRows + (showRestklasse ? -1 : 0);

                    // Indices run down each column; with the rest class shown, column 0, row 0
                    // maps to -1, the rest class, and positions past the last class are skipped.
                    if (i < k.Count)
                    {
                        // und das Legendeneintraag
                        Werteklasse wk = (i == -1) ? k.Restklasse : k[i];

                        // Each row starts with a VML rectangle filled with the representative
                        // colour of the class fill; value cells follow as lower, separator and
                        // upper, with colspan joining cells for open classes and the rest class.
                        html +=
                            "<tr><td>" +
                            "<v:rect fillcolor=\"" +
                                    HtmlColor(CommonBrush.GetRepresentativeColor(wk.farbe).ToGDI()) +
                                    "\" strokecolor=\"#000000\" " +
                                    "style=\"position:relative;top:1;left:1;width:12;height:12\"></v:rect>" +
                            "</td>";

                        // Werte Klasse
                        if (showValues)
                        {
                            // Restklasse
                            if (i == -1)
                                html += "<td colspan=\"3\" align=\"center\" nowrap>" +
                                        wk.bezeichnung +
                                        "</td>";

                            else if (wk.von == null)
                                html += "<td colspan=\"2\" align=\"right\" nowrap>" + untenOffen +
                                        "</td><td align=\"right\">" + kb(k, wk) + "</td>";
                            else if (wk.bis == null)
                                html += "<td align=\"right\">" + kv(k, wk) + "</td><td colspan=\"2\" nowrap>" +
                                        obenOffen + "</td>";
                            else
                                html += "<td align=\"right\">" + kv(k, wk) + "</td><td align=\"center\">" + bis +
                                        "</td><td align=\"right\">" + kb(k, wk) + "</td>";
                        }

                        // Werte Bezeichnung
                        if (showBezeichnung)
                            html += "<td>" + wk.bezeichnung + "</td>";

                        html += "</tr>\r\n";
                    }
                }
                html += "</table>\r\n";
                if (c < cols - 1)
                    html += "</td><td height=\"100%\">\n";
            }

            // Legende zuende ... jetzt der Infotext ...
            if (infocolumns > 0)
            {
                html += "</td><td width=5></td>" +
                    "<td height=\"100%\">" +
                    "<table height=\"100%\" width=\"100%\" valign=\"top\">" +
                    "<tr><td class=\"infotext\" valign=\"top\">" + infoText.Replace("\n", "<br/>") + "\r\n" +
                    "</td></tr>" +
                    "<tr valign=\"bottom\"><td class=\"copyrighttext\">" + copyrightText + "</td></tr>" +
                    "</table>";
            }

            html += "</td></tr></tbody>\r\n";
            html += "</table>\r\n";

            return html;
        }

        #endregion
    }
}
