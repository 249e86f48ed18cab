using System.Windows.Forms;

namespace BriveVik.Common.Controls.DataGridView
{
    /// <summary>
    /// Hook that allows setting the index column width after the bound data has been loaded.
    /// </summary>
    /// <remarks>
    /// This is executed in the UI thread.
    /// </remarks>
    public delegate void DataGridViewRowInfoRequestedHandler(object sender, DataGridViewRowInfoRequestedArgs e);
}
