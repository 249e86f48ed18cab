/*
 * Contract for drawing with the given DrawWithStyleArgs, returning a RectangleF.
 */
using BriveVik.Drawing;

namespace BriveVik.Maps.Layout.Styles.SpecialSupports {
    public interface IDrawTextWithOwnStyle {
        RectangleF DrawWithStyle(DrawWithStyleArgs e);
    }
}
