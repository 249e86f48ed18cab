/*
 * Type converter for ViewLayerSwitcherStateEnum: None, NotVisible, TabInfo and TabLayer are
 * handed, with their resource texts in the same order, to the KlartextTypeConverter base.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Easymap.Publisher.Model.Treeview.TypeConverter
{
  internal class ViewLayerSwitcherStateEnumTypeConverter : KlartextTypeConverter
  {
    public ViewLayerSwitcherStateEnumTypeConverter()
        : base(new object[] { ViewLayerSwitcherStateEnum.None, ViewLayerSwitcherStateEnum.NotVisible, ViewLayerSwitcherStateEnum.TabInfo, ViewLayerSwitcherStateEnum.TabLayer },
              new string[] { Resources.ViewLayerSwitcherStateNone, Resources.ViewLayerSwitcherStateNotVisible, Resources.ViewLayerSwitcherStateTabInfo, Resources.ViewLayerSwitcherStateTabLayer })
    {
    }
  }
}
