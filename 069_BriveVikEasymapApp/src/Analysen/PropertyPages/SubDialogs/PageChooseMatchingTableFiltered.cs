/*
 * Matching-table page that creates a FilteredMatchStatistik for its statistics. When details are
 * requested, it opens a modal MatchViewDialog for the source table's key column against the target
 * layer's logical layer. This happens only when the target is a GeographicLayer and the source
 * yields a data source. Otherwise it disables the sending button.
 */
using System;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Data.Matching;
using BriveVik.Maps.Analysis.Common.UI;
using BriveVik.Data.Common;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.Analysen.PropertyPages.SubDialogs
{
  /// <summary>
  /// Zeigt gefiltertes MatchDetails-Dialog an.
  /// </summary>
  public partial class PageChooseMatchingTableFiltered: PageChooseMatchingTable
  {
    public PageChooseMatchingTableFiltered()
    {
      InitializeComponent();
    }

    private void PageChooseMatchingTableFiltered_ShowMatchDetails(object sender, EventArgs e)
    {
      IDataSource ds;
      MatchViewDialog frm;
      // Both conditions must hold. If either fails, no dialog opens and the button is disabled.
      if (TargetTable is GeographicLayer && SourceTable.ToDataSource() != null)
      {
        ds = SourceTable.ToDataSource();
        frm = new MatchViewDialog();
        frm.Struktur = ((GeographicLayer)TargetTable).LogicalLayer;
        frm.Table = ds;
        frm.ColumnName = SourceKeyColumnName;
        frm.ShowDialog(this);
        // The dialog is disposed right after its modal run.
        frm.Dispose();
      }
      else
      {
        Button btn = sender as Button;
        if (btn != null) // In case of DI-Controls the sender is not of type Button
          btn.Enabled = false;
      }
    }


    /// <summary>
    /// Override hook the base page calls to get its statistics object. This page uses the filtered
    /// variant.
    /// </summary>
    protected override MatchStatistik CreateMatchStatistik()
    {
      return new FilteredMatchStatistik();
    }

  }
}
