namespace BriveVik.Easymap.App.Kopplung.UI {
    /// <summary>
    /// How the table is shown while editing: normally, read-only, or not at all.
    /// </summary>
    public enum EditTableModes {
        Default = 0,
        ShowReadOnly = 1,
        Hide = 2,
        /// <summary>
        /// Used by the location wizard; like ShowReadOnly the table is fixed to the data source.
        /// </summary>
        CreateCopyOnTheFly = 3,
        /// <summary>
        /// Used by the point structure wizard; like ShowReadOnly the table is fixed to the data source.
        /// </summary>
        panelUncoupledRecord = 4,
    }
}
