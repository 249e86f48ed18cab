using BriveVik.Drawing;

namespace BriveVik.Maps.Providers
{
    /// <summary>
    /// Defines a generic interface for returning the objects at a given point.
    /// </summary>
    public interface IPickSupport
    {
        /// <summary>
        /// Picks with the specified point and graphics measurement provider.
        /// </summary>
        /// <param name="fpt">The FPT in WorldCoordinates.</param>
        /// <param name="graphicsMeasurementProvider">A Graphics Meassurement Provider</param>
        ILayerElements Pick(PointF fpt, IGraphicsMeasurementProvider graphicsMeasurementProvider);
    }
}
