namespace BriveVik.Data.Common.Views
{
    /// <summary>
    /// Aggregate switches the view to grouped results.
    /// </summary>
    public enum ViewMode
    {
        Default,
        Aggregate,
        // Names the editor pages use for the same modes.
        Sorted = Default,
        Aggregated = Aggregate,
        Normal = Default,
        Item = Default,
        ViewDefEditor = Default,
        IndependentSource = Default,
        DataCollect = Aggregate,
        Integral = Aggregate,
    }
}
