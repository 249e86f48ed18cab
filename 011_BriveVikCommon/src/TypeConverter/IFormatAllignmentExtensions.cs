using BriveVik.Drawing;

namespace BriveVik.Common.TypeConverter
{
    /// <summary>
    /// extension Methods for enum:FormatAlignment
    /// </summary>
    public static class IFormatAllignmentExtensions{

        /// <summary>
        /// converts <see cref="FormatAlignment"/> to <see cref="StringAlignment"/>
        /// </summary>
        /// <param name="fa"></param>
        /// <returns></returns>
        public static StringAlignment ToStringAlignment(this FormatAlignment fa){
            // Left maps to Near and Right to Far; every other alignment, including any added
            // later, falls back to Center.
            switch(fa){
                case FormatAlignment.Left:
                    return StringAlignment.Near;

                case FormatAlignment.Right:
                    return StringAlignment.Far;

                default:
                    return StringAlignment.Center;
            }
        }
    }
}
