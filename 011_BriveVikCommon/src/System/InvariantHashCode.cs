/*
 * Hashes a string from its characters alone, mixing even and odd positions into two accumulators
 * seeded with 5381, each step h*33 xor ch, then combining them.
 */
using System;

namespace System
{
    public static class InvariantHashCode
    {
        public static int GetInvariantHashCode(this string s)
        {
            if (s == null)
                throw new ArgumentNullException(nameof(s));
            int evenHash = 5381;
            int oddHash = evenHash;
            for (int i = 0; i < s.Length; i++)
            {
                int ch = s[i];
                if (i % 2 == 0)
                    evenHash = (evenHash << 5) + evenHash ^ ch;
                else
                    oddHash = (oddHash << 5) + oddHash ^ ch;
            }
            return evenHash + oddHash * 1566083941;
        }
    }
}
