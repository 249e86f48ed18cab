using BriveVik.Drawing;
using BriveVik.Common.Logging;
using CommandLog = BriveVik.Common.Logging.CommandLog;



namespace BriveVik.Maps.Providers.SpecialSupports
{
    /// <summary>
    /// Zentrale Schnittstelle für das Geoprocessing, die elementweise Meldungen entgegennimmt.
    /// </summary>
    public interface IGeographicLog
    {
        /// <summary>
        /// When isError is false, the entry is a warning for the element.
        /// </summary>
        void ReportError(string description, bool isError, ILayerElement element);
    }

    /// <summary>
    /// Log entry that has a type and a location but no element.
    /// </summary>
    public interface IGeographicLog2
    {
        void ReportError(CommandLog.LogItemTypes lit, string action, string description, PointF ptError);
    }
}
