/*
 * Swaps two array elements in place, either by index or by the first occurrence of each value
 * through the index overload.
 */
using System;

namespace System
{
    public static class ArrayExtensions
    {
        public static void Swap<T>(this T[] array, int i, int j)
        {
            var temp = array[j];
            array[j] = array[i];
            array[i] = temp;
        }

        public static bool Swap<T>(this T[] array, T item1, T item2)
        {

            int i = Array.IndexOf(array, item1);
            int j = Array.IndexOf(array, item2);
            // If either value is missing, the array stays untouched and false is returned.
            if (i < 0 || j < 0)
                return false;

            array.Swap(i, j);
            return true;
        }
    }
}
