namespace BriveVik.Maps.Aggregation.Elements.DistrictLocations
{
    using BriveVik.Drawing;
    using BriveVik.Maps.Aggregation.Layer.DistrictLocations;

    /// <summary>
    /// Beschriftung eines Gebietssymbols, die am Symbol verankert ist (<see cref="DistrictLocationsTextLayerBelowCompoundLayer"/>):
    /// ihr Fusspunkt ergibt sich aus der Lage des Symbols und dem Anker der Beschriftung.
    /// </summary>
    internal class DistrictLocationFixedLabelElement : DistrictLocationLabelElement
    {
        public DistrictLocationFixedLabelElement(DistrictLocationsTextLayerBelowCompoundLayer layer, object key)
            : base(layer, key)
        {
        }

        public override PointF RepresentativePoint
        {
            get { return TextLayer.GetDefaultTextPoint(Key); }
        }
    }
}
