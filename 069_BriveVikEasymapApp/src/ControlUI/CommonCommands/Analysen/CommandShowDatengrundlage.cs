/*
 * Opens the analysis editor on the map-and-table part for the analysis that the base command
 * resolves from its bound instance. Ordinal 10 and importance 10 set where it appears among the
 * analysis commands.
 */
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.ControlUI.AnalyseLayer;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.LegendComponents.AnalysisConnectors.Internal;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;

using CommandItem=BriveVik.Common.CommandSupport.Command;
using Resource=BriveVik.Easymap.App.AnalyseCommands_Resources;
using BriveVik.Classify;

namespace BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen;


[CommandOrdinal(10)]
[CommandImportance(10)]
public class CommandShowDatengrundlage : BaseAnalyseCommand
{
  public CommandShowDatengrundlage(EMDocument doc, object boundInstance) : base(doc, ControlUI_AnalyseLayer_Resources.Datengrundlage, boundInstance)
  {
  }

  /// <summary>
  /// The analysis and document are handed to AnalysisEditing2 with the MapAndTable part selected.
  /// </summary>
  protected override void DoCommand(Analysis a, IExecutionContext executionContext)
  {
    AnalysisEditing2.EditAnalysis(a, Document, AnalysisEditing2.EditAnalysisPart.MapAndTable);
  }
}
