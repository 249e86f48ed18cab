using System.Windows.Forms;

namespace BriveVik.Common.Controls.PropertyEditors {
  /// <summary>
  /// Helpers for plain WinForms property grids.
  /// </summary>
  public static class PropertyGridHelper {
    /// <summary>
    /// Takes the selection off the grid's property: a WinForms grid cannot be left without a
    /// selected item, so the category (or root) above the selected property becomes selected and
    /// no value editor is open when the page is shown.
    /// </summary>
    public static void RemoveSelectedGridItem(System.Windows.Forms.PropertyGrid grid) {
      if (grid == null)
        return;
      GridItem item = grid.SelectedGridItem;
      if (item == null || item.GridItemType != GridItemType.Property)
        return;
      GridItem parent = item.Parent;
      while (parent != null && parent.GridItemType == GridItemType.Property)
        parent = parent.Parent;
      if (parent != null && parent.GridItemType == GridItemType.Category)
        grid.SelectedGridItem = parent;
    }
  }
}
