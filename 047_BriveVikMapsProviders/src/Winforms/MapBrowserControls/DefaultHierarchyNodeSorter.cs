/*
 * Orders hierarchy nodes by a rank taken from their provider geolevel, then by text. Listed
 * geolevels get negative ranks and sort before unlisted ones at 0. Others get 991 to 995 and sort
 * last. Geolevel 0 with the resource text for "Sonstige" ranks 990, just before them.
 */
using BriveVik.Common;
using System.Collections.Generic;
using Resources = BriveVik.Maps.Providers.Winforms.Properties.Resources;

namespace BriveVik.Maps.Providers.Winforms.MapBrowserControls {

  /// <summary>
  /// Standard Sorter um Stand anhand von GeoLevel und Inhalt zu sortieren.
  /// </summary>
  public class DefaultHierarchyNodeSorter : IComparer<MapSelectionTree.HierarchyNodeInformation> {
    /// <summary>
    /// The sorter holds no state, so this one shared instance is reused.
    /// </summary>
    public static DefaultHierarchyNodeSorter Instance { get; private set; } = new DefaultHierarchyNodeSorter();

    #region Sort GeoLevel
    private const uint GEOLEVEL_DEMO = 69U;
    private const uint GEOLEVEL_DISTMANEXPORT = 70U;
    private const uint GEOLEVEL_DMP = 73U;
    private const uint GEOLEVEL_REFX = 75U;
    private const uint GEOLEVEL_DIK = 76U;
    private const uint GEOLEVEL_SHP = 78U;
    private const uint GEOLEVEL_TAB = 80U;
    private const uint GEOLEVEL_SONSTIGE = 0U;
    private const uint GEOLEVEL_PTV = 82U;
    private const uint GEOLEVEL_GEOTIFF = 83U;
    private const uint GEOLEVEL_OGC = 98U;
    private const uint GEOLEVEL_NAS = 99U;

    /// <summary>
    /// Die Sortierung der einzelnen Geolevel.
    /// </summary>
    /// <param name="geolevelHid"></param>
    /// <param name="text"></param>
    /// <returns></returns>
    public static int GetSortID(uint geolevelHid, string text) {
      // Example: REFX (75) gives -6 and SHP (78) gives -5, so REFX comes first. The full ascending
      // order is REFX, SHP, TAB, DIK, DMP, DISTMANEXPORT, then unlisted levels, then "Sonstige",
      // DEMO, GEOTIFF, PTV, OGC and NAS.
      switch (geolevelHid) {
        case GEOLEVEL_REFX:
          return -6;
        case GEOLEVEL_SHP:
          return -5;
        case GEOLEVEL_TAB:
          return -4;
        case GEOLEVEL_DIK:
          return -3;
        case GEOLEVEL_DMP:
          return -2;
        case GEOLEVEL_DISTMANEXPORT:
          return -1;
        case GEOLEVEL_DEMO:
          return 991;
        case GEOLEVEL_GEOTIFF:
          return 992;
        case GEOLEVEL_PTV:
          return 993;
        case GEOLEVEL_OGC:
          return 994;
        case GEOLEVEL_NAS:
          return 995;
        case GEOLEVEL_SONSTIGE:
          // Geolevel 0 ranks 990 only on an exact text match; any other text ranks 0, like an
          // unlisted level.
          return object.Equals(text, Resources.TextSonstige) ? 990 : 0;
        default:
          return 0;
      }
    }
    #endregion

    #region IComparer<HierarchyNodeInformation>
    /// <summary>
    /// Both arguments are dereferenced directly and must not be null.
    /// </summary>
    public int Compare(MapSelectionTree.HierarchyNodeInformation x, MapSelectionTree.HierarchyNodeInformation y) {
      uint xHid = x.ProviderGeolevel;
      uint yHid = y.ProviderGeolevel;

      // Gruppen sind gleich?
      if (xHid == yHid && x.Text == y.Text) {
        // The same geolevel and text count as equal without computing ranks.
        return 0;
      }

      // Hid mit Sortierung vergleichen 
      int res = GetSortID(xHid, x.Text).CompareTo(GetSortID(yHid, y.Text));
      // When the ranks tie, the node texts are compared with culture-sensitive String.CompareTo,
      // so x.Text must not be null there.
      if (res != 0) {
        return res;
      }

      // Vergleich im Text
      return x.Text.CompareTo(y.Text);
    }
    #endregion
  }
}
