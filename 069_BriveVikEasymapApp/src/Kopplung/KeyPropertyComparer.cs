/*
 * Two components, or two geographic structures, count as equal when their Key() results compare
 * equal with ==. The single shared Instance lets dictionaries, hash sets and LINQ set operations
 * match items by key.
 */
using System;
using System.Collections.Generic;
 using BriveVik.Common.ComponentModel;
 using BriveVik.Maps.Providers;
 namespace BriveVik.Easymap.App.Kopplung
{
    public class KeyPropertyComparer: IEqualityComparer<ILTComponent>, IEqualityComparer<IGeographicStructure>
    {
        private KeyPropertyComparer()
        {
        }
        public static KeyPropertyComparer Instance { get; private set; } = new KeyPropertyComparer();
        #region IEqualityComparer<ILTComponent> Members

        public bool Equals(ILTComponent x, ILTComponent y)
        {
            return x.Key() == y.Key();
        }
        public bool Equals(IGeographicStructure x, IGeographicStructure y)
        {
            return x.Key() == y.Key();
        }

        public int GetHashCode(ILTComponent obj)
        {
            // A null object and an object whose key is null both hash to 0, so they share a
            // bucket.
            return obj?.Key()?.GetHashCode() ?? 0;
        }

        public int GetHashCode(IGeographicStructure obj)
        {
            return obj?.Key()?.GetHashCode() ?? 0;
        }

        #endregion

       
    }
}
