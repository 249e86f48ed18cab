namespace EasyView.WorkbookInfo.Reports
{
    /// <summary>
    /// Determines which features should be displayed in reports relatively to the feature that is bound
    /// to the report.
    /// </summary>
    public enum ReportSurrounding
    {
        /// <summary>
        /// The values are fixed explicitly. Hide, at 0, is default(ReportSurrounding).
        /// </summary>
        Hide = 0,
        Show = 1,
        ShowPartial = 2
    }
}
