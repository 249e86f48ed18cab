/*
 * Type converter for DataViewActionEnum that hands its five values and their resource texts to the
 * KlartextTypeConverter base.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Easymap.Publisher.Model.Treeview.TypeConverter
{
  internal class DataViewActionEnumTypeConverter : KlartextTypeConverter
  {
    /// <summary>
    /// Both arrays run in the same order, so any new member must be added to each at the same
    /// position.
    /// </summary>
    public DataViewActionEnumTypeConverter()
        : base(new object[] { DataViewActionEnum.None, DataViewActionEnum.Click, DataViewActionEnum.ClickHighlight, DataViewActionEnum.Link, DataViewActionEnum.MouseOver },
              new string[] { Resources.DataViewActionEnumNone, Resources.DataViewActionEnumClick, Resources.DataViewActionEnumClickHighlight, Resources.DataViewActionEnumLink, Resources.DataViewActionEnumMouseOver })
    {
    }
  }
}
