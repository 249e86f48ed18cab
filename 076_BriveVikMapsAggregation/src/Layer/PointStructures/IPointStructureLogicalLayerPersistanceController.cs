using System.Xml.Serialization;

using Providers = BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Layer.PointStructures
{
  /// <summary>
  /// Mirrors IAggregationLayerPersistanceController for point structure layers. Keep the callback
  /// contracts of both in step so both layer kinds save and load the same way.
  /// </summary>
  public interface IPointStructureLogicalLayerPersistanceController : IXmlSerializable
  {
    /// <summary>
    /// Called from <see cref="IXmlSerializable"/> permits to initialize the object after deserialization has been done.
    /// </summary>
    /// <param name="psll"></param>
    void OnAfterRead(PointStructureLogicalLayer psll);

    /// <summary>
    /// Pre-serialization callback
    /// </summary>
    /// <param name="psll"></param>
    void OnBeforeWrite(PointStructureLogicalLayer psll);

    // hinzugefügt für SettingsSerializer
    /// <summary>
    /// Returns the physical layer that serves layer data
    /// </summary>
    Providers.IPhysicalLayer PhysicalLayer { get; }

    // if the persistance handler prefers to use other structures than saved in the settings returns <c>true</c> (else FALSE)
    bool UseNewPhysicalMap(PointStructureLogicalLayer psll, Providers.IPhysicalMap pm);
  }
}
