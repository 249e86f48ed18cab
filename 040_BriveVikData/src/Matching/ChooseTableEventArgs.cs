/*
 * Carries a fixed target table plus a settable source table and key column, and inherits a Cancel
 * flag.
 */
using System.ComponentModel;

namespace BriveVik.Data.Matching
{
    public class ChooseTableEventArgs : CancelEventArgs
    {
        public ChooseTableEventArgs(object targetTable)
        {
            TargetTable = targetTable;
        }

        public object TargetTable { get; private set; }
        /// <summary>
        /// Handlers may set this and the key column; only the target is fixed at construction.
        /// </summary>
        public object SourceTable { get; set; }

        public string SourceKeyColumnName { get; set; }
    }
}
