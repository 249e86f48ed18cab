/*
 * Adds nothing to its base class; its constructor only forwards the map creator.
 */
namespace BriveVik.Maps.Providers.MELRANIA.Physical.Creation
{
  internal class LttBasedPhysicalLayerCreator : MelraniaBasedPhysicalLayerCreator
  {
    public LttBasedPhysicalLayerCreator(MelraniaBasedPhysicalMapCreator mapCreator) : base(mapCreator) {}
  }
}
