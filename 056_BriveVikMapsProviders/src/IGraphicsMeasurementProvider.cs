using BriveVik.Drawing;

namespace BriveVik.Maps.Providers
{

    /// <summary>
    /// A Provider to get Graphics for measuring purposes
    /// </summary>
    public interface IGraphicsMeasurementProvider
    {
        /// <summary>
        /// Lends a graphics surface used only for measuring; each one obtained should be handed
        /// back through ReleaseMeasurementGraphics.
        /// </summary>
        IGraphics GetMeasurementGraphics();

        /// <summary>
        /// Takes back a surface that GetMeasurementGraphics lent.
        /// </summary>
        void ReleaseMeasurementGraphics(IGraphics g);

        /// <summary>
        /// a tollerance in worldUnits for hitting an object, used as default if none is passt
        /// </summary>
        float DefaultToleranz { get; set; }
    }
}
