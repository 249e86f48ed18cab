/*
 * Compares ArgumentDictionary instances by content: the same key count, every key of one present
 * in the other, and per key the same values in the same order. The hash walks keys and values in
 * sorted order, so it does not depend on enumeration order, and the shared Instance holds no
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Common.Strings
{
    public class ArgumentDictionaryEqualityComparer : IEqualityComparer<ArgumentDictionary>
    {
        public bool Equals( ArgumentDictionary x, ArgumentDictionary y )
        {
            if ( x == null && y == null )
                return true;
            if ( x == null ^ y == null )
                return false;
            if ( x == y )
                return true;
            if ( x.Count != y.Count )
                return false;
            // Key lookup in y uses y's own key comparer, so whether "A" matches "a" depends on how
            // y was built.
            foreach ( var key in x.Keys )
            {
                if ( !y.ContainsKey( key ) )
                    return false;
                var xl = x[key];
                var yl = y[key];
                if ( xl.Count != yl.Count )
                    return false;

                // Values must match position by position: [1, 2] and [2, 1] are unequal here,
                // although GetHashCode sorts them and gives both the same hash.
                for ( int i = 0; i < xl.Count; i++ )
                {
                    if ( !Object.Equals( xl[i], yl[i] ) )
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Values are sorted before hashing, so equal dictionaries hash alike. Keys are ordered
        /// and hashed ignoring case, so case-insensitive dictionaries also hash alike.
        /// </summary>
        public int GetHashCode( ArgumentDictionary dict )
        {
            if ( dict == null )
                return 0;
            int hashCode = 17;
            // Sorting by case-insensitive key, then ordinally to break ties, fixes the order: keys
            // "b", "A", "a" are hashed as "A", "a", "b".
            foreach ( var kvp in dict.OrderBy( k => k.Key, StringComparer.OrdinalIgnoreCase ).ThenBy( k => k.Key, StringComparer.Ordinal ) )
            {
                hashCode = hashCode * 23 + ( kvp.Key != null ? StringComparer.OrdinalIgnoreCase.GetHashCode( kvp.Key ) : 0 );
                if ( kvp.Value != null )
                {
                    foreach ( string value in kvp.Value.OrderBy( v => v ) )
                    {
                        hashCode = hashCode * 23 + ( value != null ? value.GetHashCode() : 0 );
                    }
                }
                else
                    hashCode *= 23; // If the list is null, just multiply by some constant
            }
            return hashCode;
        }

        /// <summary>
        /// Stateless shared instance for wherever an IEqualityComparer&lt;ArgumentDictionary&gt; is
        /// needed.
        /// </summary>
        public static readonly ArgumentDictionaryEqualityComparer Instance = new ArgumentDictionaryEqualityComparer();

    }
}
