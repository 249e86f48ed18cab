/*
 * Carries a row's StructuralKopplungDefinition and the candidate columns to a handler, which
 * answers by assigning SelectColumn.
 */
using System.Collections.Generic;
using BriveVik.Data.Common;

namespace BriveVik.Easymap.Controls.Kopplung
{
    public class AutoChooseColumnEventArgs : System.EventArgs
    {

        public AutoChooseColumnEventArgs(StructuralKopplungDefinition currentValues, IEnumerable<Column> availableColumns)
        {
            this.RowValues = currentValues;
            this.AvailableColumns = availableColumns;
        }

        public StructuralKopplungDefinition RowValues { get; private set; }

        public IEnumerable<Column> AvailableColumns { get; private set; }

        /// <summary>
        /// Starts null, since the constructor never sets it; a null value here means no handler
        /// picked a column.
        /// </summary>
        public Column SelectColumn { get; set; }

    }
}
