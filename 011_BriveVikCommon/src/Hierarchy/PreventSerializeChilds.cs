using System;

namespace BriveVik.Common.Hierarchy
{
    /// <summary>
    /// The child components of the container are not written when it is serialized.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class PreventSerializeChilds : Attribute
    {
        public PreventSerializeChilds()
        {
        }
    }
}
