/*
 * Range of a document export; AktuelleSeite (0) is the default.
 */
using System.Windows.Forms;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Providers.MELRANIA;

namespace BriveVik.Easymap.App.Export.DocumentExport {
    public enum DocumentExportRange {
        AktuelleSeite = 0,
        GanzeMappe = 1,
        Report = 2
    }

}
