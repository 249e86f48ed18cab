namespace BriveVik.Common.Controls.DataGridView
{
    /// <summary>
    /// Called when user moves rows.
    /// </summary>
    public delegate void DataGridViewRowMovedHandler(object sender, DataGridViewRowMovedEventArgs e);
}
