using System;

namespace BriveVik.Common.PropertyGrid
{
    /// <summary>
    /// Marks a property for the LtPropertySpec property grid and gives its position among the
    /// properties of its category (smaller values first).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class LtPropertySpecAttribute : Attribute
    {
        public LtPropertySpecAttribute(int sortOrder)
        {
            SortOrder = sortOrder;
        }

        public int SortOrder { get; private set; }
    }
}
