/*
 * Context menu whose item images start at 24x24 scaled by the control's auto-scale factor and
 * whose colours come from the ambient menu-bar scheme. The static constructor registers the
 * theming callback once for the type. Each time the menu opens, its items are refreshed and the
 * first image-less menu item at each level gets a blank bitmap, which is cached in one static
 * field shared by all instances.
 */
using System.ComponentModel;
using System.Drawing;
using BriveVik.Common.Logging;
using BriveVik.Theming;
using BriveVik.Theming.Winforms;
using System.Windows.Forms;
using BriveVik.Common.Controls.Toolstrips;
using System;

namespace BriveVik.Easymap.Controls.Toolstrips
{
    public class EMContextMenuStrip : DefaultSizeContextMenuStrip
    {
        private static Bitmap s_lastBmp;

        protected virtual Size DefaultImageScalingSize { get; } = new Size(24, 24);
        protected virtual int DefaultToolStripHeight { get; } = 34;

        /// <summary>
        /// Text form of the 24x24 default, so the designer treats that size as unchanged and does
        /// not serialize it.
        /// </summary>
        private const string DefaultImageScalingSizeString = "24,24";
        
        public EMContextMenuStrip(IContainer c) : base(c)
        {
            this.Init();
        }

        public EMContextMenuStrip()
        {
            this.Init();
        }

        private void Init()
        {
            var factor = this.GetAutoScaleFactor();
            this.ImageScalingSize = this.DefaultImageScalingSize.Scale(factor);
        }

        static EMContextMenuStrip()
        {
            // The callback runs on later scheme changes only, not when a menu is created, and it
            // also reaches child controls.
            const bool applyOnCreation = false;
            const bool applyRecursive = true;

            AmbientColorTheming.SetCustomTheming(typeof(EMContextMenuStrip),
                (control, args) =>
                {
                    var item = (EMContextMenuStrip)control;
                    var renderer = ThemedToolstripRenderer.Instance(ToolstripModes.SystemOrTable);
                    ToolstripHelper.ApplyRenderer(renderer, item, true, false);
                    item.BackColor = GlobalColorScheme.Current.MenuBar.Default.Background;
                    item.ForeColor = GlobalColorScheme.Current.MenuBar.Default.Foreground;
                    item.UpdateItems();
                }, applyOnCreation, applyRecursive);
        }

        /// <summary>
        /// Applies the current ambient colour scheme now. The theming above runs only on later
        /// scheme changes, so a menu created after the last change is coloured through this call.
        /// </summary>
        public void ApplyAmbientColorScheme()
        {
            AmbientColorTheming.ApplyColorScheme(this, ApplyColorSchemeArgs.ThemedControlDefault(this));
        }

        /// <summary>
        /// Adds 6 to each side length of the image, so the unscaled 24x24 gives 30x30, a height of
        /// 30.
        /// </summary>
        private Size DefaultItemHeight => new Size(this.ImageScalingSize.Width + 6, this.ImageScalingSize.Height + 6);

        protected override void OnOpening(CancelEventArgs e)
        {
            // The base call raises Opening first, so items added by its handlers are included in
            // the update and in the blank-image pass.
            base.OnOpening(e);

            this.UpdateItems();
            SetItemHeight(this.Items, this.DefaultItemHeight.Height, this.ImageScalingSize);
        }

        /// <summary>
        /// Holt das zuletzt erzeugte Leerbild oder erzeugt ein neues. Ist nötig, weil untershiedliche
        /// Größen unterschiedliche Leerbilder benötigen.
        /// </summary>
        private static Bitmap GetEmptyBitmap(Size s)
        {
            // Reuse only happens on an exact size match. Requests for 24x24, then 30x30, then
            // 24x24 again create three bitmaps.
            if (s_lastBmp != null && s_lastBmp.Size == s)
                return s_lastBmp;

            s_lastBmp = new Bitmap(s.Width, s.Height);
            using (var g = Graphics.FromImage(s_lastBmp))
            {
                g.Clear(Color.Black);
            }

            return s_lastBmp;
        }

        private static void SetItemHeight(ToolStripItemCollection c, int height, Size imageScalingSize)
        {
            // Erertes Element mit nicht-verbreiterbarem Leerbild versehen, damit das Menü im vernünftigen Umfang wächst
            bool first = true;

            foreach (var x in c)
            {
                var i = x as ToolStripMenuItem;
                if (i != null)
                {
                    // The flag turns false only once a blank image is assigned. With items A (has
                    // image), B and C (none), A stays unchanged and only B gets the blank.
                    if (first && i.Image == null)
                    {
                        i.Image = GetEmptyBitmap(imageScalingSize);
                        i.DisplayStyle = ToolStripItemDisplayStyle.Text;
                        first = false;
                    }

                    if (i.HasDropDownItems)
                    {
                        // Each submenu starts with its own flag, so every dropdown level gets its
                        // own blank-image item.
                        SetItemHeight(i.DropDownItems, height, imageScalingSize);
                    }
                }
            }
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            // The cast truncates: 24x24 times 1.25 gives 30x30, and times 1.3 gives 31x31 (31.2
            // cut down).
            this.ImageScalingSize = new Size(
                (int)(this.ImageScalingSize.Width * factor.Width),
                (int)(this.ImageScalingSize.Height * factor.Height));
        }

        [DefaultValue(typeof(Size), DefaultImageScalingSizeString)]
        public new Size ImageScalingSize { get => base.ImageScalingSize;  set => base.ImageScalingSize = value; }
    }
}
