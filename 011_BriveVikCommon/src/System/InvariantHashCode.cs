using System;

namespace System
{
    /// <summary>
    /// string.GetHashCode may differ per process or platform; this value depends only on the
    /// characters.
    /// </summary>
    public static class InvariantHashCode
    {
        public static int GetInvariantHashCode(this string s)
        {
            if (s == null)
                throw new ArgumentNullException(nameof(s));
            // Even and odd positions go into two separate accumulators.
            int num1 = 5381;
            int num2 = num1;
            for (int i = 0; i < s.Length; i++)
            {
                int ch = s[i];
                if (i % 2 == 0)
                    num1 = (num1 << 5) + num1 ^ ch;
                else
                    num2 = (num2 << 5) + num2 ^ ch;
            }
            // Result must not change, or stored hashes stop matching.
            return num1 + num2 * 1566083941;
        }
    }
}
