/*
 * Internal contract for reporting a changed property by its name.
 */
namespace BriveVik.Easymap.Publisher.Model.Treeview.Interfaces
{
    internal interface INotifyChanged
    {
        void NotifyChanged(string propertyName);
    }
}
