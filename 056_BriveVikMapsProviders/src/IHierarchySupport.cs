/*
 * Offers two ways to get hierarchical root nodes: from the implementer itself, or through a proxy
 * that takes the layer as a plain object.
 */
namespace BriveVik.Maps.Providers
{
    public interface IHierarchySupport
    {
        #region Interface IHierarchySupport

        HierarchicalRootNodeCollection GetRoots();

        #endregion
    }

    public interface IHierarchySupportProxy
    {
        #region Interface IHierarchySupportProxy

        HierarchicalRootNodeCollection GetRoots(object layer);

        #endregion
    }
}
