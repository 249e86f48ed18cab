using BriveVik.Common.Interfaces;
using System.Windows.Forms;

namespace BriveVik.Common.Winforms.ComponentModel
{
    /// <summary>
    /// The winform provider of a custom <see cref="WinformsPropertyPageEditor"/>
    /// </summary>
    public interface IWinformsPropertyPageEditorProvider
    {
        /// <summary>
        /// Returns the editor this provider supplies for its property page.
        /// </summary>
        WinformsPropertyPageEditor GetWinformsPropertyPageEditor();
    }
}
