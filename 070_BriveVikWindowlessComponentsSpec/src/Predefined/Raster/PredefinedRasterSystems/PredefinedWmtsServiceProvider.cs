using System.Diagnostics;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.PredefinedRasterSystems {
  /// <summary>
  /// Caption and Default are not members of this class, so the debugger display shows errors for
  /// them.
  /// </summary>
  [DebuggerDisplay("Caption={Caption}, Default={Default}, Type={GetType()}")]
  public class PredefinedWmtsServiceProvider {
    public string Name { get; set; }
    public TileSystem TileSystem { get; set; }

    /// <summary>Copyright-Hinweis der unter der Karte anzuzeigen ist</summary>
    public string CopyrightString { get; set; }

    public string UsageHintUrl { get; set; }
    public string ProviderWebsiteUrl { get; set; }

    public string DefaultAccessKey { get; set; }
    /// <summary>
    /// Only stores the flag; no use of it is shown here.
    /// </summary>
    public bool UsesCommonAccessKey { get; set; }
    public string ProviderKey { get; set; }
  }
}
