/*
 * Toolbar that docks at the top by default, hides its grip, lets images grow from 20x20, and uses
 * system rendering with overflow enabled. The constructor applies each default, and the matching
 * DefaultValue attributes let the designer skip values that still equal them. The static theming
 * registration only refreshes items on scheme changes. If that registration throws, the error is
 * logged rather than passed on, so type initialization still completes.
 */
using System;
using BriveVik.Common.Controls.Toolstrips;
using BriveVik.Common.Logging;
using BriveVik.Theming;
using BriveVik.Theming.Winforms;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.Toolstrips
{
    public class EMToolbar : DefaultSizeToolStrip
    {
        /// <summary>
        /// Instance values behind the virtual defaults. Derived toolbars change size and height by
        /// overriding the properties, not these fields.
        /// </summary>
        private Size DefDefaultImageScalingSize = new Size(20, 20);
        private int DefDefaultToolStripHeight = 28;

        protected virtual int DefaultToolStripHeight => DefDefaultToolStripHeight;
        protected virtual Size DefaultImageScalingSize => DefDefaultImageScalingSize;

        /// <summary>
        /// Text form of the 20x20 default, needed because the DefaultValue attribute on
        /// ImageScalingSize requires a constant.
        /// </summary>
        private const string DefaultImageScalingSizeString = "20,20";
        private const DockStyle DefaultDockStyle = DockStyle.Top;
        private const ToolStripGripStyle DefaultGripStyle = ToolStripGripStyle.Hidden;
        private const ImageSizingModes DefaultImageSizingMode = ImageSizingModes.Grow;
        private const bool DefaultAutoSize = true;
        private const bool DefaultStretch = true;
        private const bool DefaultCanOverflow = true;
        private const ToolStripRenderMode DefaultRenderMode = ToolStripRenderMode.System;

        public EMToolbar()
        {
            this.Dock = EMToolbar.DefaultDockStyle;
            this.GripStyle = EMToolbar.DefaultGripStyle;
            this.ImageSizingMode = EMToolbar.DefaultImageSizingMode;
            // A virtual call, so an override in a derived class supplies the starting image size.
            this.ImageScalingSize = this.DefaultImageScalingSize;
            this.AutoSize = EMToolbar.DefaultAutoSize;
            this.Stretch = EMToolbar.DefaultStretch;
            this.CanOverflow = EMToolbar.DefaultCanOverflow;
            this.RenderMode = EMToolbar.DefaultRenderMode;
        }

        static EMToolbar()
        {
            try 
            {
                AmbientColorTheming.SetCustomTheming(
                    typeof(EMToolbar),
                    (c, args) =>
                    {
                        ((ToolStrip)c).UpdateItems();
                    }, false, true);

            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
        }

        public override DockStyle Dock
        {
            get => base.Dock;
            set 
            { 
                // Left, Right and Fill are rejected with ArgumentOutOfRangeException before the
                // base value changes.
                if(value != DockStyle.Top && value != DockStyle.Bottom && value != DockStyle.None)
                {
                    throw new ArgumentOutOfRangeException("Muss DockStyle.Top, DockStyle.None oder DockStyle.Bottom sein.");
                }
                base.Dock = value;
            }
        }

        /// <summary>
        /// Default ist 28
        /// </summary>
        protected override Size DefaultSize => new Size(base.DefaultSize.Width, this.DefaultToolStripHeight);

        /// <summary>
        /// Hidden and not serialized, so the designer stores only Width; the height comes from
        /// DefaultSize and AutoSize.
        /// </summary>
        [BrowsableAttribute(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)] // Breite muss maximal sein
        public new Size Size { get => base.Size; set => base.Size = value; }

        [EditorBrowsable(EditorBrowsableState.Always), Category("Layout"), Description("Breite"), Localizable(false), DefaultValue(100)]
        public new int Width { get => base.Width; set => base.Width = value; }

        [DefaultValue(ToolStripGripStyle.Hidden)]
        public new ToolStripGripStyle GripStyle { get => base.GripStyle; set => base.GripStyle = value; }

        [DefaultValue(ImageSizingModes.Grow)]
        public new ImageSizingModes ImageSizingMode { get => base.ImageSizingMode; set => base.ImageSizingMode = value; }

        [DefaultValue(typeof(Size), DefaultImageScalingSizeString)]
        public new Size ImageScalingSize { get => base.ImageScalingSize; set => base.ImageScalingSize = value; }

        /// <summary>
        /// The attributes reuse the same constants the constructor assigns, so designer defaults
        /// and initial values match.
        /// </summary>
        [DefaultValue(DefaultAutoSize)]
        public new bool AutoSize { get => base.AutoSize; set => base.AutoSize = value; }

        [DefaultValue(DefaultStretch)]
        public new bool Stretch { get => base.Stretch;  set => base.Stretch = value; }

        [DefaultValue(DefaultCanOverflow)]
        public new bool CanOverflow { get => base.CanOverflow;  set => base.CanOverflow = value; }

        /// <summary>
        /// System mode is the starting value. The theming callback sets no renderer or colours, so
        /// the look follows this mode unless it is changed.
        /// </summary>
        [DefaultValue(DefaultRenderMode)]
        public new ToolStripRenderMode RenderMode { get => base.RenderMode; set => base.RenderMode = value; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }
    }
}
