using BriveVik.Common.ComponentModel;
using System;
using BriveVik.Common.Utilities;

namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Extensions zu SubordinateComponent.
    /// </summary>
    public static class SubordinateComponentExtensions
    {
        /// <summary>
        /// Ob die Componente <see cref="ISubordinateComponent"/> unterstützt.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Boolean IsSubordinateComponent(this ILTComponent obj)
        {
            // Checks the instance for the interface rather than for an attribute.
            return obj is ISubordinateComponent;
        }

        /// <summary>
        /// Ob der Typ <see cref="ISubordinateComponent"/> unterstützt.
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static Boolean IsSubordinateComponent( this Type t )
        {
            // Checks the type itself, so it works without an instance.
            return t.MatchType( typeof(ISubordinateComponent) ) ;
        }
    }
}
