/*
 * Hands the base converter the three vertical alignments Near, Center and Far with their resource
 * captions, both arrays listed in the same order.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.TypeConverter
{
    public class VerticalStringAlignmentTypeConverter : KlartextTypeConverter
    {
        public VerticalStringAlignmentTypeConverter()
 : base( 
                new object[] { StringAlignment.Near, StringAlignment.Center, StringAlignment.Far },
                new string[] { Properties.Resources.VerticalStringAlignmentNear, Properties.Resources.VerticalStringAlignmentCenter, Properties.Resources.VerticalStringAlignmentFar }
            )
        { }
    }
}
