namespace EasyView.WorkbookInfo.Reports
{
    /// <summary>
    /// Indicates how the entities (e.g. layers) of the report map should be displayed when exporting them
    /// to the report document.
    /// </summary>
    /// <remarks>
    /// This option has an impact on the symbolization of the different entities the a report map consists of.
    /// For example, when showing all features (<see cref="ReportSurrounding.Show"/>) on page 1 it might be 
    /// useful to show all features in one scale in contrast to e.g. page 2 of the same
    /// generated report where the map should use the largest scale in order to render as much details 
    /// as possible on a single page.
    /// </remarks>
    public enum ReportScale
    {
        /// <summary>
        /// The map will render all features using the maximum feature scale.
        /// </summary>
        MaximumScale = 0,

        /// <summary>
        /// All features will be rendered to the current page using the same scale.
        /// </summary>
        /// <remarks>
        /// Currently there is no way to preset the SameScale but it depends on the content of the report
        /// map. 
        /// </remarks>
        SameScale = 1,

        [System.Xml.Serialization.XmlIgnore]
        Variable = MaximumScale,
        [System.Xml.Serialization.XmlIgnore]
        Fixed = SameScale
    }
}
