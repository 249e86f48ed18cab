/*
 * Declares a read-only SelectedObject property that implementers expose to callers.
 */
using BriveVik.Common.Utilities.UI_Helper;

namespace BriveVik.Common.Controls.PropertyEditors
{
    public interface IPropertyGrid
    {
        object SelectedObject { get; }
    }
}
