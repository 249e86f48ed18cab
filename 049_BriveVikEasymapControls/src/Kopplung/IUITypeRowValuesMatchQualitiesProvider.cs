namespace BriveVik.Easymap.Controls.Kopplung
{
    /// <summary>
    /// Quality of the link between records. Unknown is the default value, 0.
    /// </summary>
    public enum RowValuesMatchQualities : int
    {
        Unknown, Bad, Medium, Good,

        // The German names the application code uses for the same qualities.
        /// <summary>No quality known (not computed, or the link has no effect).</summary>
        None = Unknown,
        OhneWirkung = Unknown,
        Schlecht = Bad,
        Mittel = Medium,
        Gut = Good,
        Ok = Good
    }

    /// <summary>
    /// Stellt die Matchqualität der per Rowvalue-Definition verknüpften Datensätze bereit.
    /// </summary>
    public interface IRowValuesMatchQualitiesProvider
    {
        /// <summary>
        /// The current match quality of the linked records.
        /// </summary>
        RowValuesMatchQualities MatchQuality { get; }
    }

    /// <summary>
    /// Computes a match quality on demand.
    /// </summary>
    public delegate RowValuesMatchQualities RowValuesMatchQualitiesCalculation();
}
