#region usings

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using BriveVik.GDI.Rtf;

#endregion

namespace BriveVik.Common.Controls.Textfields
{
	using Graphics = System.Drawing.Graphics;

    /// <summary>
    /// Dies ist ein Label, welches den Text nicht als TEXT, sondern als RTF angezeigt (aber nicht als RTF verwaltet).
    /// Dadurch kann ein RTF-Text aus Zeilen und Absätzen im Label angezeigt werden.
    /// </summary>
    /// <remarks>
    /// Seiteneffekt: Die vertikale Ausrichtung des Textes muss gesetzt werden,
    /// indem der Anfangspunkt der Ausgabe verschoben wird, anstatt die Bounding-Box des Textes zu ändern..
    /// </remarks>
    public class RtfLabel : Panel
    {
        /// <summary>
        /// Only the alignment is stored; setting it does not invalidate, so a new value shows at
        /// the next repaint.
        /// </summary>
        private ContentAlignment m_textAlign = ContentAlignment.TopLeft;
        /// <summary>
        /// Tab width in device pixels (converted using DpiX), although described as points;
        /// GetTwipTabStopWidth turns it into twips for the RTF header.
        /// </summary>
        private float m_tabStopWidth = 48;
        private bool m_bConvertSimpleHtmlTags = true;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public RtfLabel()
        {
            InitializeComponent();
            // All painting happens in OnPaint, so the background erase message is skipped to avoid
            // flicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            Resize += new EventHandler(RtfLabel_Resize);
            ResumeLayout(false);
        }

        private void RtfLabel_Resize(object sender, EventArgs e)
        {
            // Width changes the line wrapping and therefore the vertical offset, so the whole text
            // must be repainted.
            Invalidate();
        }

        /// <summary>
        /// Gibt den Tag für die Ausrichtung des Textes im (einzeiligen) Label-Kontext für die horizontale Ausrichtung zurück.
        /// </summary>
        private string GetHorizontalAlignTag()
        {
            // Only horizontal alignment maps to an RTF paragraph tag; vertical alignment is
            // handled by shifting the output origin in the paint code.
            switch (GetHorizontalAlign(TextAlign))
            {
            case StringAlignment.Center: return "\\qc";
            case StringAlignment.Far: return "\\qr";
            // Left alignment is the RTF default, so no tag is emitted.
            default: return string.Empty;
            }
        }

        /// <summary>
        /// String der am Anfang des Text kommen muss, damit er als RTF angezeigt wird.
        /// </summary>
        private string RtfStart(Color c)
        {
            var oSB = new StringBuilder();
            // Codepage 1252 and language 1031 are fixed; characters outside that codepage are not
            // escaped here.
            oSB.Append("{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang1031");
            oSB.Append("\\deftab");
            oSB.Append(GetTwipTabStopWidth());
            oSB.Append("{\\fonttbl{\\f0\\fswiss\\fcharset0 ");
            oSB.Append(this.Font.Name);
            oSB.Append(";}}");
            oSB.Append("{\\colortbl ;");
            // Color table entry 1 is the foreground colour selected by \cf1 below; entry 2 is the
            // link colour used by the A tag.
            oSB.Append(@"\red" + c.R + @"\green" + c.G + @"\blue" + c.B + ";");
            oSB.Append(@"\red0\green0\blue255;"); // Für die Links
            oSB.Append("}");
            oSB.Append(@"\viewkind4\uc1\pard");
            oSB.Append(GetHorizontalAlignTag());
            oSB.Append(@"\f0\cf1\fs");
            // RTF \fs counts half-points, e.g. a 9 pt font gives \fs18; fractional sizes are
            // truncated.
            oSB.Append(XmlConvert.ToString((int) (2*Font.SizeInPoints)));
            // The space terminates the last control word so the text that follows is not read as
            // part of it.
            oSB.Append(' ');

            return oSB.ToString();
        }


        /// <summary>
        /// Der Text, den das Rtf-Label enthält.
        /// </summary>
        [Browsable(true)]
        [Localizable(true)]
        [EditorAttribute(typeof (System.ComponentModel.Design.MultilineStringEditor),
                         typeof (System.Drawing.Design.UITypeEditor))]
        public override string Text
        {
            get { return base.Text; }
            set
            {
                // The RTF header is always built by this control, so a value that already carries
                // one would end up nested in a second header.
                if (value != null && value.StartsWith("{\\rtf"))
                    throw new ArgumentException("Es darf kein vollständiger Rtf-Text gesetzt werden");
                base.Text = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Die Ausrichtung des Textes im Textfeld.
        /// </summary>
        [DefaultValue(ContentAlignment.TopLeft)]
        [Localizable(false)]
        public ContentAlignment TextAlign
        {
            get { return m_textAlign; }
            // Setting the alignment does not trigger a repaint by itself.
            set { m_textAlign = value; }
        }

        /// <summary>
        /// Die Tabulatorbreite in Punkt.
        /// </summary>
        [DefaultValue(48f)]
        public float TabStopWidth
        {
            get { return m_tabStopWidth; }
            set { m_tabStopWidth = value; }
        }

        private int GetTwipTabStopWidth()
        {
            float pt = 0;
            using (Graphics oGraphics = CreateGraphics())
            {
                // Divides pixels by DPI to get inches.
                pt = m_tabStopWidth/oGraphics.DpiX;
            }

            // Inches to points (×72) to twips (×20); e.g. 48 px at 96 dpi gives 0.5 in = 36 pt =
            // 720 twips.
            float twip = pt*72*20;
            return (int) Math.Round(twip);
        }

        /// <summary>
        /// Gibt an, ob ein Minimum an HTML-Tags im anzuzeigenden Text innerhalb des RTF-Bereiches erlaubt ist.
        /// Falls zugelassen, dann gelten folgende Regel:
        /// <B>Fett</B>, <U>Unterstrichen</U> und <I>Kursiv</I> werden auch angezeigt.<br/>
        /// &lt;BR&gt; wird in einen Zeilenumbruch umgewandelt, <P>Text</P> in einen Absatz.
        /// <br/>
        /// &lt;UL&gt;
        /// &lt;LI&gt; Listeneintrag 1
        /// &lt;LI&gt; Listeneintrag 2
        /// &lt;/UL&gt;
        /// erzeugt Einen Aufzählungsbereich.
        /// <br/>
        /// Mit &lt;A&gt;Hallo&lt;/A&gt; können Links auf Hallo angezeigt werden.
        /// <br/>
        /// Der Ausgabebereich kann auch in Blocksatz geändert werden:
        /// &lt;JUSTIFY&gt;Text im Blocksatz&lt;/JUSTIFY&gt;
        /// Die Ausrichtung des Textinhalts im Label ist aber Unabhängig davon möglich.
        /// </summary>
        [Localizable(false)]
        [Description(
            @"Erlaubt die Verwendung von <B>, <I> und <BR> im Text und setzt diese in Rtf-Sequenzen um.")]
        public bool ConvertSimpleHtmlTags
        {
            get { return m_bConvertSimpleHtmlTags; }
            set { m_bConvertSimpleHtmlTags = value; }
        }

        /// <summary>
        /// Tags are matched case-sensitively and in upper case only; "&lt;b&gt;" stays as literal
        /// text. The text is not RTF-escaped, so backslashes and braces in it act as RTF syntax.
        /// </summary>
        private static string HtmlToRtf(string s)
        {
            s = s.Replace("<B>", @"\b ");
            s = s.Replace("</B>", @"\b0 ");
            s = s.Replace("<I>", @"\i ");
            s = s.Replace("</I>", @"\i0 ");
            s = s.Replace("<U>", @"\ul ");
            s = s.Replace("</U>", @"\ul0 ");
            s = s.Replace("<BR>", @"\par ");
            s = s.Replace("<P>", @"\par ");
            s = s.Replace("</P>", @"");
            // Each list item gets a bullet and a hanging indent: first line -260 twips, left
            // indent 320 twips.
            s = s.Replace("<LI>", @"{\pntext}{\*\pn\pnlvlblt\pnf1\pnindent0{\pntxtb\'B7}}\fi-260\li320 ");
            s = s.Replace("</LI>", @"\par ");
            s = s.Replace("<UL>", @"\pard{");
            s = s.Replace("</UL>", @"}");
            // Colour table entry 2 is blue; the braces limit the link to its group, and the
            // closing tag explicitly returns to \cf1 without underline.
            s = s.Replace("<A>", @"\cf2\ul{");
            s = s.Replace("</A>", @"}\cf1\ulnone ");
            s = s.Replace("<JUSTIFY>", @"\qj ");
            s = s.Replace("</JUSTIFY>", @"\qj0 ");


            return s;
        }


        /// <summary>
        /// Ende des Einbettungsstring für RTF-Text ohne Schattierung.
        /// </summary>
        private string RtfEnd
        {
            // Closes the last paragraph and the leading brace of the RTF header.
            get { return @"\par}"; }
        }

        private static StringAlignment GetVerticalAlign(ContentAlignment ca)
        {
            switch (ca)
            {
            case ContentAlignment.BottomLeft:
            case ContentAlignment.BottomCenter:
            case ContentAlignment.BottomRight:
                return StringAlignment.Far;

            case ContentAlignment.MiddleLeft:
            case ContentAlignment.MiddleCenter:
            case ContentAlignment.MiddleRight:
                return StringAlignment.Center;

            default:
                return StringAlignment.Near;
            }
        }

        private static StringAlignment GetHorizontalAlign(ContentAlignment ca)
        {
            switch (ca)
            {
            case ContentAlignment.TopRight:
            case ContentAlignment.MiddleRight:
            case ContentAlignment.BottomRight:
                return StringAlignment.Far;

            case ContentAlignment.TopCenter:
            case ContentAlignment.MiddleCenter:
            case ContentAlignment.BottomCenter:
                return StringAlignment.Center;

            default:
                return StringAlignment.Near;
            }
        }

        /// <summary>
        /// Der vollständige RTF-Text hinter diesem Feld.
        /// </summary>
        public string FullRtfText
        {
            get { return GetCurrentFullRtfText(false); }
        }

        /// <param name="useEnabledState">Wenn true, wird - falls diese Control disabled ist - die Standard-Vordergrundfarbe des Systems
        /// (unabhängig von der tatsächlichen Vordergrundname der Control) genommen.</param>
        protected string GetCurrentFullRtfText(bool useEnabledState)
        {
            // The disabled grey applies only when requested; FullRtfText always uses ForeColor.
            Color color = this.Enabled || !useEnabledState ? this.ForeColor : SystemColors.GrayText;
            // Conversion runs over the whole string, header included; the font name is therefore
            // also subject to the tag replacement.
            string s = string.Format("{0}{1}{2}", RtfStart(color), this.Text, RtfEnd);
            if (this.ConvertSimpleHtmlTags)
                s = HtmlToRtf(s);
            return s;
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            try
            {
                RtfLabel_Paint(this, e);
            }
            catch (Exception x)
            {
                // A failed render shows the exception message in the control instead of
                // propagating out of the paint cycle.
                e.Graphics.DrawString(x.Message, Font, new SolidBrush(ForeColor), new PointF(10, 10));
            }
        }

        private void RtfLabel_Paint(object sender, PaintEventArgs e)
        {
            // An empty text paints nothing, not even an empty RTF frame.
            if (string.IsNullOrEmpty(Text))
                return;

            var gs = e.Graphics.Save();
            // Clipping keeps the extra height added for underlines from drawing outside the
            // display area.
            using (var oClip = new Region(new Rectangle(DisplayRectangle.Location, DisplayRectangle.Size)))
                e.Graphics.Clip = oClip;

            try
            {
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                e.Graphics.PageUnit = GraphicsUnit.Pixel;
                var sRtfText = GetCurrentFullRtfText(true);
                
                // Verschiebung der Ausgabe bei vertikaler Ausrichtung
                var oSource = DisplayRectangle;
                if (GetVerticalAlign(TextAlign) != StringAlignment.Near)
                {
                    // The height is measured only when the layout is not top-aligned, which saves
                    // a second RTF layout pass in the common case.
                    var tempDisplayRect = RTFRenderer.MeasureHeight(e.Graphics, sRtfText, DisplayRectangle.Width);

                    if (GetVerticalAlign(TextAlign) == StringAlignment.Far)
                        oSource.Y = DisplayRectangle.Top + oSource.Height - tempDisplayRect;
                    else if (GetVerticalAlign(TextAlign) == StringAlignment.Center)
                        oSource.Y = DisplayRectangle.Top + (oSource.Height - tempDisplayRect)/2;
                }

                // The extra 20 px keeps underlines and descenders of the last line from being cut
                // off; the clip region still bounds the output.
                oSource.Height += 20; // Für Unterstreichungen etc.
                RTFRenderer.Render(e.Graphics, sRtfText, oSource);
            }
            catch
            {
                // Render errors show a warning icon; the outer catch in OnPaint does not see them.
                e.Graphics.DrawIconUnstretched(SystemIcons.Exclamation, DisplayRectangle);
            }
            finally
            {
                e.Graphics.Restore(gs);
            }
        }

        #region Hilfsmethoden

        public override Size GetPreferredSize(Size proposedSize)
        {
            var sRtfText = GetCurrentFullRtfText(true);
            Size proposedSizex = proposedSize;
            // The width never falls below 100 DPI-scaled pixels, even if the proposal minus
            // padding is smaller.
            int width = Math.Max(this.GetDpiAware(100),
                proposedSize.Width - this.Padding.Horizontal);
            // An unconstrained proposal has no wrap width, so a fixed 300 px is used instead.
            if (proposedSize.Width == int.MaxValue)
                width = 300;

            using (Graphics g = this.CreateGraphics())
            {
                var height = RTFRenderer.MeasureHeight(g, sRtfText, width);
                // Abs guards against a negative measured height.
                proposedSizex.Height = Math.Abs(height) + this.Padding.Vertical;
            }
            // The returned width excludes the padding, while the height includes it.
            proposedSizex.Width = width;
            return proposedSizex;
        }
        #endregion
    }
}
