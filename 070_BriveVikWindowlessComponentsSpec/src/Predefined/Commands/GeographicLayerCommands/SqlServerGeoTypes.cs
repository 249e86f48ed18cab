/*
 * Selects between SQL Server's geography and geometry spatial types, numbered 0 and 1.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined.Commands.GeographicLayerCommands
{
    public enum SqlServerGeoTypes
    {
        Geography = 0,
        Geometry = 1
    }
}
