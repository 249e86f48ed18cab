namespace BriveVik.Data.Common.Matching.MatchCalculator
{
    /// <summary>
    /// Traffic-light score stored as a byte; Invalid lies outside the three colours.
    /// </summary>
    public enum AmpelValues : byte
    {
        Red,
        Yellow,
        Green,
        Invalid,

        // Further names the callers use for the values above.
        RotWarnung = Red,
        NoMatch = Red,
        GelbOk = Yellow,
        Ok = Green,
        GruenFast = Green,
        Grey = Invalid,
        None = Invalid,
        Reset = Invalid,
        Error = Red,
        Warning = Yellow,
        Control = Green
    }
}
