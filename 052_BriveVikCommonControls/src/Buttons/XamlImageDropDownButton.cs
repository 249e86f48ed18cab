/*
 * An image button that can open a ContextMenuStrip on left mouse down, drawing a small downward
 * triangle near its right edge while a menu is set. The constructor sets zero padding, a
 * left-aligned image and a 16×16 image size. The `new` properties carry DefaultValue attributes
 * matching those values.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

namespace BriveVik.Common.Controls.Buttons
{
    public class XamlImageDropDownButton : XamlImageButton
    {
        public XamlImageDropDownButton()
        {
            Padding = new Padding(0);
            ImageAlign = ContentAlignment.MiddleLeft;
            OverwriteImageSize = new Size(16, 16);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Only the reference is dropped after base disposal; the menu itself is not disposed
            // here.
            Menu = null;
        }

        /// <summary>
        /// Redeclared only to attach a DefaultValue matching the constructor; both accessors pass
        /// straight through to the base.
        /// </summary>
        [DefaultValue(ContentAlignment.MiddleLeft)]
        public new ContentAlignment ImageAlign
        {
            get { return base.ImageAlign; }
            set { base.ImageAlign = value; }
        }

        [DefaultValue(typeof(Size), "16,16")]
        public new Size OverwriteImageSize
        {
            get { return base.OverwriteImageSize; }
            set { base.OverwriteImageSize = value; }
        }

        [DefaultValue(null)]
        public ContextMenuStrip Menu { get; set; }

        [DefaultValue(false)]
        public bool ShowMenuUnderCursor { get; set; }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            // Base mouse handling runs before the menu is shown.
            base.OnMouseDown(mevent);

            if (Menu != null && mevent.Button == MouseButtons.Left)
            {
                Point location;
                if (ShowMenuUnderCursor)
                {
                    location = mevent.Location;
                }
                else
                {
                    // The menu's top sits on the last pixel row of the button; Height 24 gives
                    // (0,23), in coordinates relative to this control.
                    location = new Point(0, Height - 1);
                }

                Menu.Show(this, location);
            }
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            // The triangle is drawn only while a menu is set, after the base has painted the
            // image.
            if (Menu != null)
            {
                // The triangle spans x to x+7 and y to y+4, starting 14 px left of the inner
                // padding edge. Width 100, right padding 0 and Height 24 give x=86, y=11 and
                // points (86,11), (93,11), (89,15).
                var x = ClientRectangle.Width - Padding.Right - 14;
                var y = ClientRectangle.Height / 2 - 1;
                // A disabled button draws the arrow in ControlDark instead of ForeColor.
                Color foreColor = Enabled ? ForeColor : SystemColors.ControlDark;
                using (Brush foreBrush = new SolidBrush(foreColor))
                {
                    var left = new Point(x + 0, y + 0);
                    var right = new Point(x + 7, y + 0);
                    var tip = new Point(x + 3, y + 4);
                    var points = new Point[] { left, right, tip };
                    pevent.Graphics.FillPolygon(foreBrush, points);
                }
            }
        }
    }

}
