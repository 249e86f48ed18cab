using System.Windows.Forms;

namespace System
{
    public static class CommandExtensionMethodsRunStates
    {
        /// <summary>
        /// Update the state of the item and its sub-items against the passed IWin32Window.
        /// The commands keep no run state apart from the state Update computes, so
        /// updateRunStates changes nothing here.
        /// </summary>
        public static void UpdateCommandState(this ToolStripItem tsi, IWin32Window wnd, bool recursive = true, bool updateRunStates = true)
        {
            tsi.UpdateCommandState(wnd, recursive);
        }
    }
}
