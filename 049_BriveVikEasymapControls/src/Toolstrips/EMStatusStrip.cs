/*
 * Status bar that takes its colours from the scheme passed to the theming callback. It also draws
 * a one-pixel line along its top edge in the focused status-bar background of the global current
 * scheme.
 */
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Theming;
using BriveVik.Theming.Winforms;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.Toolstrips
{
    public class EMStatusStrip : DefaultSizeStatusStrip
    {
        static EMStatusStrip()
        {
            AmbientColorTheming.SetCustomTheming(typeof(EMStatusStrip),
                (c, args) =>
                {
                    c.BackColor = args.ColorScheme.StatusBar.Default.Background;
                    c.ForeColor = args.ColorScheme.StatusBar.Default.Foreground;
                    ((StatusStrip)c).UpdateItems();
                }, false, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Drawn after the base paint, so the line sits on top of the background and the items.
            using (var p = new Pen(GlobalColorScheme.Current.StatusBar.Focused.Background))
            {
                e.Graphics.DrawLine(p, 0, 0, this.Width, 0);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            foreach (var item in this.Items.Cast<ToolStripItem>())
            {
                // Auto-sized items measure themselves, so only fixed widths are scaled: 80 by 1.25
                // gives 100.
                if (!item.AutoSize)
                {
                    item.Width = (int) (item.Width * factor.Width);
                }
            }
        }
    }
}
