/*
 * Flattens rectangles and points into float arrays, with points as X then Y, for the metadata
 * types to serialize.
 */
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.VectorTiles.Metadata
{
    static class Conversion
    {
        //[left,bottom,right,top]
        public static float[] ToBoundsArray( RectangleF rt )
        {
            return new[] { rt.Left, rt.Bottom, rt.Right, rt.Top };
        }

        public static float[] ToPointArray( PointF pt )
        {
            return new[] { pt.X, pt.Y };
        }
    }
}
