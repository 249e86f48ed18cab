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
    }
}
