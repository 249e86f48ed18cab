namespace BriveVik.Services.WinForms.UpdateClient
{
    /// <summary>
    /// Specifies the frequency of checking for updates.
    /// </summary>
    public enum UpdateFrequency
    {
        /// <summary>
        /// Do not check for updates.
        /// </summary>
        Off,

        /// <summary>
        /// Check for updates on every start.
        /// </summary>
        Always,

        /// <summary>
        /// Check for updates every day.
        /// </summary>
        Day,

        /// <summary>
        /// Check for updates once a week.
        /// </summary>
        Week,

        /// <summary>
        /// Check for updates once a month.
        /// </summary>
        Month,
    }
}
