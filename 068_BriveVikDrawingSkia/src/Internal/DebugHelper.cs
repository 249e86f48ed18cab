/*
 * Debugging aids: a conditional breakpoint on a substring match, a call-stack method-name check
 * and an ARGB colour comparison.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace BriveVik.Drawing.Skia.Internal
{
    internal static class DebugHelper
    {
        /// <summary>
        /// Calls are dropped unless DEBUG is defined.
        /// </summary>
        [Conditional("DEBUG")]
        public static void StopIfContains(this string text, string contains)
        {
            if (text.Contains(contains))
                Debugger.Break();
        }

        /// <summary>
        /// GetFrames can return null, so an empty array stands in.
        /// </summary>
        public static bool CallStackContains(this string text) => (new StackTrace().GetFrames() ?? Array.Empty<StackFrame>()).Select(n => n.GetMethod().Name).Contains(text);

        public static bool ColorEquals(this Color color, Color other) => color.R == other.R && color.G == other.G && color.B == other.B && color.A == other.A;
    }
}
