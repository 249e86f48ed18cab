namespace BriveVik.Easymap.Controls.WindowlessComponents
{
    /// <summary>
    /// Objekt mit Einstellungen zum Darstellungsbereich
    /// </summary>
    public interface IDisplayRangeSettings
    {
        /// <summary>
        /// Einstellungen zum Darstellungsbereich
        /// </summary>
        DisplayRangeSettings DisplayRangeSettings
        {
            // The settings object can be read and replaced as a whole.
            get;
            set;
        }
    }
}
