using System.Collections.Generic;
using BriveVik.Common.ComponentModel;

namespace System
{
    public static class LTContainerExtensions
    {
        /// <summary>
        /// All components of type T below the container, searched recursively; the container
        /// itself is not included.
        /// </summary>
        public static List<T> FindByType<T>(this ILTContainer container, bool bEnumDeletedOnes)
            where T : class
        {
            return LTComponentHelper.FindByType<T>(container, bEnumDeletedOnes);
        }

        /// <summary>
        /// All components of type T below the container that are not deleted.
        /// </summary>
        public static List<T> FindByType<T>(this ILTContainer container)
            where T : class
        {
            return LTComponentHelper.FindByType<T>(container, false);
        }

        /// <summary>
        /// All components of type t below the container that are not deleted.
        /// </summary>
        public static List<ILTComponent> FindByType(this ILTContainer container, Type t)
        {
            return LTComponentHelper.FindByType(container, t, false);
        }

        public static List<ILTComponent> FindByType(this ILTContainer container, Type t, bool bEnumDeletedOnes)
        {
            return LTComponentHelper.FindByType(container, t, bEnumDeletedOnes);
        }

        /// <summary>
        /// The first component of type T below the container, or null.
        /// </summary>
        public static T FindFirstByType<T>(this ILTContainer container, bool bEnumDeletedOnes = false)
            where T : class
        {
            return LTComponentHelper.FindFirstByType<T>(container, bEnumDeletedOnes);
        }

        public static ILTComponent FindComponentByName(this ILTContainer container, string Name)
        {
            return LTComponentHelper.FindComponentByName(container, Name);
        }

        /// <summary>
        /// The caption, numbered on until no component in the container's tree has it.
        /// </summary>
        public static string GetNextCaption(this ILTContainer container, string caption, bool oldSheme = false)
        {
            return LTComponentHelper.GetNextCaption(container, caption, oldSheme);
        }
    }
}
