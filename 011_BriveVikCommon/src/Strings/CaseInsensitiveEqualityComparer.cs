using System;
using System.Collections.Generic;

namespace BriveVik.Common.Strings
{
    /// <summary>
    /// The hash uses the current culture's case-insensitive comparer, to match Equals with CurrentCultureIgnoreCase.
    /// Culture changes at runtime break this pairing.
    /// </summary>
    public class CaseInsensitiveEqualityComparer
        : IEqualityComparer<string>
    {
        private CaseInsensitiveEqualityComparer()
        {

        }

        public static CaseInsensitiveEqualityComparer Instance { get; private set; } = new CaseInsensitiveEqualityComparer();

        /// <summary>
        /// Equals
        /// </summary>
        public bool Equals( string x, string y )
        {
            return string.Equals( x, y, StringComparison.CurrentCultureIgnoreCase );
        }

        /// <summary>
        /// GetHashCode
        /// </summary>
        public int GetHashCode( string obj )
        {
            if ( obj == null )
                return 0;
            return StringComparer.CurrentCultureIgnoreCase.GetHashCode( obj );
        }
    }
}
