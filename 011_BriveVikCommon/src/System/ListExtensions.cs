/*
 * Swaps IList elements by index or by the first occurrence of each value, and runs
 * List.BinarySearch with a Comparison delegate by wrapping it in the private _Cmp comparer.
 */
using BriveVik.Common.Logging;
using System;
using System.Collections.Generic;

namespace System
{
    public static class ListExtensions
    {
        public static void Swap<T>(this IList<T> liste, int i, int j)
        {            
            var temp = liste[j];
            liste[j] = liste[i];
            liste[i] = temp;
        }

        public static bool Swap<T>(this IList<T> liste, T item1, T item2)
        {
            
            int i = liste.IndexOf(item1);
            int j = liste.IndexOf(item2);
            // If either item is not in the list, nothing is swapped.
            if (i < 0 || j < 0)
                return false;

            liste.Swap(i, j);
            return true;
        }

        public static int BinarySearch2<T>(this List<T> liste, T elem, Comparison<T> comparison)
        {
            // Returns the index when found, otherwise the bitwise complement of the insertion
            // point; the list must already be sorted by the same comparison.
            var bs = liste.BinarySearch(elem, new _Cmp<T>(comparison));
            return bs;
        }

        private class _Cmp<T> : IComparer<T>
        {
            private Comparison<T> m_comparison;
            public _Cmp(Comparison<T> comparison)
            {
                this.m_comparison = comparison;
            }

            public int Compare(T x, T y)
            {
                return m_comparison.Invoke(x, y);
            }
        }
    }
}
