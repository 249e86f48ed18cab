namespace BriveVik.Easymap.Controls.GridControl
{
    /// <summary>
    /// Sonderzeile am Anfang des Grids.
    /// </summary>
    public enum TopRowSpecial : int
    {
        /// <summary>
        /// No special row is shown above the data.
        /// </summary>
        None = 0,
        /// <summary>
        /// Shows column sums in the top row.
        /// </summary>
        Sum = 1,
        /// <summary>
        /// Shows column averages in the top row.
        /// </summary>
        Average = 2
    }
}
