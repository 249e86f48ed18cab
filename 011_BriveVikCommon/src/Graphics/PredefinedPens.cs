/*
 * Each read returns a new clone of the shared Pens.Transparent rather than the shared pen itself.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics {
    public static class PredefinedPens {
        /// <summary>
        /// A transparent pen.
        /// </summary>
        public static Pen Transparent {
            get {
                return (Pen)Pens.Transparent.Clone();
            }
        }
    }
}
