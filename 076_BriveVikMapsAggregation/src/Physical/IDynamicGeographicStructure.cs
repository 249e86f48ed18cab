using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Physical
{
    /// <summary>
    /// Geographische Struktur, die im Dokument entsteht und sich ändert (Aggregations- und
    /// Punktstrukturen), im Gegensatz zu den festen Ebenen einer Kartengrundlage.
    /// </summary>
    public interface IDynamicGeographicStructure : IGeographicStructure
    {
    }
}
