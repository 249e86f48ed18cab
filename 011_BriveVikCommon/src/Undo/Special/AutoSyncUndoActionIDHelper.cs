/*
 * Hands out numbered IDs per prefix from one static counter table, e.g. GetNew("Foo") twice yields
 * "Foo_1" then "Foo_2".
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace BriveVik.Common.Undo.Special
{
    /// <summary>
    /// Hilfsroutine für <see cref="AutoSyncObjectUndoBehavior"/>.
    /// </summary>
    public static class AutoSyncUndoActionIDHelper
    {
        private static Dictionary<string, int> _actionIDs;

        static public string GetNew(string prefix)
        {
            // The table is created lazily on the first call.
            if(_actionIDs == null)
            {
                _actionIDs = new Dictionary<string, int>();
            }

            int count;
            if(!_actionIDs.TryGetValue(prefix, out count))
            {
                count = 0;
            }
            count++;
            _actionIDs[prefix] = count;

            return string.Format("{0}_{1}",prefix, count); 
        }
        /// <summary>
        /// Uses the type's short Name without namespace, so two types with the same name share one
        /// counter.
        /// </summary>
        static public string GetNew(Type t)
        {
            return GetNew(t.Name);
        }
    }
}
