/*
 * Main menu bar with a default height of 34 and 24x24 item images that grow when the control
 * scales. Its theming callback takes the menu-bar colours from the global current scheme and
 * refreshes the items on each later scheme change.
 */
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Theming;
using BriveVik.Theming.Winforms;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.Toolstrips
{
    public class EMMenuStrip : DefaultSizeMenuStrip
    {
        protected virtual Size DefaultImageScalingSize { get; } = new Size(24, 24);
        protected virtual int DefaultToolStripHeight { get; } = 34;

        private const string DefaultImageScalingSizeString = "24,24";

        public EMMenuStrip()
        {
            // Set unscaled here, and ScaleControl multiplies it when the form scales: 24x24 by 1.5
            // gives 36x36.
            this.ImageScalingSize = this.DefaultImageScalingSize;
        }

        static EMMenuStrip()
        {
            AmbientColorTheming.SetCustomTheming(typeof(EMMenuStrip),
                (c, args) =>
                {
                    c.BackColor = GlobalColorScheme.Current.MenuBar.Default.Background;
                    c.ForeColor = GlobalColorScheme.Current.MenuBar.Default.Foreground;
                    ((MenuStrip)c).UpdateItems();
                }, false, true);
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            this.ImageScalingSize = new Size(
                (int)(this.ImageScalingSize.Width * factor.Width),
                (int)(this.ImageScalingSize.Height * factor.Height));
        }

        /// <summary>
        /// Keeps the base width and takes the height from DefaultToolStripHeight, which derived
        /// classes can override.
        /// </summary>
        protected override Size DefaultSize => new Size(base.DefaultSize.Width, this.DefaultToolStripHeight);

        /// <summary>
        /// Size is hidden from the property grid and not serialized, so the designer sets only
        /// Width.
        /// </summary>
        [BrowsableAttribute(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] // Breite muss maximal sein
        public new Size Size { get => base.Size; set => base.Size = value; }

        [EditorBrowsable(EditorBrowsableState.Always), Category("Layout"), Description("Breite"), Localizable(false), DefaultValue(100)]
        public new int Width { get => base.Width; set => base.Width = value; }

        [DefaultValue(typeof(Size), DefaultImageScalingSizeString)]
        public new Size ImageScalingSize { get => base.ImageScalingSize; set => base.ImageScalingSize = value; }
    }
}
