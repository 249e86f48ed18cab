/*
 * Two legend contracts for a Klassifizierung and caption: one returns HTML text, the other draws
 * into a rectangle on a Graphics.
 */
using System.Drawing;

namespace BriveVik.Classify {
    public interface ILegendHtmlRenderer {
        string RenderLegendAsHtml(Klassifizierung k, string caption);
    }

    public interface ILegendPainter {
        void DrawLegend(Klassifizierung k, string caption, RectangleF r, Graphics g);
    }

}
