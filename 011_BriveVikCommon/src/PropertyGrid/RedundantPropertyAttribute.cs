using System;

namespace BriveVik.Common.PropertyGrid
{
    /// <summary>
    /// Properties, which are redundant and representable by other properties, shoud be given this attribute.
    /// </summary>
    public class RedundantPropertyAttribute : Attribute
    {
    }
}
