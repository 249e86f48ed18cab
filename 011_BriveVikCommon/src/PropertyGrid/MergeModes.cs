namespace BriveVik.Common.PropertyGrid
{
    /// <summary>
    /// Union keeps properties from any object, Intersect only those shared by all.
    /// </summary>
    public enum MergeModes
    {
        Union,
        Intersect,
        // Pages (named groups) must be common to all objects; inside a page the properties are
        // merged as in Union.
        PropertiesHavingNamedGroup
    }
}
