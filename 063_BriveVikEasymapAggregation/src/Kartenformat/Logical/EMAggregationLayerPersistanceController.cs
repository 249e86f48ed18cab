/*
 * Binds the generic persistence controller to aggregation layers: the structure is read from the
 * physical layer when that layer is an aggregation-structure physical layer, and it is assigned to
 * the logical layer through Structure.
 */
using BriveVik.Maps.Aggregation.Layer;
using BriveVik.Maps.Aggregation.Physical;
using System.Xml.Serialization;

namespace BriveVik.Easymap.Aggregation.Kartenformat.Logical
{
  internal class EMAggregationLayerPersistanceController : 
    EMDynamicStructureLayerPersistanceController<AggregationBaseLayer, AggregationStructure>, IAggregationLayerPersistanceController,
    IXmlSerializable
  {
    public EMAggregationLayerPersistanceController()
    {
    }

    protected override AggregationStructure? InternalGetStructure()
    {
      // Throws when no layer resolves, meaning ConnectionString or LayerName is unset or the ID is
      // not found; a physical layer of another type yields null.
      if (this.PhysicalLayer == null)
        throw new System.ObjectDisposedException("Das Objekt wurde verworfen oder noch nicht geöffnet.");
      if (this.PhysicalLayer is Kartenformat.Physical.EMAggregationStructurePhysicalLayer pl)
        return pl.Struktur;
      return null;
    }

    protected override void AssignStrukturToLayer(AggregationBaseLayer abl, AggregationStructure s)
    {
      abl.Structure = s;
    }
  }
}
