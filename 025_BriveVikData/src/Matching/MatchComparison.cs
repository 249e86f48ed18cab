/*
 * Widens a type for comparing values: sbyte, short and int become long; bool, byte, ushort and
 * uint become ulong; float becomes double. Every other type, such as long, decimal or string, is
 * returned as it is.
 */
using System;

namespace BriveVik.Data.Matching
{
    public static class MatchComparison
    {
        public static Type GetCompareType(Type t)
        {
            if (t == typeof(sbyte) || t == typeof(short) || t == typeof(int))
            {
                return typeof(long);
            }

            if (t == typeof(bool) || t == typeof(byte) || t == typeof(ushort) || t == typeof(uint))
            {
                return typeof(ulong);
            }

            if (t == typeof(float))
            {
                return typeof(double);
            }

            return t;
        }
    }

}
