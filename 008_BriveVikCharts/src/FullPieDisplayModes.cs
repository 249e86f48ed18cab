/*
 * Full pie display, with a notch or as a circle, converted by FullPieDisplayModesTypeConverter.
 */
using System.ComponentModel;

namespace BriveVik.Charts
{
    [TypeConverter(typeof(FullPieDisplayModesTypeConverter))]
    public enum FullPieDisplayModes
    {
        DisplayNotch,
        Circle
    }
}
