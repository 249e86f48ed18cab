namespace BriveVik.Common.Controls.DataGridView
{
    /// <summary>
    /// Called when users want to move rows, can be canceled.
    /// </summary>
    public delegate void DataGridViewRowMovingHandler(object sender, DataGridViewRowMovingEventArgs e);
}
