namespace BriveVik.Drawing.Drawing2D
{
    /// <summary>
    /// Blend pattern of a gradient brush: Factors[i] applies at Positions[i] (0 to 1); mirrors
    /// System.Drawing.Drawing2D.Blend.
    /// </summary>
    public sealed class Blend
    {
        public Blend()
            : this(1)
        {
        }

        public Blend(int count)
        {
            Factors = new float[count];
            Positions = new float[count];
        }

        public float[] Factors { get; set; }

        public float[] Positions { get; set; }

        public Blend Clone()
        {
            return new Blend(0)
            {
                Factors = Factors == null ? null : (float[])Factors.Clone(),
                Positions = Positions == null ? null : (float[])Positions.Clone()
            };
        }
    }
}
