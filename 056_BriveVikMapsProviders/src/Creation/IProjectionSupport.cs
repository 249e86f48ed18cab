/*
 * Lets a creator report whether it supports output projections and get or set its coordinate
 * system. It can also propose a preferred coordinate system and state whether vendor-specific
 * systems may be written.
 */
using BriveVik.Projection;


namespace BriveVik.Maps.Providers.Creation
{
    public interface IProjectionSupport
    {
        #region Interface IProjectionSupport

        bool SupportsOutputProjections { get; }

        SpatialReference CoordinateSystem
        {
            get;
            set;
        }

        SpatialReference GetPreferredCoordinateSystem();

        /// <summary>
        /// Gibt an, ob herstellerspezifische Koordinatensysteme ausgegeben werden dürfen
        /// </summary>
        bool AllowLtSpecificCoordinateSystems { get; }

        #endregion
    }
}
