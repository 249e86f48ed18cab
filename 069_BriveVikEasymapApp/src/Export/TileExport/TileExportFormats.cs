using System.Runtime.InteropServices.WindowsRuntime;

#nullable enable
namespace BriveVik.Easymap.App.Export.TileExport {
    /// <summary>
    /// Png writes image tiles; Pbf writes vector tiles.
    /// </summary>
    public enum TileExportFormats {
         Png  = 0,
         Pbf  = 1,
         // Vector tiles as PDF pages (the add-in's vector output).
         Pdf  = 2
    }

}
