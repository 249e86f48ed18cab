using BriveVik.Common;
using BriveVik.Drawing;

namespace BriveVik.Charts {
    /// <summary>
    /// OrientationExtensionMethods
    /// </summary>
    public static class OrientationExtensionMethods {
        /// <summary>
        /// Anzeigewinkel für <see cref="Orientation"/>-Wert
        /// </summary>
        /// <param name="o">Orientation (hier nicht Rectangular, Circular als Angaben zulässig)</param>
        /// <returns>Winkel</returns>
        public static float GetAngle(this Orientation o) {
            // Horizontal gives 90, GrowLeft -90 and GrowDown 180. Vertical and every other value,
            // including Rectangular and Circular, fall back to 0.
            switch (o) {
                case Orientation.Horizontal: {
                        return 90;
                    }
                case Orientation.GrowLeft: {
                        return -90;
                    }
                case Orientation.GrowDown: {
                        return 180;
                    }
                default: {
                        return 0;
                    }
            }
        }
        /// <summary>
        /// StringAlignment (Rect) für Orientation
        /// </summary>
        /// <param name="o">Orientierung</param>
        /// <returns>Rendering-Token</returns>
        public static StringAlignment GetStringAlignment(this Orientation o) {
            // Both rightward and leftward horizontal growth align text to Far; all other
            // orientations use Near.
            switch (o) {
                case Orientation.Horizontal:
                case Orientation.GrowLeft:
                    return StringAlignment.Far;
                default:
                    return StringAlignment.Near;
            }
        }
        /// <summary>
        /// Vertical, GrowDown
        /// </summary>
        public static bool IsVertical(this Orientation o) {
            // GrowDown counts as vertical, while GrowLeft and all remaining values do not.
            return o == Orientation.Vertical || o == Orientation.GrowDown;
        }
    }

    /// <summary>
    /// Orientierungen, die nur horizontal sind
    /// </summary>
    public class OrientationHorizontalOnlyConverter : BriveVik.Common.TypeConverter.KlartextTypeConverter {
        /// <summary>
        /// ctor
        /// </summary>
        public OrientationHorizontalOnlyConverter()
            : base(new object[] { Orientation.Horizontal, Orientation.GrowLeft },
                    new string[] { Charts.NachRechts, Charts.NachLinks }) {
        }
    }
}
