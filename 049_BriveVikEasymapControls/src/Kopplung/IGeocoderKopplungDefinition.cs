using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Controls.Kopplung
{
    /// <summary>
    /// A link definition that can place the rows of its data source on a map: by area key
    /// (<see cref="MapBoundGeocoderDefinition"/>), by latitude/longitude
    /// (<see cref="LatLonGeocoderDefinition"/>) or by address (<see cref="AdressGeocoderDefinition"/>).
    /// </summary>
    public interface IGeocoderKopplungDefinition : IStructuralKopplungDefinition
    {
    }

    /// <summary>
    /// A link definition bound to a layer of a map; the sorter orders these by the layer's position.
    /// </summary>
    public interface IMapKopplungDefinition : IStructuralKopplungDefinition
    {
        /// <summary>
        /// Kann null sein.
        /// </summary>
        GeographicLayer Layer { get; }
    }
}
