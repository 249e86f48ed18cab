using System;

namespace BriveVik.Common.Hierarchy
{
    /// <summary>
    /// The component is not shown as a node in the object tree (its child nodes still are, unless
    /// HideChildNodes is set too).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class HideNode : Attribute
    {
        public HideNode()
        {
        }

        /// <summary>
        /// True if the object's type is marked HideNode; false for null.
        /// </summary>
        public static bool IsDefined(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            return obj.GetType().IsDefined(typeof(HideNode), true);
        }
    }
}
