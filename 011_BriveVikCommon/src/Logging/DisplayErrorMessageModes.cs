namespace BriveVik.Common.Logging
{
    public enum DisplayErrorMessageModes
    {
        /// <summary>
        /// Default (0) is used unless MessageBox is chosen.
        /// </summary>
        Default,
        MessageBox
    }
}
