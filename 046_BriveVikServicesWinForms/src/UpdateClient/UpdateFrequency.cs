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
        DontCheck,

        /// <summary>
        /// Check for updates on every start.
        /// </summary>
        CheckOnEveryStart,

        /// <summary>
        /// Check for updates every day.
        /// </summary>
        CheckEveryDay,

        /// <summary>
        /// Check for updates once a week.
        /// </summary>
        CheckOnceAWeek,

        /// <summary>
        /// Check for updates once a month.
        /// </summary>
        CheckOnceAMonth,
    }
}
