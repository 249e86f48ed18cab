/*
 * Lets a page or control expose a readable and settable PanelVisible flag.
 */
namespace BriveVik.Easymap.App.Dialogs.FistStart {

    internal interface ISetPanelVisible {
        bool PanelVisible { get; set; }
    }
}
