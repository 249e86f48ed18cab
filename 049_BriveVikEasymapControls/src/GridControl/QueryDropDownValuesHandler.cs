/*
 * Handler signature for events that query the values of a drop-down.
 */
namespace BriveVik.Easymap.Controls.GridControl
{
    public delegate void QueryDropDownValuesHandler(object sender, QueryDropDownValuesEventArgs e);
}
