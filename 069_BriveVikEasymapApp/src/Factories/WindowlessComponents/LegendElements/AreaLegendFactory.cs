/*
 * Creates an area legend for a map layer the user picks. Create shows a selector limited to
 * colored geographic layers, and CreateCore builds the legend with an area connector, an area
 * builder and a fresh caption. CreateCore stores the chosen layer in m_preselectedMaster, and
 * CreateControlUI and Finish read it later, so CreateCore has to run before either of them.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Hierarchy;
using BriveVik.Drawing;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.App.Dialogs;
using BriveVik.Easymap.App.Scripting.WindowlessComponents.Special;
using BriveVik.Easymap.Controls.WindowlessComponents;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.Connectors;
using BriveVik.WindowlessComponents.Special.Predefined.Legends.MapLegends.LegendBuilders;
using BriveVik.WindowlessComponents.Special.Special;
using System;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
  public class AreaLegendFactory : EMHeaderedGridFactory<EMGeographicLegendComponent, BaseMapLegendUI>
  {

    /// <summary>
    /// Layer the legend describes. Only CreateCore sets it, and CreateControlUI and Finish read it.
    /// </summary>
    private WindowlessComponent m_preselectedMaster;

    public override void Finish(object[] createdObjects)
    {
      base.Finish(createdObjects);

      // Each created object gets the stored layer as its legend provider.
      foreach(LegendComponent c in createdObjects) c.LegendProvider = this.m_preselectedMaster;
    }

    protected override Type GetTypeForCreation() { return typeof(EMGeographicLegendComponent); }

    protected override BaseMapLegendUI CreateControlUI()
    {
      // Only a master that converts to a geographic layer gets an AreaLegendUI. Any other master
      // ends in NotSupportedException.
      if(this.m_preselectedMaster.ToGeographicLayer() != null) return new AreaLegendUI();
      throw new NotSupportedException("201801231236");
    }

    public override object Create(WindowlessComponentFactory factory)
    {
      // Hole alle verfügbaren Karten (GeopgraphicLayer)
      var objectNavigator = new NavigateColoredLayersInDocument(this.Document);
      using(SelectTreeItem ot = CreateElementSelectorDialog(
        objectNavigator,
        new Type[] { typeof(GeographicLayer) },
        Factories_WindowlessComponents_Resources.Bezugsebene,
        Factories_WindowlessComponents_Resources.BezugsebeneDescription,
        Factories_WindowlessComponents_Resources.InsertGebietslegende))
      {

      // Counts only the layers the navigator lets through. With none, the user sees an error box
      // and no legend is created.
      int verfuegbar = ot.ItemsAvailable();
      if(verfuegbar == 0)
      {
        MessageBox.Show(
          this.Document.Form, Factories_WindowlessComponents_Resources.ErrorInsertGrenzlegende,
          Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return null;
      }
      else if(verfuegbar == 1 && ot.SelectedObject != null
        || ot.ShowDialog(this.Document.Form) == DialogResult.OK)
      {
        // Reached either when exactly one layer is available and already selected, or when the
        // user confirms the dialog. Because && binds before ||, the first case skips the dialog. A
        // null or non-component selection yields no legend.
        if(!(ot.SelectedObject is WindowlessComponent)) return null;

        LegendComponent comp = CreateCore(factory, (WindowlessComponent)ot.SelectedObject);
        return comp;
      }

      else return null;
      }
    }

    internal LegendComponent CreateCore(WindowlessComponentFactory factory, WindowlessComponent master)
    {
      // A null master, or one the area connector accepts, is expected. This goes only through the
      // trace assertion, and nothing here throws.
      Common.Logging.TraceHelper.Assert(master == null || AreaLegendConnector.IsAvailable(master));

      this.m_preselectedMaster = master;

      LegendComponent lc = (LegendComponent)base.Create(factory);
      lc.LegendDescriptionSource = new EMAreaLegendConnector();
      lc.LegendBuilder = new AreaLegendBuilder();
      // The node manager derives the next free caption from the default area legend caption.
      lc.Caption = this.Document.NodeManager.GetNextCaption(DefaultCaptions.GetAreaLegendCaption());

      return lc;
    }


    protected override void InitWithAppDefaults(WindowlessComponent wc)
    {
      base.InitWithAppDefaults(wc);

      // The settings' legend fonts converted from points (they set the margins), border and shadow, as
      // the Grenzlegende takes them.
      LegendComponent legende = wc as LegendComponent;
      if(legende != null) legende.InitWithAppDefaults(AreaLegendScriptingContext.GetDefaultHeaderMakroText());
    }

    protected override IImage InternalGetIcon(IconProviderArgs args)
    {
      return Icons.GetAreaLegendIcon(args);
    }
  }
}
