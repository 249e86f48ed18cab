/*
 * Orders leaf nodes ascending by their BrowseResult's ebeneEntityCount and breaks ties by ebene.
 */
using BriveVik.Maps.Providers.Browsing;
using System.Collections.Generic;

namespace BriveVik.Maps.Providers.Winforms.MapBrowserControls {

  /// <summary>
  /// Standard Sorter um Dateien anhand der Anzahl der Karteneinträge zu sortieren.
  /// </summary>
  public class DefaultLeafNodeSorter : IComparer<MapSelectionTree.LeafNodeInformation> {
    public static DefaultLeafNodeSorter Instance { get; private set; } = new DefaultLeafNodeSorter();

    #region IComparer<LeafNodeInformation>
    public int Compare(MapSelectionTree.LeafNodeInformation x, MapSelectionTree.LeafNodeInformation y) {
      BrowseResult xBR = x.BrowseResult;
      BrowseResult yBR = y.BrowseResult;

      // Example: counts 3 and 7 give a negative result, so the node with 3 comes first whatever
      // its ebene.
      int res = xBR.ebeneEntityCount.CompareTo(yBR.ebeneEntityCount);
      if (res != 0) {
        return res;
      }

      // Nodes are equal only when both count and ebene match.
      res = xBR.ebene.CompareTo(yBR.ebene);
      return res;
    }
    #endregion
  }
}
