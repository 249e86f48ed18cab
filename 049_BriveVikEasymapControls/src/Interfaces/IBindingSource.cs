/*
 * Gives access to an object's WinForms BindingSource.
 */
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.Interfaces
{
    public interface IBindingSource
    {
        System.Windows.Forms.BindingSource BindingSource { get;}
    }
}
