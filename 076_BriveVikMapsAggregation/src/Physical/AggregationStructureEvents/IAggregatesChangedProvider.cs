/*
 * Declares handler delegates for aggregate changes, district deletion, aggregate creation and auto
 * updates, all in sender-plus-args form. The interface itself exposes only the two
 * aggregate-change events, which share one handler type and so one argument class.
 */
namespace BriveVik.Maps.Aggregation.Physical.AggregationStructureEvents
{
    public delegate void AggregatesChangedEventHandler(object sender, AggregatesChangedEventArgs e);
    public delegate void AfterDeleteDistrictEventHandler(object sender, AfterDeleteDistrictEventArgs e);
    public delegate void BeforeDeleteDistrictEventHandler(object sender, BeforeDeleteDistrictEventArgs e);
    public delegate void AggregateCreatedEventHandler(object sender, AggregateCreatedEventArgs e);
    public delegate void AutoUpdateEventHandler(object sender, AutoUpdateEventArgs e);

    public interface IAggregatesChangedProvider
    {
        event AggregatesChangedEventHandler BeforeAggregatesChanged;
        event AggregatesChangedEventHandler AfterAggregatesChanged;
    }
}
