using BriveVik.Common;
using BriveVik.Common.Strings;

namespace BriveVik.Maps.Providers.SHP.Physical.Internal {
  /// <summary>
  /// Statische Hilfsroutinen.
  /// </summary>
  internal static class Helper {

    /// <summary>
    /// Ergibt die Vorbelegung für die Beschriftung eines aus einer <see cref="OgrPhysicalLayer"/>
    /// geöffneten Layers oder null.
    /// </summary>
    /// <param name="physicalLayer"></param>
    /// <returns></returns>
    public static string GetDefaultLayerCaption(OgrPhysicalLayer physicalLayer) {
      // Fallback order: explicit layer name, then the file name of the DSN entry, then the raw
      // connection string; a null layer or connection string yields the bracketed "empty" resource
      // text.
      if (!string.IsNullOrEmpty(physicalLayer?.Layername)) {
        return physicalLayer.Layername;
      }

      if (physicalLayer?.ConnectionString == null) {
        return Layer.Layer_Resources.GeklammertLeer;
      }

      var al = ConnectionStringParser.Parse(physicalLayer.ConnectionString);
      var dsn = ArgumentParser.GetFirstValue(al, "DSN", false);
      if (dsn == null) {
        return physicalLayer.ConnectionString;
      }

      // Example: a DSN of C:\data\roads.shp gives the caption "roads".
      return System.IO.Path.GetFileNameWithoutExtension(dsn);
    }
  }
}
