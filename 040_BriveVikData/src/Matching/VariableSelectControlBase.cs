/*
 * Declares the event handler delegate for choosing a table and an enum of table edit modes with
 * explicit values 0 to 2.
 */
using BriveVik.Data.Common.Winforms.Scripting.UI;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common.Winforms;

namespace BriveVik.Data.Matching
{
    public delegate void ChooseTableEventHandler(object sender, ChooseTableEventArgs e);

    public enum TableEditModes
    {
        AllowChange = 0,
        ShowReadOnly = 1,
        Hide = 2,
    }
}
