using System.Drawing;
using System.Drawing.Drawing2D;

namespace BriveVik.Maps.Providers.MELRANIA.Styles.MapsLayoutStyles
{
    /// <summary>
    /// Usable when the generic StringAlignment.Undefined is used
    /// </summary>
    public enum StringAlignmentExt
    {
        /// <summary>
        /// Same order as StringAlignment Near, Center, Far, with Undefined added last.
        /// </summary>
        Near, Center, Far, Undefined
    }
}
