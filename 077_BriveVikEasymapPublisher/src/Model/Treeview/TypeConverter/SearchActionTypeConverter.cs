/*
 * Type converter for SearchAction that hands PanToFirstSearchHit and SimulateClick, with their
 * resource texts in the same order, to the KlartextTypeConverter base.
 */
using EasyView.WorkbookInfo.Layers;
using BriveVik.Common.TypeConverter;

namespace BriveVik.Easymap.Publisher.Model.Treeview.TypeConverter
{
  internal class SearchActionTypeConverter : KlartextTypeConverter
  {
    public SearchActionTypeConverter()
        : base(new object[] { SearchAction.PanToFirstSearchHit, SearchAction.SimulateClick },
              new string[] { Resources.SearchActionDefault, Resources.SearchActionSimulateClick })
    {
    }
  }
}
