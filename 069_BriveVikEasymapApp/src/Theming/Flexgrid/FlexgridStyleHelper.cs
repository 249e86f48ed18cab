/*
 * Hooks C1EMFlexGrid controls into the ambient color theming. InitC1Theming registers
 * ApplyColorsFlexGrid for that control type once, and the callback then colors each grid from the
 * current global color scheme. A grid in tree mode takes the scheme's TreeView colors and any
 * other grid takes the Grid colors. Those two colors are then copied into each listed cell style,
 * so the cell states share them. GetFlexgridStyle separately reports a fixed C1 visual style.
 */
using C1.Win.C1FlexGrid;
using BriveVik.Easymap.Controls.FlexGrid;
using BriveVik.Theming;
using BriveVik.Theming.Winforms;
using System.Windows.Forms;
using StockImages = BriveVik.Common.Controls.StockImages;

namespace BriveVik.Easymap.App.Theming.Flexgrid
{
   public static class FlexgridStyleHelper
   {
      // wird nur ein einziges Mal von Theming aufgerufen
      private static bool s_runExceptC1TypesFromTheming;

      public static C1.Win.C1FlexGrid.VisualStyle GetFlexgridStyle()
      {
         return C1.Win.C1FlexGrid.VisualStyle.Office2010Black;
      }

      /// <summary>
      /// Setzt die Flexgridvarianten von BriveVik.Easymap.Controls.FlexGrid.C1EMFlexGrid ind EM Theming System ein
      /// </summary>
      public static void InitC1Theming()
      {
         // The static flag turns repeat calls into no-ops, so the custom theming is registered at
         // most once.
         if (s_runExceptC1TypesFromTheming)
         {
            return;
         }

         s_runExceptC1TypesFromTheming = true;

         AmbientColorTheming.SetCustomTheming(typeof(BriveVik.Easymap.Controls.FlexGrid.C1EMFlexGrid), ApplyColorsFlexGrid, false, false);
      }

      private static void ApplyColorsFlexGrid(Control c, ApplyColorSchemeArgs args)
      {
         C1EMFlexGrid flexgrid = c as C1EMFlexGrid;
         if (flexgrid == null)
         {
            return;
         }

         IUIColorScheme scheme = GlobalColorScheme.Current;
         // Tree mode needs a Tree object whose style is not Complete; a grid with Tree.Style set
         // to Complete is themed as a plain grid.
         bool tree = flexgrid.Tree != null && flexgrid.Tree.Style != TreeStyleFlags.Complete;
         IUIColorSchemeElement scheme2 = tree ? scheme.TreeView : scheme.Grid;

         // The Custom visual style lets the explicit colors below take effect instead of a
         // predefined look.
         flexgrid.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.Custom;
         flexgrid.BackColor = scheme2.Default.Background;
         flexgrid.ForeColor = scheme2.Default.Foreground;

         // These calls must follow the two assignments above, because each style copies the grid's
         // BackColor and ForeColor as they stand at that moment.
         SetStyleToGridColors(flexgrid, flexgrid.Styles.Editor);
         SetStyleToGridColors(flexgrid, flexgrid.Styles.EmptyArea);
         SetStyleToGridColors(flexgrid, flexgrid.Styles.FilterEditor);
         SetStyleToGridColors(flexgrid, flexgrid.Styles.Fixed);
         SetStyleToGridColors(flexgrid, flexgrid.Styles.Focus);
         SetStyleToGridColors(flexgrid, flexgrid.Styles.Frozen);
         SetStyleToGridColors(flexgrid, flexgrid.Styles.Highlight);
         SetStyleToGridColors(flexgrid, flexgrid.Styles.NewRow);
         SetStyleToGridColors(flexgrid, flexgrid.Styles.Normal);
         SetStyleToGridColors(flexgrid, flexgrid.Styles.Search);
         SetStyleToGridColors(flexgrid, flexgrid.Styles.SelectedColumnHeader);
         SetStyleToGridColors(flexgrid, flexgrid.Styles.SelectedRowHeader);

         // Tree grids get the shared stock expand and collapse images, and the transparent line
         // color hides the connector lines.
         if (tree)
         {
            flexgrid.Tree.NodeImageCollapsed = StockImages.Collapsed;
            flexgrid.Tree.NodeImageExpanded = StockImages.Expanded;
            flexgrid.Tree.LineColor = System.Drawing.Color.Transparent;
         }
      }

      /// <summary>
      /// Does nothing when either argument is null.
      /// </summary>
      private static void SetStyleToGridColors(C1FlexGrid grid, CellStyle cs)
      {
         if (cs == null || grid == null)
         {
            return;
         }

         cs.BackColor = grid.BackColor;
         cs.ForeColor = grid.ForeColor;
      }
   }
}
