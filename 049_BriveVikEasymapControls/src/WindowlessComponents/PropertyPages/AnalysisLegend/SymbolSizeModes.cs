namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages.AnalysisLegend
{
    /// <summary>
    /// Two symbol size modes; Originalgroesse is 0, the default value.
    /// </summary>
    public enum SymbolSizeModes : int
    {
        Originalgroesse,

        EinheitlicheGroesse
    }
}
