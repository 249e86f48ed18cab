using System;

namespace BriveVik.Common.Hierarchy
{
    /// <summary>
    /// The component cannot be deleted by the user.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class PreventDeletion : Attribute
    {
        public PreventDeletion()
        {
        }
    }
}
