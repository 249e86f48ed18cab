namespace BriveVik.Charts
{
    /// <summary>
    /// Supplies a classification built from chart settings rather than from data.
    /// </summary>
    public interface IPseudoKlassifizierungProvider
    {
        /// <summary>
        /// Gibt die Pseudoklassifizierung zurück
        /// </summary>
        BriveVik.Classify.Klassifizierung PseudoKlassifizierung { get; }
    }
}
