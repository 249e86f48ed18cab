/*
 * Length units numbered 0 to 10 in declaration order, with Doc and Twip at 6 and 7. Point and
 * Millimeter alias Pt and Mm.
 */
using System.ComponentModel;
using BriveVik.Drawing;

namespace BriveVik.Common.TypeConverter {
    public enum SizeFloatConverterMeasurementUnit {
        Cm,

        Mm,

        Pt,

        M,

        Inch,

        Km,

        Doc,

        Twip,

        UsMile,

        Yard,

        Foot,

        Point = Pt,

        Millimeter = Mm
    }
}
