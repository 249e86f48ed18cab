/*
 * Decides whether an analysis can have its selection linked between the map layer and its table,
 * and can create that link. Both public wrappers go to the four-argument overload, which differ
 * only in whether the connector is actually added.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataBinding.SelectionConnectors;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Maps.Analysis;
using BriveVik.Maps.Analysis.Mapbased;
using BriveVik.WindowlessComponents;

namespace BriveVik.Easymap.App.ControlUI.AnalyseLayer.Helper
{
  /// <summary>
  /// Helper für AnalyseLayer.
  /// </summary>
  public static class AnalyseLayerSelectionBindingHelper
  {
    public static bool CanEstablishBinding(EMDocument doc, Analysis a, WindowlessComponent wcLayer)
    {
      return EstablishBinding(doc, a, wcLayer, true);
    }
    public static bool EstablishBinding(EMDocument doc, Analysis a, WindowlessComponent wcLayer)
    {
      return EstablishBinding(doc, a, wcLayer, false);
    }
    // Selektionsanzeige im Kartenausschnitt und in der Tabelle aneinander binden
    public static bool EstablishBinding(EMDocument doc, Analysis a, WindowlessComponent wcLayer, bool bCheckOnly)
    {
      if (wcLayer == null || a == null) return false;
      object baseTableProvider = null;
      string groupByColumnName = null;
      // Only map-based analyses supply a group-by column; for others null is passed on to the
      // connector.
      if (a is MapBasedAnalysis)
      {
        MapBasedAnalysis mba = a as MapBasedAnalysis;
        groupByColumnName = mba.AggregatedTable.GroupByColumnName;
      }
      baseTableProvider = a.DataSource;
      // An analysis without a DataSource cannot be bound, so both checking and binding report
      // false.
      if (baseTableProvider == null) return false; // Analyse ist nicht kartenbezogen
      // In check-only mode the method returns before AddConnector, so the document is left
      // unchanged.
      if (bCheckOnly) return true;
      // Binden
      return SelectionConnectorHelper.AddConnector(doc, baseTableProvider, groupByColumnName, wcLayer) != null;
    }
  }
}
