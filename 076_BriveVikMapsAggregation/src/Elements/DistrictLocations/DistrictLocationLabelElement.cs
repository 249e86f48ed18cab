namespace BriveVik.Maps.Aggregation.Elements.DistrictLocations
{
    using BriveVik.Maps.Aggregation.Layer.DistrictLocations;

    /// <summary>
    /// Beschriftung eines Gebietssymbols (Distriktstandort) auf einer <see cref="DistrictLocationsTextLayer"/>.
    /// </summary>
    internal class DistrictLocationLabelElement : AggregationTextElement
    {
        public DistrictLocationLabelElement(DistrictLocationsTextLayer layer, object key)
            : base(layer, key)
        {
        }
    }
}
