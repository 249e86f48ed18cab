/*
 * Exposes a geographic layer; IGeographicLayerProperty2 redeclares the same property with new to
 * add a setter.
 */
namespace BriveVik.WindowlessComponents.Special.Predefined
{
    public interface IGeographicLayerProperty
    {
        GeographicLayer GeographicLayer { get; }
    }

    public interface IGeographicLayerProperty2 : IGeographicLayerProperty
    {
        new GeographicLayer GeographicLayer { get; set; }
    }
}
