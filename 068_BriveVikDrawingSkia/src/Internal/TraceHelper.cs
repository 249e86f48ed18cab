/*
 * Breaks into an attached debugger when an assertion fails and does nothing otherwise; the message
 * is never used. AssertNotImplemented always throws NotImplementedException.
 */
using System;
using System.Diagnostics;

namespace BriveVik.Drawing.Skia.Internal
{
    internal static class TraceHelper
    {
        static bool _DoAssert = true;


        public static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                Assert(message);
            }
        }


        public static void Assert(string message)
        {
            if (_DoAssert && Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }


        public static void AssertNotImplemented()
        {
            throw new NotImplementedException();
        }
    }
}
