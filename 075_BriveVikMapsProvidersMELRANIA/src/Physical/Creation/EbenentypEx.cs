/*
 * Layer types stored as a byte; Gebietsgrenzenmaske, 255, sets every bit.
 */
namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
    // ebenentypen
    public enum EbenentypEx : byte
    {
        Gebietsebene = 1,
        Topoebene = 2,
        Freieebene = 4,

        Gebietsgrenzenmaske = 255,
    }
}
