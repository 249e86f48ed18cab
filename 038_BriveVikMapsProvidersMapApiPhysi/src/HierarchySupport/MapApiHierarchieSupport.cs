using BriveVik.Maps.Providers.SHP.HierarchieSupport;

namespace BriveVik.Maps.Providers.MapApi.HierarchySupport
{
    /// <summary>
    /// Hierarchie der Elemente einer Map-API-Ebene. Die Ebenen sind SHP/OGR-Ebenen, daher wird die
    /// lexikalische Gliederung der Schlüssel aus dem SHP-Provider verwendet.
    /// </summary>
    internal static class MapApiHierarchieSupport
    {
        public static HierarchicalNode GetRoot(ILogicalLayer logicalLayer)
        {
            return LexHierarchieSupport.GetRoot(logicalLayer);
        }
    }
}
