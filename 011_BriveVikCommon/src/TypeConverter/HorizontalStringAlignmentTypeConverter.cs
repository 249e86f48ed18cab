/*
 * Hands the base converter the three horizontal alignments Near, Center and Far with their
 * resource captions, both arrays listed in the same order.
 */
using BriveVik.Drawing;

namespace BriveVik.Common.TypeConverter
{
    public class HorizontalStringAlignmentTypeConverter : KlartextTypeConverter
    {
        public HorizontalStringAlignmentTypeConverter()
 : base( 
                new object[] { StringAlignment.Near, StringAlignment.Center, StringAlignment.Far },
                new string[] { Properties.Resources.HorizontalStringAlignmentNear, Properties.Resources.HorizontalStringAlignmentCenter, Properties.Resources.HorizontalStringAlignmentFar }
            )
        { }
    }
}
