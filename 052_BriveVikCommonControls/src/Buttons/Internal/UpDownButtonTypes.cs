namespace BriveVik.Common.Controls.Buttons.Internal
{
    /// <summary>
    /// Types of up down buttons.
    /// </summary>
    /// <remarks>
    /// Like in ListNavMode, the allowed values have been chosen to be bitmasks. This allows combinations, that
    /// may be useful to write compact code. Combinations may be added at a later date, if they are found to be
    /// useful.
    /// </remarks>
    public enum UpDownButtonTypes
    {
        /// <summary>
        /// The increasing button.
        /// </summary>
        Up = 1,

        /// <summary>
        /// The decreasing button.
        /// </summary>
        Down = 2,

    }
}
