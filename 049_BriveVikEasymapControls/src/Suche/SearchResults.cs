namespace BriveVik.Easymap.Controls.Suche
{
    /// <summary>
    /// Anzeigeart
    /// </summary>
    public enum SearchIndications : int
    {
        /// <summary>
        /// Marks a search result with crosslines.
        /// </summary>
        Crosslines,
        /// <summary>
        /// Zooms the map to the search result.
        /// </summary>
        ZoomTo
    }

    /// <summary>
    /// Sortierung der Karteneinträge
    /// </summary>
    public enum SearchResultSort : int
    {
        /// <summary>
        /// Keeps the default order of map entries.
        /// </summary>
        Default,
        /// <summary>
        /// Lists map entries in reverse layer order.
        /// </summary>
        LayerReversed
    }
}
