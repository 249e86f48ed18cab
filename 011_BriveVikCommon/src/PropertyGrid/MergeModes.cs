namespace BriveVik.Common.PropertyGrid
{
    /// <summary>
    /// Union keeps properties from any object, Intersect only those shared by all.
    /// </summary>
    public enum MergeModes
    {
        Union,
        Intersect
    }
}
