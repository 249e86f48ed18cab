/*
 * Two converters, each offering a fixed set of enum values together with resource captions listed
 * in the same order. The first covers the three vertical string alignments. The second covers five
 * wrap modes, from Clamp to TileFlipY. Both pass the value array and the caption array to the
 * shared base.
 */
using System.ComponentModel;

using BriveVik.Drawing;


using BriveVik.Drawing.Drawing2D;




namespace BriveVik.Common.TypeConverter
{
    public class VerticalStringAlignmentTypeConverter : KlartextTypeConverter
    {
        public VerticalStringAlignmentTypeConverter()
            : base(
            new object[] { StringAlignment.Near, StringAlignment.Center, StringAlignment.Far },
            new string[] { Graphics.Properties.Resources.VerticalStringAlignmentNear, Graphics.Properties.Resources.VerticalStringAlignmentCenter, Graphics.Properties.Resources.VerticalStringAlignmentFar})
        {
        }
    }

    public class WrapModeConverter : KlartextTypeConverter
    {
        public WrapModeConverter()
            : base(
            new object [] { WrapMode.Clamp, WrapMode.Tile, WrapMode.TileFlipX, WrapMode.TileFlipXY, WrapMode.TileFlipY },
            new string [] { Graphics.Properties.Resources.WrapMode_Clamp, Graphics.Properties.Resources.WrapMode_Tile, Graphics.Properties.Resources.WrapMode_TileFlipX, Graphics.Properties.Resources.WrapMode_TileFlipXY, Graphics.Properties.Resources.WrapMode_TileFlipY })
        {
        }
    }
}
