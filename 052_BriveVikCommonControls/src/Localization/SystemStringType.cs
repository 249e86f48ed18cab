namespace BriveVik.Common.Controls.Localization
{
    /// <summary>
    /// Broad choice of the intention of a localized string.
    /// </summary>
    public enum SystemStringType : uint
    {
        /// <summary>
        /// Numeric values are not contiguous; 2 and 9 are not assigned here.
        /// </summary>
        OK = 0,

        Cancel = 1,

        Retry = 3,

        Ignore = 4,

        Yes = 5,

        No = 6,

        Close = 7,

        Help = 8,

        Continue = 10
    }
}
