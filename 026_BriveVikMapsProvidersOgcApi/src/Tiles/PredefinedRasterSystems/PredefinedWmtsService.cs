using System;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.PredefinedRasterSystems
{
  [DebuggerDisplay("Caption={Caption}, Default={Default}, Type={GetType()}")]
  public class PredefinedWmtsService
  {
    /// <summary>Constructor</summary>
    public PredefinedWmtsService()
    {
      // The zoom range defaults to 0 through 18 and applies until a caller assigns other values.
      MinZoomlevel = 0;
      MaxZoomlevel = 18;
    }
    public string Key { get; set; }

    public string Caption { get; set; }

    public string GetImageUrlScheme { get; set; }

    public string MapboxStyleUrl { get; set; }

    public Tiles.TileSystem TileSystem { get; set; }

    /// <summary>The format of the tiles. Can be raster or vector format (then set <see cref="MapboxStyleUrl"/> as well).</summary>
    public Provider.TileFormats TileFormat { get; set; }

    public bool InternalUseOnly { get; set; }
    public bool Default { get; set; }

    public string DefaultAccessKey { get; set; }

    public bool AuthenticationRequired { get; set; }
    public string DefaultUserName { get; set; }
    public string DefaultPassword { get; set; }

    public string CopyrightString { get; set; }

    public int MinZoomlevel { get; set; }
    public int MaxZoomlevel { get; set; }

    public Drawing.Color? UniformBackgroundColor { get; set; }

    public PredefinedWmtsServiceProvider Provider { get; set; }


    public void GetProviderProperties()
    {
      if (Provider == null)
        return;

      if (CopyrightString == null)
        CopyrightString = Provider.CopyrightString;

      if (DefaultAccessKey == null)
        DefaultAccessKey = Provider.DefaultAccessKey;
    }
  }
}
