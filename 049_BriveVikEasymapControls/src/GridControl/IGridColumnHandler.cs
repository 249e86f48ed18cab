/*
 * Declares a column's handlers for C1FlexGrid events: cell buttons, combo drop-down and close-up,
 * selection change, the edit cycle, editor setup, owner drawing of header and data cells, and
 * header clicks. The using alias inside the namespace fixes ApplyEditEventArgs to the
 * BriveVik.Easymap.Controls.FlexGrid type, even if another imported namespace declares the same
 * name.
 */
using System;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using BriveVik.Easymap.Controls.FlexGrid;

namespace BriveVik.Easymap.Controls.GridControl
{
    using ApplyEditEventArgs = BriveVik.Easymap.Controls.FlexGrid.ApplyEditEventArgs;
    /// <summary>
    /// Behandelt die Grid-Ereignisse einer Spalte.
    /// </summary>
    interface IGridColumnHandler
    {
        void HandleCellButtonClick(object sender, RowColEventArgs e);

        void HandleComboDropDown(object sender, RowColEventArgs e);

        void HandleComboCloseUp(object sender, RowColEventArgs e);

        void HandleSelChange(object sender, EventArgs e);

        void HandleStartEdit(object sender, RowColEventArgs e);

        void HandleValidateEdit(object sender, ValidateEditEventArgs e);

        void HandleApplyEdit(object sender, ApplyEditEventArgs e);

        void HandleLeaveEdit(object sender, RowColEventArgs e);

        void HandleBeforeEdit(object sender, RowColEventArgs e);

        void HandleAfterEdit(object sender, RowColEventArgs e);

        void HandleSetupEditor(object sender, RowColEventArgs e);

        void HandleDrawHeaderCell(object sender, OwnerDrawCellEventArgs e);

        void HandleDrawCell(object sender, OwnerDrawCellEventArgs e);

        /// <summary>
        /// Header clicks arrive as plain WinForms MouseEventArgs, without the row and column that
        /// RowColEventArgs carries.
        /// </summary>
        void HandleColumnHeaderClick(object sender, MouseEventArgs e);
    }
}
