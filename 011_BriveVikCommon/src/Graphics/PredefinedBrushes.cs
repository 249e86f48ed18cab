/*
 * Each read clones the shared Brushes.Transparent and returns the copy as a SolidBrush.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics {
    public static class PredefinedBrushes {
        /// <summary>
        /// A trasparent brush.
        /// </summary>
        public static SolidBrush Transparent {
            get {
                return (SolidBrush)BriveVik.Drawing.Brushes.Transparent.Clone();
            }
        }
    }
}
