/*
 * Gates index-building trace output by level and supplies two comparers used with indexes.
 * IndexTrace sends messages to System.Diagnostics.Trace only when its switch allows that level.
 * QuickStringComparer orders strings by their characters from the back, then by length.
 * SimpleIndexEqualityComparer matches DBNull and null only to themselves and otherwise matches
 * values case-insensitively.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

using BriveVik.Common.Logging;

namespace BriveVik.Data.Common.Indexing
{
    public static class IndexTrace
    {
        private static TraceSwitch IndexTraceSwitch;
        private static readonly DebugWriterSwitch Debug;

        static IndexTrace()
        {
            Debug = new DebugWriterSwitch();
            // The switch level defaults to Warning, so errors and warnings are written and
            // information is dropped unless configuration raises the level.
            IndexTraceSwitch = new TraceSwitch("IndexTrace", "Steuert Meldungen zur Indexerstellung", TraceLevel.Warning.ToString());
        }

        [Conditional("DEBUG")]
        public static void DebugWriteLine(string info)
        {
        }
        public static void TraceError(string s)
        {
            if (IndexTraceSwitch.TraceError)
                System.Diagnostics.Trace.TraceError(s);
        }

        public static void TraceWarning(string s)
        {
            if (IndexTraceSwitch.TraceWarning)
                System.Diagnostics.Trace.TraceWarning(s);
        }

        public static void TraceInformation(string s)
        {
            if (IndexTraceSwitch.TraceInfo)
                System.Diagnostics.Trace.TraceInformation(s);
        }
    }
    class QuickStringComparer : System.Collections.IComparer
    {
        public static QuickStringComparer Instance = new QuickStringComparer();
        public int Compare(object obj1, object obj2)
        {
            string string1 = (string)obj1;
            string string2 = (string)obj2;

            // Only positions both strings share are compared, scanning from the last shared index
            // down to 0.
            int shorterLength = Math.Min(string1.Length, string2.Length);

            // Example: "ab" vs "cb" match at index 1, then 'a' < 'c' gives a negative result;
            // "abc" vs "ab" match at both shared indexes and fall through to the length check.
            for (int i = shorterLength - 1; i >= 0; i--)
            {
                int compareResult = string1[i].CompareTo(string2[i]);
                if (compareResult != 0)
                {
                    return compareResult;
                }
            }

            return string1.Length.CompareTo(string2.Length);

        }
    }
    public class SimpleIndexEqualityComparer : IEqualityComparer, IEqualityComparer<object>
    {
        public static readonly SimpleIndexEqualityComparer Default =   new SimpleIndexEqualityComparer();

        private SimpleIndexEqualityComparer()
        {
        }
        #region IEqualityComparer Members

        public new bool Equals(object x, object y)
        {
            // DBNull is tested before null, so DBNull and null compare unequal to each other.
            if (x is DBNull || y is DBNull)
            {
                if (x is DBNull && y is DBNull) return true;  //for group comparison
                return false;
            }
            if (x == null || y == null)
            {
                if (x == null && y == null) return true;  //for group comparison
                return false;
            }


            // Two strings that differ only in case are equal here.
            return StringComparer.InvariantCultureIgnoreCase.Compare(x, y) == 0;
        }

        public int GetHashCode(object obj)
        {
            return StringComparer.InvariantCultureIgnoreCase.GetHashCode(obj);
        }

        #endregion
    }
}
