using System;
using System.IO;
using BriveVik.Common.Logging;
using System.Runtime.CompilerServices;

namespace BriveVik.Common.Utilities
{
    public static class TypeHelpers
    {
        /// <summary>
        /// Semantic match of System.Type with a second instance, taking inheritance,
        /// isAssignableFrom, and Interface testing into account.
        /// </summary>
        /// <remarks>
        /// Actually, one likely <b>always</b> want this method and never Type.Equals().
        /// </remarks>
        public static bool MatchType(Type tFound, Type tLookFor)
        {
            // Both arguments are required; a null for either throws before any comparison is made.
            if (tFound == null)
                throw new ArgumentNullException("tFound");
            if (tLookFor == null)
                throw new ArgumentNullException("tLookFor");

            if (tFound == tLookFor)
                return true;
            if (tFound.IsSubclassOf(tLookFor))
                return true;
            // Interfaces are found by full name, so a class implementing the interface matches
            // even though IsSubclassOf never reports interfaces. Constructed generic interfaces
            // are matched against the implemented interface types directly.
            if (tLookFor.IsInterface && (Array.IndexOf(tFound.GetInterfaces(), tLookFor) >= 0 || tFound.GetInterface(tLookFor.FullName) != null))
                return true;

            // Anything else, including a base class looked up against its subclass, does not
            // match.
            return false;
        }
    }
}
