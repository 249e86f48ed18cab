namespace BriveVik.Maps.Analysis.Mapbased.EinfacheFlaechenfaerbungImpl
{
    /// <summary>Resource class of the area colouring properties (named by DefaultResourceClass).</summary>
    internal static class EinfacheFlaechenfaerbungImpl_Resources
    {
    }
}
