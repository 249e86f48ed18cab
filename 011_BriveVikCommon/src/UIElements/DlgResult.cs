namespace BriveVik.Common.UIElements
{
    /// <summary>
    /// Result of a dialog; the values are those of System.Windows.Forms.DialogResult, so the two
    /// convert by cast.
    /// </summary>
    public enum DlgResult
    {
        None = 0,
        OK = 1,
        /// <summary>Same as OK.</summary>
        Ok = OK,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7
    }
}
