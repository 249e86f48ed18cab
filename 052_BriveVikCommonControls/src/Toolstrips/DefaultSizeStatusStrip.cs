using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.Common.Controls.Toolstrips
{
    public class DefaultSizeStatusStrip : StatusStrip
    {
        /// <summary>
        /// ImageScalingSize is scaled by the same factor as the control, so a factor of 1.5 turns
        /// 16x16 into 24x24. Without it, checkable items stay too small.
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            // ImageScalingSize needs to be adjusted when a DPI scale factor is applied, otherwise checkable items are too small
            this.ImageScalingSize = new Size((int)(this.ImageScalingSize.Width * factor.Width), (int)(this.ImageScalingSize.Height * factor.Height));
        }
    }
}
