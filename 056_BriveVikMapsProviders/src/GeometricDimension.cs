namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Geometric (base) dimension of a layer or element, see <see cref="GeometricDimensionExtensions"/>.
    /// The other names are the ones used by older code for the same values.
    /// </summary>
    public enum GeometricDimension
    {
        Unknown = 0,
        Undefined = Unknown,
        None = Unknown,

        /// <summary>Points (0-dimensional).</summary>
        Punctiform = 1,
        Point = Punctiform,
        _0D = Punctiform,

        /// <summary>Lines (1-dimensional).</summary>
        Linear = 2,
        Line = Linear,
        _1D = Linear,

        /// <summary>Areas (2-dimensional).</summary>
        Areal = 3,
        Area = Areal,
        Surface = Areal,
        _2D = Areal
    }
}
