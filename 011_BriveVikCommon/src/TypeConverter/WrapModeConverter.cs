/*
 * Hands the base converter the five wrap modes with a caption each, in matching order; the two
 * single-axis flip modes use inline German text where the others use resource strings.
 */
using BriveVik.Drawing.Drawing2D;

namespace BriveVik.Common.TypeConverter
{
    public class WrapModeConverter : KlartextTypeConverter
    {
        public WrapModeConverter()
            : base(
                   new object[] { WrapMode.Clamp, WrapMode.Tile, WrapMode.TileFlipX, WrapMode.TileFlipXY, WrapMode.TileFlipY },
                   new string[] { Properties.Resources.WrapMode_Clamp, Properties.Resources.WrapMode_Tile, "Das Bild wird gekachelt, wobei jedes 2.Bild horizontal gespiegelt wird", Properties.Resources.WrapMode_TileFlipXY, "Das Bild wird gekachelt, wobei jedes 2.Bild vertikal gespiegelt wird" }
               )
        { }


    }
}
