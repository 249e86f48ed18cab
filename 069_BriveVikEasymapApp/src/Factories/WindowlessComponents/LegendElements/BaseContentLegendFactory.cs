/*
 * Shared base for factories whose legends go into the content container. After Insert has placed
 * the component, InternalFinish resets it through the overridable InitLegend: zero absolute
 * margins, a content-sized header and zero line spacing. Subclasses may call InitScaleBehaviour to
 * keep proportions on resize. The undo step carries the insert-legend label.
 */
using BriveVik.Common.ComponentModel;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Legends;

namespace BriveVik.Easymap.App.Factories.WindowlessComponents.LegendElements
{
  public abstract class BaseContentLegendFactory : ContentContainerElementFactory
  {

    protected override void InternalFinish(ILTComponent component)
    {
      base.InternalFinish(component);

      LegendComponent legende = component as LegendComponent;
      // A component that is not a LegendComponent trips the assertion and is left without the
      // legend defaults.
      Common.Logging.TraceHelper.Assert(legende != null, false);

      if(legende != null) this.InitLegend(legende);
    }

    protected virtual void InitLegend(LegendComponent legendComponent)
    {
      DefInitLegend(legendComponent);
    }

    static void DefInitLegend(LegendComponent legendComponent)
    {
      if(legendComponent == null) return;

      legendComponent.MarginBottomMScl = 0;
      legendComponent.MarginLeftMScl = 0;
      legendComponent.MarginRightMScl = 0;
      legendComponent.MarginTopMScl = 0;
      legendComponent.MarginSizeMode = Grid.MarginSizeModes.Absolute;

      legendComponent.HeaderSizeMode = HeaderSizeMode.Content;
      legendComponent.LineSpacing = 0;
    }

    /// <summary>
    /// Components that are not a Grid are left unchanged.
    /// </summary>
    protected void InitScaleBehaviour(ILTComponent legende)
    {
      Grid legendeAlsGitter = legende as Grid;
      if(legendeAlsGitter != null)
      {
        legendeAlsGitter.ResizeBehaviour = ResizeBehaviours.MaintainProportions;
      }
    }



    protected override string GetUndoAction() { return LegendElements_Resources.InsertLegend; }
  }
}
