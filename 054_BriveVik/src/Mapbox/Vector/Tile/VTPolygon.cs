using System.Collections.Generic;

namespace Mapbox.Vector.Tile
{
    /// <summary>
    /// One ring in tile coordinates (Y pointing down).
    /// </summary>
    public class VTPolygon
    {
        private readonly List<Coordinate> points;

        public VTPolygon( List<Coordinate> points )
        {
            this.points = points;
        }

        /// <summary>
        /// Surveyor's formula over the ring in tile coordinates.
        /// </summary>
        public double SignedArea()
        {
            double sum = 0;
            int len = points.Count;
            for( int i=0; i<len; i++ )
            {
                Coordinate p1 = points[ i ];
                Coordinate p2 = points[ (i + 1) % len ];
                sum += (double)p1.X * p2.Y - (double)p2.X * p1.Y;
            }
            return sum / 2;
        }

        /// <summary>
        /// Spec 2.1: an exterior ring has a positive area, an interior ring a negative one.
        /// </summary>
        public bool IsOuterRing()
        {
            return SignedArea() > 0;
        }
    }
}
