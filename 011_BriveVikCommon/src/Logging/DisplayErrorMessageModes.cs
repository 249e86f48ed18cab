namespace BriveVik.Common.Logging
{
    public enum DisplayErrorMessageModes
    {
        /// <summary>
        /// Default (0) is used unless MessageBox is chosen.
        /// </summary>
        Default,
        MessageBox,
        /// <summary>
        /// Further names the callers use: a short message box instead of the error dialog.
        /// </summary>
        CompactMessage = MessageBox,
        HarmlessError = MessageBox
    }
}
