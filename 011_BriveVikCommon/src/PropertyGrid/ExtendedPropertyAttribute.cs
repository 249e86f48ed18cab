using System;

namespace BriveVik.Common.PropertyGrid
{
    /// <summary>
    /// Marks a property as an extended (advanced) setting, shown only when extended properties
    /// are shown.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ExtendedPropertyAttribute : Attribute
    {
        public ExtendedPropertyAttribute()
        {
        }
    }
}
