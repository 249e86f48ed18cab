/*
 * Sorts virtual children by their Index, for IVirtualChild and ILTComponent inputs alike. The
 * component overload casts with `as` and forwards, so a component that is not an IVirtualChild
 * arrives as null and raises the ArgumentException.
 */
using System.Collections.Generic;

namespace BriveVik.WindowlessComponents.Special.Predefined
{
    public class IdentifyableVirtualChildIndexComparer :
        IComparer<IVirtualChild>,
        IComparer<BriveVik.Common.ComponentModel.ILTComponent>
    {
        /// <summary>
        /// The comparer holds no state, so this one shared instance can serve every sort.
        /// </summary>
        static public IdentifyableVirtualChildIndexComparer Instance = new IdentifyableVirtualChildIndexComparer();

        public int Compare(IVirtualChild x, IVirtualChild y)
        {
            if (x == null || y == null)
                throw new System.ArgumentException("Cannot compare null-values.");

            return x.Index.CompareTo(y.Index);
        }

        public int Compare(Common.ComponentModel.ILTComponent x, Common.ComponentModel.ILTComponent y)
        {
            return Compare(x as IVirtualChild, y as IVirtualChild);
        }
    }
}
