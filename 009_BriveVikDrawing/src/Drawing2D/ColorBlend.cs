/*
 * Holds the stops of a multicolour gradient as two parallel arrays, sized together by the
 * constructor and copied deeply by Clone.
 */
namespace BriveVik.Drawing.Drawing2D
{
    /// <summary>
    /// Colours of a multicolour gradient: Colors[i] applies at Positions[i] (0 to 1); mirrors
    /// System.Drawing.Drawing2D.ColorBlend.
    /// </summary>
    public sealed class ColorBlend
    {
        public ColorBlend()
            : this(1)
        {
        }

        /// <summary>
        /// count sizes both arrays alike: new ColorBlend(3) gives three default colours, each at
        /// position 0.
        /// </summary>
        public ColorBlend(int count)
        {
            Colors = new Color[count];
            Positions = new float[count];
        }

        public Color[] Colors { get; set; }

        public float[] Positions { get; set; }

        public ColorBlend Clone()
        {
            // Zero-length arrays are replaced at once by copies, so the clone shares no array with
            // this blend; a null array stays null.
            return new ColorBlend(0)
            {
                Colors = Colors == null ? null : (Color[])Colors.Clone(),
                Positions = Positions == null ? null : (float[])Positions.Clone()
            };
        }
    }
}
