/*
 * Assert-style helpers in which only the message overload acts, stopping an attached debugger;
 * calls to the DEBUG-conditional overloads are removed from builds without the DEBUG symbol.
 */
using System.Diagnostics;

namespace BriveVik.Drawing
{
    internal static class TraceHelper
    {

        /// <summary>
        /// When false, the message overload does not stop an attached debugger.
        /// </summary>
        private static bool _DoAssert = true;

        #region All possible TraceMethods, based on System.Diagnostics.Debug

        public static void Assert()
        {
        }

        [Conditional("DEBUG")]
        public static void Assert(string message, bool count = true)
        {
            if (Debugger.IsAttached)
            {
                StackTrace st = new StackTrace();

                if (_DoAssert)
                {
                    // Reached only with a debugger attached and _DoAssert set; the message is
                    // neither shown nor logged.
                    Debugger.Break();
                }
            }
        }

        [Conditional("DEBUG")]
        public static void Assert(bool condition, bool count = true)
        {
        }

        [Conditional("DEBUG")]
        public static void Assert(bool condition, string message, bool count = true)
        {
        }

        #endregion

    }
}
