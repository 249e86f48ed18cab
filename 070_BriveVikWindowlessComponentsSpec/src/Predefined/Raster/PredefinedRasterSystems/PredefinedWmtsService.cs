using System.Diagnostics;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.PredefinedRasterSystems {
  [DebuggerDisplay("Caption={Caption}, Default={Default}, Type={GetType()}")]
  public class PredefinedWmtsService {
    public PredefinedWmtsService() {
      // By default zoom levels 0 to 18 are allowed.
      MinZoomlevel = 0;
      MaxZoomlevel = 18;
    }

    /// <summary>
    /// Source of defaults for GetProviderProperties; may be null.
    /// </summary>
    public PredefinedWmtsServiceProvider Provider { get; set; }

    public void GetProviderProperties() {
      if (Provider == null)
        return;

      if (CopyrightString == null)
        CopyrightString = Provider.CopyrightString;

      if (DefaultAccessKey == null)
        DefaultAccessKey = Provider.DefaultAccessKey;
    }

    public string Key { get; set; }

    public string Caption { get; set; }
    public string GetImageUrlScheme { get; set; }
    public TileSystem TileSystem { get; set; }

    /// <summary>True, wenn dieser Layer nicht ohne Zustimmung des Herstellers verwendet werden darf</summary>
    public bool InternalUseOnly { get; set; }

    /// <summary>True, wenn dieser Layer von vorn herein im Programm eingebunden tein soll</summary>
    public bool Default { get; set; }

    public string DefaultAccessKey { get; set; }

    /// <summary>True, wenn dieser Layer von einem Server kommt, der einen Benutzernamen und ein Passwort benötigt</summary>
    public bool AuthenticationRequired { get; set; }

    public string DefaultUserName { get; set; }
    public string DefaultPassword { get; set; }

    /// <summary>Copyright-Hinweis der unter der Karte anzuzeigen ist</summary>
    public string CopyrightString { get; set; }

    public int MinZoomlevel { get; set; }
    public int MaxZoomlevel { get; set; }

    /// <summary>Hintergrundfarbe der Kartenkacheln, wird verwendet beim OutOfBounds-Modus Default</summary>
    public Drawing.Color? UniformBackgroundColor { get; set; }
  }
}
