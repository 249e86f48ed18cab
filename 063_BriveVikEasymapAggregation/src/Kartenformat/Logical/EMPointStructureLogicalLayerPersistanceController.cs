/*
 * Specialises the generic persistence controller for point-structure logical layers: the point
 * structure comes from the physical layer when that layer is a point-structure physical layer, and
 * it is stored in the logical layer's PointStructure property.
 */
using BriveVik.Common.Interfaces;
using BriveVik.Common.Interfaces.ExternalResources;
using BriveVik.Common.Strings;
using BriveVik.Common.Xml;
using System.Xml.Serialization;
using BriveVik.Maps.Aggregation.Layer.PointStructures;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Easymap.Aggregation.Kartenformat.Physical;
using BriveVik.Easymap.Aggregation.Kartenformat;

namespace BriveVik.Easymap.Aggregation.Kartenformat.Logical
{
  internal class EMPointStructureLogicalLayerPersistanceController : 
    EMDynamicStructureLayerPersistanceController<PointStructureLogicalLayer, PointStructureBase>, IPointStructureLogicalLayerPersistanceController,
    IXmlSerializable
  {
    public EMPointStructureLogicalLayerPersistanceController()
    {
    }

    protected override PointStructureBase? InternalGetStructure()
    {
      // A layer that can't be resolved throws instead of returning null, so callers test
      // PhysicalLayer before Struktur; a physical layer of another kind gives null.
      if (this.PhysicalLayer == null)
        throw new System.ObjectDisposedException("Das Objekt wurde verworfen oder noch nicht geöffnet.");
      if (this.PhysicalLayer is Aggregation.Kartenformat.Physical.EMPointStructurePhysicalLayer pl)
        return pl.Struktur;
      return null;
    }

    protected override void AssignStrukturToLayer(PointStructureLogicalLayer psbl, PointStructureBase s)
    {
      psbl.PointStructure = s;
    }
  }
}
