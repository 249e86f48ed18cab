/*
 * Event arguments for finding a compatible layer: a key, the current selection target and two
 * filters describe the request. Those properties have internal setters, while Handled and
 * CompatibleLayer are publicly settable, so a handler can report its answer back through the same
 * object.
 */
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.DataManager
{
    public class FindCompatibleLayerArgs : System.EventArgs
    {
        #region --- constructors ---

        /// <summary>
        /// Both filters default to true, so a caller that omits them asks for selectable, visible
        /// layers only.
        /// </summary>
        public FindCompatibleLayerArgs(string key, WindowlessComponent currentSelectionTarget, bool selectableOnly = true, bool useVisibleOnly = true)
        {
            Key = key;
            CurrentSelectionTarget = currentSelectionTarget;
            SelectableOnly = selectableOnly;
            VisibleOnly = useVisibleOnly;
        }

        #endregion

        public string Key { get; internal set; }
        public WindowlessComponent CurrentSelectionTarget { get; internal set; }
        public bool SelectableOnly { get; internal set; }
        public bool VisibleOnly { get; internal set; }
        public bool Handled { get; set; }
        public WindowlessComponent CompatibleLayer { get; set; }
    }
}
