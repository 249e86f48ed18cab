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
        Invalid
    }
}
