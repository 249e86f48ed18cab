using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Easymap.App.ControlUI.CommonCommands.GeographicLayerCommands;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen;

/// <summary>
/// Opens the editor of an analysis.
/// </summary>
public static class AnalysisEditing2
{
  /// <summary>
  /// Part of the analysis the user wants to work on.
  /// </summary>
  public enum EditAnalysisPart
  {
    /// <summary>
    /// The data basis: the map and the table of the analysis.
    /// </summary>
    MapAndTable
  }

  /// <summary>
  /// Opens the property pages of the analysis (they hold the map and table settings as well as
  /// the other parts) with the document's main window as parent.
  /// </summary>
  public static void EditAnalysis(Analysis a, EMDocument doc, EditAnalysisPart part)
  {
    EditAnalysisAsync(a, doc, part).AssertCompleted();
  }

  private static async Task EditAnalysisAsync(Analysis a, EMDocument doc, EditAnalysisPart part)
  {
    var cmd = new CommandEditAnalysis(doc, a);
    await cmd.ExecuteAsync(doc.MainForm, false);
  }
}
