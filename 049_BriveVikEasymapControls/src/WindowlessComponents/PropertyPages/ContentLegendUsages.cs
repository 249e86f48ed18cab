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

        None
    }
}
