/*
 * Main-form toolbar that sets its images to 24 by 24 pixels and its default height to 34. The
 * other overrides only forward to the base toolbar.
 */
namespace BriveVik.Easymap.App {
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using BriveVik.Easymap.Controls.Toolstrips;

    public class MainFormToolbar : EMToolbar {
        /// <inheritdoc/>
        protected override Size DefaultImageScalingSize => new Size(24, 24);

        /// <inheritdoc/>
        protected override int DefaultToolStripHeight => 34;

        /// <inheritdoc/>
        protected override void OnSizeChanged(System.EventArgs e) {
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// The attribute matches DefaultImageScalingSize, so the designer treats 24 by 24 as
        /// unchanged and does not write it out.
        /// </summary>
        [DefaultValue(typeof(Size), "24, 24")]
        public new Size ImageScalingSize {
            get {
                return base.ImageScalingSize;
            }
            set {
                base.ImageScalingSize = value;
            }
        }

        /// <inheritdoc/>
        public override Size GetPreferredSize(Size proposedSize) =>
            base.GetPreferredSize(proposedSize);

        /// <inheritdoc/>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified) {
            base.ScaleControl(factor, specified);
        }
    }
}
