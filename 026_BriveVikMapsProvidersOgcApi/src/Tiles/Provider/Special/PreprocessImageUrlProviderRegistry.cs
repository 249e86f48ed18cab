using BriveVik.Maps.Providers.OgcApi.Tiles.Provider;
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.OgcApi.Tiles.Provider.Special
{
  /// <summary>
  /// Preprocessing providers are consulted in list order by UserDefinedMercatorRasterProvider; the
  /// first match wins.
  /// </summary>
  public static class PreprocessImageUrlProviderRegistry
  {
    static PreprocessImageUrlProviderRegistry()
    {
      RegisteredPreprocessImageUrlProviders = new List<IPreprocessImageUrlProvider>();

      // We would like to add new and extended image sources to the registry list in the constructor of the image source
      // types, which registers the new image sources. Unfortunately the constructor would be called in in the static
      // constructor of the IPreprocessImageUrlProvider interface, and therefore the IPreprocessImageUrlProvider type is
      // not yet fully initialized at this time and we can not call its constructor yet. And even worse, this code could
      // be called by the constructor of a class earlier in the inheritance chain. Therefore we use an explicit function.
      AddHardcodedEntries();
    }

    private static void AddHardcodedEntries()
    {
    }

    /// <summary>
    /// The setter is internal so only this assembly can replace the list; callers may still add
    /// entries to it.
    /// </summary>
    public static List<IPreprocessImageUrlProvider> RegisteredPreprocessImageUrlProviders { get; internal set; }
  }
}
