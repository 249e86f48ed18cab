using System;

namespace BriveVik.Common.Hierarchy
{
    /// <summary>
    /// Neither the component nor its child nodes are shown in the object tree.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class HideNodeAndChildNodes : Attribute
    {
        public HideNodeAndChildNodes()
        {
        }
    }
}
