/*
 * Defines a contract for objects that expose a settable WinForms FlatStyle and a get-only
 * IFlatAppearance.
 */
using System.Windows.Forms;

namespace BriveVik.Theming.Winforms.FlatStyleSupport {
    public interface IFlatAppearanceSupport {
#pragma warning disable CA1720 // Identifier contains type name
        FlatStyle FlatStyle { get; set; }
#pragma warning restore CA1720 // Identifier contains type name
        IFlatAppearance FlatAppearance { get; }
    }
}
