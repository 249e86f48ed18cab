/*
 * Combines caption and master access with settable Management and ViewModel references for
 * tree-view models.
 */
using BriveVik.Easymap.Publisher.Model.Treeview;
using BriveVik.Easymap.Publisher.Model.Treeview.Interfaces;

namespace BriveVik.Easymap.Publisher.Model.Treeview.Interfaces
{
    public interface IBaseModel : ICaption, IMaster
    {
        Management Management { get; set; }
        ViewModel View { get; set; }
    }
}
