using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Easymap.App.Analysen;
using BriveVik.Easymap.App.Analysen.Internal;
using BriveVik.Easymap.App.Analysen.PropertyPages;
using BriveVik.Easymap.App.ControlUI.CommonCommands.Analysen.UI;
using BriveVik.Easymap.App.ControlUI.CommonCommands.GeographicLayerCommands;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Kopplung;
using BriveVik.Easymap.Controls.Kopplung;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.Maps.Analysis.Recordbased;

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
  /// Opens the data-basis page of the analysis wizard on the analysis's own map and table, with the
  /// document's main window as parent; OK applies the chosen table and map coupling as one undo step.
  /// An analysis whose type the analysis definitions do not know, or a record-based one (whose data page
  /// cannot start from the analysis's settings), gets its property pages instead.
  /// </summary>
  public static void EditAnalysis(Analysis a, EMDocument doc, EditAnalysisPart part)
  {
    var derivat = Analyseninformation.Default.Grundtypen.SelectMany(_g => _g.Derivate).FirstOrDefault(_d => _d.ImplementingType == a.GetType());
    if (derivat == null || a is RecordbasedAnalysis)
    {
      EditAnalysisAsync(a, doc, part).AssertCompleted();
      return;
    }

    Analysis instance = null;
    using (var wizard = new InsertNewAnalysisWizard())
    {
      wizard.Title = ControlUI_AnalyseLayer_Resources.Datengrundlage;
      wizard.Document = doc;
      wizard.Analyseninformation = Analyseninformation.Default;
      wizard.UseCurrentAnalysisSettings = true;
      // The page works on an instance of its own (it disposes it), carrying the analysis's table and map coupling.
      wizard.CustomCreateAnalysisInstanceHandler = (t) =>
      {
        instance = (Analysis)Activator.CreateInstance(t);
        instance.DataSource = a.DataSource;
        if (instance is MapBasedAnalysis mi && a is MapBasedAnalysis ma)
        {
          mi.Layer = ma.Layer;
          mi.GroupByColumnName = ma.GroupByColumnName;
          if (mi is IRelationalMapbasedAnalysis ri && ma is IRelationalMapbasedAnalysis ra)
            ri.GroupByColumnName2 = ra.GroupByColumnName2;
        }
        return instance;
      };
      wizard.AddPages(derivat, false);
      bool ok = wizard.ShowDialog(doc.MainForm) == DialogResult.OK;
      // Lets go of the map's layer, whose events the instance subscribed to.
      if (instance is MapBasedAnalysis m)
        m.Layer = null;
      if (ok && wizard.Settings != null)
        ApplyDataBasis(a, doc, wizard.Settings);
    }
  }

  private static async Task EditAnalysisAsync(Analysis a, EMDocument doc, EditAnalysisPart part)
  {
    var cmd = new CommandEditAnalysis(doc, a);
    await cmd.ExecuteAsync(doc.MainForm, false);
  }

  /// <summary>
  /// Sets the table and, for a map-based analysis, the layer and key column of the settings, keeping the
  /// analysis's other settings; the analysis's state before is saved for undo (as CommandUnivariatSetzen does).
  /// </summary>
  private static void ApplyDataBasis(Analysis a, EMDocument doc, AnalysisEditSettings settings)
  {
    var state = new AnalysisState(a);
    state.Save(doc);
    var undo = doc.UndoManager;
    if (undo != null)
    {
      undo.BeginContainer(a.Caption + ": " + ControlUI_AnalyseLayer_Resources.Datengrundlage, null);
      undo.AddUndoDirect(new UndoAnalysis(doc, state));
    }
    a.BeginInit();
    try
    {
      a.DataSource = settings.DataSource;
      var md = (settings as MapBasedAnalysisEditSettings)?.AnalyseGeocoderDefinition as MapBoundGeocoderDefinition;
      if (a is MapBasedAnalysis maba && md != null)
      {
        maba.Layer = md.Layer;
        maba.GroupByColumnName = md.BoundColumn.Name;
        KopplungHelper.AddKopplung(doc, md);
        var md2 = ((MapBasedAnalysisEditSettings)settings).AnalyseGeocoderDefinition2 as MapBoundGeocoderDefinition;
        if (a is IRelationalMapbasedAnalysis rel && md2 != null)
        {
          rel.GroupByColumnName2 = md2.BoundColumn.Name;
          KopplungHelper.AddKopplung(doc, md2);
        }
      }
    }
    finally
    {
      a.EndInit();
      state.MergeBindings(doc, true);
      undo?.EndContainer();
    }
  }
}
