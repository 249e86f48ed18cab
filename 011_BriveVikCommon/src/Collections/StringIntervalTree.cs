/*
 * Wraps a string in a comparable struct and fixes IntervalTree's second type argument to that
 * struct.
 */
using System;

namespace BriveVik.Common.Collections
{
    public struct StructString: IComparable<StructString>
    {
        public string Key;
        public StructString(string key)
        {
            Key = key;
        }

        public int CompareTo(StructString obj)
        {
            return string.Compare(Key,obj.Key);
        }

        /// <summary>
        /// Converting null gives an empty Key, but a default StructString still has a null Key.
        /// </summary>
        public static implicit operator StructString(string s)
        {
            return new StructString(s ?? string.Empty);
        }

        public static implicit operator string(StructString ks)
        {
            return ks.Key;
        }
    }

    public class StringIntervalTree<T>: IntervalTree<T,StructString>
    {
        public StringIntervalTree()
        {
        }
    }
}
