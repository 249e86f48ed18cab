/*
 * A button that does its normal painting, then draws an extra single-line caption along its bottom
 * edge inside the padding.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Dialogs.WelcomeScreen
{
    public class ImageButton : Button
    {

        public string ImageText { get; set; }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            if (string.IsNullOrEmpty(ImageText))
                return;

            // The caption strip is one font line high, truncated to whole pixels. For example, a
            // 60-pixel-high button with a 15-pixel font and bottom padding 3 gets a strip starting
            // at y = 42, and longer text is cut with an ellipsis.
            var heightFont = (int)Font.GetHeight(pevent.Graphics);

            TextRenderer.DrawText(pevent.Graphics,
                                  ImageText,
                                  Font,
                                  new Rectangle(Padding.Left,
                                                Height - heightFont - Padding.Bottom,
                                                Width - Padding.Left - Padding.Right,
                                                heightFont),
                                  ForeColor,
                                  Color.Transparent,
                TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
        }
    }
}
