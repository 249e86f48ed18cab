namespace BriveVik.Easymap.Controls.GridControl
{
    /// <summary>
    /// Anzeigeart für Spaltenzellen innerhalb des Themenfelds.
    /// </summary>
    public enum ColumnDisplayType : int
    {
        /// <summary>
        /// Cells show their plain value.
        /// </summary>
        Default = 0,
        /// <summary>
        /// Cells are drawn as a bar.
        /// </summary>
        Balken = 1,
        /// <summary>
        /// Cells are drawn as a colour.
        /// </summary>
        Farbe = 2
    }
}
