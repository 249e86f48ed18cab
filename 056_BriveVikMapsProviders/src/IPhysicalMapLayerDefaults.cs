/*
 * A physical map that reports each layer's default visibility, given the singleLayer flag.
 */
using BriveVik.Projection;


namespace BriveVik.Maps.Providers
{
    public interface IPhysicalMapLayerDefaults : IPhysicalMap
    {
        #region Interface IPhysicalMapLayerDefaults

        bool GetLayerDefaultVisibility(ILogicalLayer layer, bool singleLayer);

        #endregion
    }


}
