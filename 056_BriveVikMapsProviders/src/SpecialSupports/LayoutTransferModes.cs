/*
 * Two layout transfer modes, Direct (0) and MapProduction (1).
 */
namespace BriveVik.Maps.Providers.SpecialSupports
{
    public enum LayoutTransferModes
    {
        Direct,
        MapProduction
    }
}
