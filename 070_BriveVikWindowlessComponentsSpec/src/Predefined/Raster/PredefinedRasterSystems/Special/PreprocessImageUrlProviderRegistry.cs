/*
 * Keeps a process-wide list of IPreprocessImageUrlProvider instances. The static constructor
 * creates the list and adds a BingMapsImageryService before first use, and callers can add more
 * entries to the public list.
 */
using System.Collections.Generic;
using BriveVik.WindowlessComponents.Special.Predefined.Raster.PredefinedRasterSystems.Special;

namespace BriveVik.WindowlessComponents.Special.Predefined.Raster.PredefinedRasterSystems.Special {
  public static class PreprocessImageUrlProviderRegistry {
    static PreprocessImageUrlProviderRegistry() {
      RegisteredPreprocessImageUrlProviders = new List<IPreprocessImageUrlProvider>();
      AddHardcodedEntries();
    }

    private static void AddHardcodedEntries() {
      RegisteredPreprocessImageUrlProviders.Add(new BingMapsImageryService());
    }

    public static List<IPreprocessImageUrlProvider> RegisteredPreprocessImageUrlProviders { get; internal set; }
  }
}
