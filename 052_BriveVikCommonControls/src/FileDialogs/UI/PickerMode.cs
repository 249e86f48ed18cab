namespace BriveVik.Common.Controls.FileDialogs.UI
{
    /// <summary>
    /// Are we in AskFileOpen (AFO) or AskFilSave (AFS) mode?
    /// </summary>
    public enum PickerMode
    {
        /// <summary>
        /// Save dialog (AFS).
        /// </summary>
        Save,

        /// <summary>
        /// Open file dialog (AFO)
        /// </summary>
        Open,

        /// <summary>
        /// unsure (AFO)
        /// </summary>
        FolderOpen,

        /// <summary>
        /// unsure (AFS)
        /// </summary>
        FolderSave,

        FileOpen = Open,

        FolderPicker = FolderOpen
    }
}
