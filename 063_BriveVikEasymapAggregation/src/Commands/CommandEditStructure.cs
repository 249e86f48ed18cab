/*
 * Opens the document's property editor for one geographic structure. The constructor wraps a
 * logical layer that is not an AggregationStructure in a BaseLayerHolderComponent, and that
 * wrapper is what gets edited. While the editor is open, the control UI that shows this structure
 * has its EditingProperties flag set.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.Assignment;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.UI.ControlUI;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Easymap.Controls;
using BriveVik.Geometry;
using BriveVik.Maps.Aggregation.Elements;
using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Undo;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.Commands
{
  [Category(Command_Resources.Kat_ZZ_Edit)]
  public class CommandEditStructure : GeographicStructureCommand
  {

    public CommandEditStructure(IGeographicStructure gs, EMDocument doc)
      : base(gs, doc, Command_Resources.CommandEditStructureDesc)
    {
      // An AggregationStructure is edited directly, while any other logical layer is replaced by a
      // holder.
      if (GeographicStructure is ILogicalLayer && !(GeographicStructure is AggregationStructure))
      {
        GeographicStructure = new BaseLayerHolderComponent((ILogicalLayer)GeographicStructure);
      }
    }

    protected override string GetXamlImageContent()
    {
      return Common.Resources.Properties;
    }

    private EMAggregationStructureComponentControlUI GetControlUI()
    {
      foreach (EMAggregationStructureComponentControlUI csui in LTComponentHelper.FindByType<EMAggregationStructureComponentControlUI>(Document.ControlUIManager, false))
      {
        // Matches by reference against the structure, which may already be the wrapped holder.
        if (csui.Struktur == GeographicStructure)
          return csui;
      }
      return null;
    }

    bool AllowChanges
    {
      get
      {
        AggregationPluginState aps = AggregationPluginState.GetAggregationPluginState(Document);
        // False when the document has no aggregation plugin state.
        return aps != null && aps.DocumentWideProperties.UsePlanungsmodus;
      }
    }

    protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
    {
      if (CancelExecution(commandExecuteArgs))
        return;

      EMAggregationStructureComponentControlUI controlUi = GetControlUI();
      if (controlUi != null)
        controlUi.EditingProperties = true;
      // The flag is reset in finally, so an exception from the editor does not leave the control
      // UI stuck in editing mode.
      try
      {
        await DocumentHelper.DoEditPropertiesAsync(Document, new object[] { GeographicStructure });
      }
      finally
      {
        if (controlUi != null)
          controlUi.EditingProperties = false;
      }
    }
  }
}
