namespace Mapbox.Vector.Tile
{
    // Temporary Vector2.
    // Actually X and Y hold integer numbers.
    public class Coordinate
    {
        /// <summary>
        /// Cumulative sum of decoded deltas, so it can be negative.
        /// </summary>
        public long X{ get; set; }

        public long Y{ get; set; }
    }
}
