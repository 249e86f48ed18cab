namespace BriveVik.Easymap.App.Kopplung.UI {
    /// <summary>
    /// How the table is shown while editing: normally, read-only, or not at all.
    /// </summary>
    public enum EditTableModes {
        Default = 0,
        ShowReadOnly = 1,
        Hide = 2,
    }
}
