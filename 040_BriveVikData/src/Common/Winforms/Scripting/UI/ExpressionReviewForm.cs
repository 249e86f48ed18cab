/*
 * Declares a string-to-string delegate for reviewing an expression and an enum of user-defined
 * options starting at zero.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Data.Common.Winforms.Scripting.UI
{
    public delegate string ReviewExpressionDelegate(string s);

    public enum UserDefinedOptions
    {
        ShowInDropDown = 0,
        OpenDialog,
        DefinedUserMacroChange,
        RowOnly,
    }
}
