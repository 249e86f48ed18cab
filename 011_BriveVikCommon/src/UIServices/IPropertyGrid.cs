/*
 * Exposes the grid's SelectedObject and a RefreshProperties method.
 */
namespace BriveVik.Common.UIServices
{
    public interface IPropertyGrid
    {
        object SelectedObject { get; }

        void RefreshProperties();
    }
}
