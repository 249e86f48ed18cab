using System;
using System.Linq;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.Controls.PropertyView
{
    /// <summary>
    /// Attribute to flag commands to disable property edit views.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class StopEditingAttribute : Attribute
    {
        /// <summary>
        /// Determine if the given command has the StopEditingAttribute
        /// </summary>
        public static bool HasStopEditingAttribute(ICommand c)
        {
            // Passing true also matches the attribute when it is declared on a base class of the
            // command.
            var att = c.GetType().GetCustomAttributes(typeof(StopEditingAttribute), true)
                .Cast<StopEditingAttribute>()
                .FirstOrDefault();

            // Presence alone decides the result, since the attribute has no properties to check.
            return att != null;
        }
    }
}
