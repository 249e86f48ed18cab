using System;

namespace BriveVik.Easymap.App.Export {

    /// <summary>
    /// Flags: each export kind is one bit.
    /// </summary>
    [Flags]
    public enum AffectedExports {
        None = 0,
        Grafikexport = 1,
        Kartenexport = 2,
        Kachelexport = 4,
        Officeexport = 8,
        EasymapXplorer = 16,
        // Publisher: a whole sheet, and the background of a layer.
        Sheet = 32,
        LayerBackground = 64
    }
}
