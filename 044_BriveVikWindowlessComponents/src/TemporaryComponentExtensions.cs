using BriveVik.Common.ComponentModel;
using System;
using BriveVik.Common.Utilities;

namespace BriveVik.WindowlessComponents
{
    /// <summary>
    /// Extensions zu TemporaryComponent.
    /// </summary>
    public static class TemporaryComponentExtensions
    {
        /// <summary>
        /// Ob die Componente <see cref="ITemporaryComponent"/> unterstützt.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static Boolean IsTemporaryComponent(this ILTComponent obj)
        {
            // Checks the instance for the interface rather than for an attribute.
            return obj is ITemporaryComponent;
        }

        /// <summary>
        /// Ob der Typ <see cref="ITemporaryComponent"/> unterstützt.
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static Boolean IsTemporaryComponent( this Type t )
        {
            // Checks the type itself, so it works without an instance.
            return t.MatchType( typeof(ITemporaryComponent) ) ;
        }
    }
}
