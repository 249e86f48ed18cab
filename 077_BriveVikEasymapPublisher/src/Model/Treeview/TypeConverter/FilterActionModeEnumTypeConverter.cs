/*
 * Type converter for FilterActionMode from the workbook layer types: its three values and their
 * resource texts go to the KlartextTypeConverter base.
 */
using BriveVik.Common.TypeConverter;
using EasyView.WorkbookInfo.Layers;
using BriveVik.Easymap.Publisher.Model.Treeview.Layer;
using BriveVik.Easymap.Publisher.Model.Treeview.TypeConverter;

namespace BriveVik.Easymap.Publisher.Model.Treeview.TypeConverter
{
  internal class FilterActionModeEnumTypeConverter : KlartextTypeConverter
  {
    /// <summary>
    /// Entries are listed in matching order: Expert, Simple and SimpleForced against the Expert,
    /// Single and SingleForced resource texts.
    /// </summary>
    public FilterActionModeEnumTypeConverter()
        : base(new object[] { FilterActionMode.Expert, FilterActionMode.Simple, FilterActionMode.SimpleForced },
              new string[] { Resources.FilterActionModeEnumExpert, Resources.FilterActionModeEnumSingle, Resources.FilterActionModeEnumSingleForced })
    {
    }
  }
}
