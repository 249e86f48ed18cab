namespace BriveVik.Maps.Aggregation.Metrics
{
    /// <summary>
    /// Texts of this folder (short German texts; also names read through DefaultResourceClass).
    /// </summary>
    internal class Metrics_Resources
    {
        internal static string Barrierendistanz => "Barrierendistanz";
        internal static string EuklidischeDistanz => "Luftlinie";
    }
}
