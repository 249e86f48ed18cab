using BriveVik.Common.TypeConverter;
using BriveVik.Drawing;

namespace BriveVik.Common.Graphics.TypeConverter
{
    /// <summary>
    /// Extension methods for <see cref="FormatAlignment"/> type.
    /// </summary>
    public static class IFormatAlignmentExtensions
    {
        /// <summary>
        /// Converts a <see cref="FormatAlignment"/> to the corresponding <see cref="StringAlignment"/> value.
        /// </summary>
        public static StringAlignment ToStringAlignment(this FormatAlignment fa) {
            switch(fa) {
                case FormatAlignment.Left: return StringAlignment.Near;
                case FormatAlignment.Right: return StringAlignment.Far;
                // Every value other than Near and Far, including values outside the declared
                // members, maps to Center.
                default: return StringAlignment.Center;
            }
        }
    }
}
