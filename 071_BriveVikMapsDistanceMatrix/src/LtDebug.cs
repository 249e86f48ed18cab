using System.Diagnostics;

namespace BriveVik.Maps.DistanceMatrix
{
    /// <summary>Versammelt verschiedene Debug-Tools.</summary>
    internal class LtDebug
    {

        /// <summary>Wenn true, wird auf fehlgeschlagene Asserts mit einem Debugger.Break reagiert.</summary>
        private static bool _doAssert = true;

        /// <summary>
        /// Breaks into an attached debugger only when the flag is set; never throws and has no effect on a
        /// false condition otherwise.
        /// </summary>
        public static void Assert(bool b)
        {
            if (!b && _doAssert && Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }
    }
}
