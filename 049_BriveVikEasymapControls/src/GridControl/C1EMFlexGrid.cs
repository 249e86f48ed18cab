using System;
using C1.Win.C1FlexGrid;
using System.Windows.Forms;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Exceptions;

namespace BriveVik.Easymap.Controls.GridControl
{
    /// <summary>
    /// FlexGrid Implementierung mit einem zusätzlichen Event für die Editoperation
    /// </summary>
    public class C1EMFlexGrid : C1.Win.C1FlexGrid.C1FlexGrid
    {
        /// <summary>
        /// Handlers are stored in a private field so SetDataEdit can raise them and Dispose can
        /// drop them.
        /// </summary>
        private EventHandler<ApplyEditEventArgs> m_OnApplyEdit;
        /// <summary>
        /// Gibt verwendete resourcen frei
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dropping the handlers on dispose stops this grid from keeping its subscribers
                // reachable.
                m_OnApplyEdit = null;
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// To insert data into cella
        /// use this method instead of [] operator or
        /// SetData.
        /// Data is type cast and validated automatically.
        /// </summary>
        /// <param name="row">grid row</param>
        /// <param name="col">grid column</param>
        /// <param name="data">value to insert</param>
        /// <param name="coerce">true to cast</param>
        /// <returns>true if data set</returns>
        protected override bool SetDataEdit(int row, int col, object data, bool coerce)
        {
            // Nothing is written to the cell here; the edit is only applied if an ApplyEdit
            // handler writes it, and the result only reports whether it was cancelled.
            ApplyEditEventArgs e = new ApplyEditEventArgs(row, col, data, coerce);
            
            try
            {
                if (m_OnApplyEdit != null)
                    m_OnApplyEdit(this, e);
            }
            catch (System.Exception ex)
            {
                // A handler that set Cancel before throwing rejects the edit without a message;
                // otherwise the exception is shown to the user.
                if (!e.Cancel)
                    HandleDataEditException(ex);
            }

            // When a handler throws without setting Cancel, the method still returns true, so the
            // edit counts as accepted.
            return !e.Cancel;
        }
        /// <summary>
        /// Exception handler (zeigt entsprechende Fehlermeldung an
        /// und protokolliert diese).
        /// </summary>
        /// <param name="ex">die aufgetretene Exception</param>
        private void HandleDataEditException(Exception ex)
        {
            // Rejected values and argument errors are expected input problems and get a plain
            // warning box instead of the full error dialog.
            if (ex is ValueRejectedException || ex is ArgumentException)
            {
                TraceHelper.TraceError(ex, true);
                MessageBox.Show(this, ex.Message, GridControl_Resources.ErrSetValue,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            TraceHelper.DisplayError(this, ex, 
                GridControl_Resources.ErrSetValue, true, false);
        }
        /// <summary>
        /// To insert data into cella
        /// use this SetDataEdit method instead of this one or
        /// SetData.
        /// Data is type cast and validated automatically.
        /// </summary>
        /// <param name="rg">Range of cells</param>
        /// <param name="value">value to insert</param>
        /// <param name="coerce">true if data will be converted automatically</param>
        /// <returns>true if data set</returns>
        public override bool SetData(CellRange rg, object value, bool coerce)
        {
            // Both SetData overloads just pass through to the base grid and do not raise
            // ApplyEdit.
            return base.SetData(rg, value, coerce);
        }
        /// <summary>
        /// To insert data into cella
        /// use this SetDataEdit method instead of this one or
        /// SetData.
        /// Data is type cast and validated automatically.
        /// </summary>
        /// <param name="rg">range to insert data in</param>
        /// <param name="value">to insert</param>
        /// <returns>true if data set</returns>
        public override bool SetData(CellRange rg, object value)
        {
            return base.SetData(rg, value);
        }
        /// <summary>
        /// Event for ApplyEdit Operation
        /// </summary>
        public event EventHandler<ApplyEditEventArgs> ApplyEdit
        {
            // Handlers are added to the same field that SetDataEdit raises and Dispose clears.
            add { m_OnApplyEdit += value; }
            remove { m_OnApplyEdit -= value; }
        }
    }
}
