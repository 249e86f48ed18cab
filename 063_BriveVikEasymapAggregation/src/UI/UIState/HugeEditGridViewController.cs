using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.UI.UIState
{
    /// <summary>
    /// Follows the document the plugin state is attached to (set on Attach, cleared on Detach), for
    /// the edit grids of the large structure tables.
    /// </summary>
    class HugeEditGridViewController
    {
        public EMDocument Document { get; set; }
    }
}
