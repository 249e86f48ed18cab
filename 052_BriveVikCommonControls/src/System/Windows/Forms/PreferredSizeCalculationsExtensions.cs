/*
 * Extension wrappers that forward to PreferredSizeCalculations, so a control can call the
 * fixed-size helpers on itself with sizes given as 96 DPI design sizes.
 */
using System.Drawing;

namespace System.Windows.Forms
{
    using Size = System.Drawing.Size;
    /// <summary>
    /// Methods to assist when implementing <see cref="Control.GetPreferredSize"/>.
    /// </summary>
    public static class PreferredSizeCalculationsExtensions
    {
        public static Size CalcPreferredSizeFixed(this Control c, Size preferred96DpiDesignSize, Size proposedSize)
        {
            return BriveVik.Common.Controls.Containers.PreferredSizeCalculations.CalcPreferredSizeFixed(c, preferred96DpiDesignSize, proposedSize);
        }

        public static Size CalcPreferredSizeFixed(this Control c, int preferred96DpiDesignWidth, int preferred96DpiDesignHeight, Size proposedSize)
        {
            return BriveVik.Common.Controls.Containers.PreferredSizeCalculations.CalcPreferredSizeFixed(c, preferred96DpiDesignWidth, preferred96DpiDesignHeight, proposedSize);
        }

        public static Size CalcMinimumSizeFixed(this Control c, int preferred96DpiDesignWidth, int preferred96DpiDesignHeight)
        {
            // Width and height are combined into one Size before forwarding, unlike the
            // preferred-size overload above, which passes them separately.
            return BriveVik.Common.Controls.Containers.PreferredSizeCalculations.CalcMinimumSizeFixed(c, new Size( preferred96DpiDesignWidth, preferred96DpiDesignHeight ));
        }
    }
}
