using System.Xml.Serialization;

using Providers = BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Layer
{
  /// <summary>
  /// Each callback receives the layer as an argument, so a controller need not hold a reference to
  /// it and can serve whichever AggregationBaseLayer is being read or written.
  /// </summary>
  public interface IAggregationLayerPersistanceController : IXmlSerializable
  {
    /// <summary>
    /// Called from <see cref="IXmlSerializable"/> permits to initialize the object after deserialization has been done.
    /// </summary>
    /// <param name="abl"></param>
    void OnAfterRead(AggregationBaseLayer abl);

    /// <summary>
    /// Pre-serialization callback
    /// </summary>
    /// <param name="abl"></param>
    void OnBeforeWrite(AggregationBaseLayer abl);

    // hinzugefügt für SettingsSerializer
    /// <summary>
    /// Returns the physical layer that serves layer data
    /// </summary>
    Providers.IPhysicalLayer PhysicalLayer { get; }

    // if the persistance handler prefers to use other structures than saved in the settings returns <c>true</c>
    // (else FALSE)
    bool UseNewPhysicalMap(AggregationBaseLayer abl, Providers.IPhysicalMap pm);
  }
}
