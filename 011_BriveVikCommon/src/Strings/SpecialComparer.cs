/*
 * Compares and hashes strings while skipping characters that should not count: control characters
 * below 32, whitespace, and an optional list of extra characters, each of which can be switched.
 * Compare walks both strings in step and jumps over ignored characters, so with the defaults "a b"
 * equals "ab". Equals and GetHashCode apply the same Ignore rule, so the type can serve as a
 * dictionary key comparer.
 */
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.Common.Strings
{
    public class SpecialComparer : IComparer<string>, IEqualityComparer<string>
    {
        /// <summary>
        /// Both ignore flags default to true here; the other constructor overrides them afterwards.
        /// </summary>
        public SpecialComparer(params char[] ignoreChars)
        {
            IgnoreUnprintables = true;
            IgnoreWhitespaces = true;

            IngoreCharacters = ignoreChars;
        }

        public SpecialComparer(bool ignoreUnprintables, bool ignoreWhitespaces, params char[] ignoreChars)
            : this(ignoreChars)
        {
            IgnoreUnprintables = ignoreUnprintables;
            IgnoreWhitespaces = ignoreWhitespaces;
        }

        public bool IgnoreUnprintables { get; set; }
        public bool IgnoreWhitespaces { get; set; }
        public char[] IngoreCharacters { get; set; }

        bool Ignore(char c)
        {
            if (IgnoreUnprintables && c < 32)
            {
                return true;
            }
            if (IgnoreWhitespaces && char.IsWhiteSpace(c))
            {
                return true;
            }
            if (IngoreCharacters != null && IngoreCharacters.Contains(c))
            {
                return true;
            }
            return false;
        }

        public int Compare(string x, string y)
        {
            int iX = 0, iY = 0;

            for (iX = 0; iX < x.Length && Ignore(x[iX]); ++iX) ;
            for (iY = 0; iY < y.Length && Ignore(y[iY]); ++iY) ;

            for (; ; ++iX, ++iY)
            {
                // Each round skips ignored characters on both sides, then compares the next pair
                // of kept characters.
                for (; iX < x.Length && Ignore(x[iX]); ++iX) ;
                for (; iY < y.Length && Ignore(y[iY]); ++iY) ;

                if (iX >= x.Length && iY >= y.Length)
                {
                    return 0;
                }

                // The side that runs out first sorts first, so "ab" comes before "a b c", because
                // only the kept characters "ab" and "abc" are compared.
                if (iX >= x.Length)
                {
                    return -1;
                }
                if (iY >= y.Length)
                {
                    return 1;
                }

                // char.CompareTo compares code units, so case matters and 'A' sorts before 'a'.
                int l = x[iX].CompareTo(y[iY]);
                if (l != 0)
                {
                    return l;
                }
            }
        }

        public bool Equals(string x, string y)
        {
            int i = Compare(x, y);
            return i == 0;
        }

        public int GetHashCode(string obj)
        {
            int hashcode = 0;
            int position = 0;
            for (int i = 0; i < obj.Length; ++i)
            {
                char c = obj[i];
                if (Ignore(c))
                {
                    continue;
                }
                // Each kept character is shifted by its position among kept characters only, so
                // ignored characters leave the hash unchanged and "a b" hashes the same as "ab".
                var x = c.GetHashCode() << position;
                ++position;
                hashcode = hashcode ^ (x);
            }

            return hashcode;
        }
    }
}
