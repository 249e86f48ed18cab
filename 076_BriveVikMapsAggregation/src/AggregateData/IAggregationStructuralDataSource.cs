namespace BriveVik.Maps.Aggregation.AggregateData
{
    /// <summary>
    /// Kennzeichnet Tabellen, die zum inneren Aufbau einer Aggregationsstruktur gehören
    /// (Distrikt- und Zuordnungsdaten); die Tabellenverwaltung zeigt und behandelt sie gesondert.
    /// </summary>
    public interface IAggregationStructuralDataSource
    {
    }
}
