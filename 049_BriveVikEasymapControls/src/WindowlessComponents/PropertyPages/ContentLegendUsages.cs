namespace BriveVik.Easymap.Controls.WindowlessComponents.PropertyPages
{
    public enum ContentLegendUsages : int
    {
        /// <summary>
        /// The content legend uses all properties.
        /// </summary>
        AllProperties,

        /// <summary>
        /// The content legend is used as a filter.
        /// </summary>
        Filter,

        None,

        // Names used by the content legend editor: no attribute reads as Unknown.
        All = AllProperties,
        Unknown = None
    }
}
