namespace BriveVik.Common.Controls.FileDialogs.UI
{
    /// <summary>
    /// Which <see cref="IPickerControlGroup"/> to select.
    /// </summary>
    public enum PickerType
    {
        /// <summary>
        /// Numeric values are fixed so stored settings keep their meaning.
        /// </summary>
        OneDrive = 0,

        SharePoint = 1,

        LastFile = 2,
    }
}
