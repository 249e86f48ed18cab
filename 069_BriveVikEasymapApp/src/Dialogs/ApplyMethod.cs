using System;

namespace BriveVik.Easymap.App.Dialogs {

    /// <summary>
    /// Flags: Document and Global can be combined; Cancel (0) means none is set.
    /// </summary>
    [Flags]
    public enum ApplyMethod {
        Cancel = 0,
        Document = 2,
        Global = 4,
        // Names the add-ins use for the same flags.
        ThisDocument = Document,
        GlobalSettings = Global,
        Settings = Global
    }
}
