using System;

namespace BriveVik.Common.PropertyGrid
{
    /// <summary>
    /// Marks a property for the LtPropertySpec property grid and gives its position among the
    /// properties of its category (smaller values first); its name and description are the
    /// property's own (e.g. a localized DisplayName).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class LtPropertySpecAttribute : LTPropertyAttribute
    {
        public LtPropertySpecAttribute(int sortOrder)
        {
            SortOrder = sortOrder;
            Order = sortOrder;
        }

        public int SortOrder { get; private set; }
    }
}
