using System;
using System.Diagnostics;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.PredefinedRasterSystems
{
  [DebuggerDisplay("Caption={Caption}, Default={Default}, Type={GetType()}")]
  public class PredefinedWmtsServiceProvider
  {
    public string Name { get; set; }

    public Tiles.TileSystem TileSystem { get; set; }

    public string CopyrightString { get; set; }

    public string UsageHintUrl { get; set; }

    public string ProviderWebsiteUrl { get; set; }

    public string DefaultAccessKey { get; set; }
    public bool UsesCommonAccessKey { get; set; }


    public string ProviderKey { get; set; }
  }
}
