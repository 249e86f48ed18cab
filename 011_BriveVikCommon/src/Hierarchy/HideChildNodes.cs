using System;

namespace BriveVik.Common.Hierarchy
{
    /// <summary>
    /// The child nodes of the component are not shown in the object tree.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class HideChildNodes : Attribute
    {
        public HideChildNodes()
        {
        }
    }
}
