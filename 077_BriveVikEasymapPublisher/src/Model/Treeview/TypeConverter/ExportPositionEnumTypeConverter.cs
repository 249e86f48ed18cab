/*
 * Type converter for ExportPositionEnum: its three values and their resource texts, given in
 * matching order, are handed to the KlartextTypeConverter base.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Easymap.Publisher.Model.Treeview.TypeConverter
{
  internal class ExportPositionEnumTypeConverter : KlartextTypeConverter
  {
    public ExportPositionEnumTypeConverter()
        : base(new object[] { ExportPositionEnum.None, ExportPositionEnum.NearSearch, ExportPositionEnum.HamburgerMenu },
              new string[] { Resources.ExportPositionEnumNone, Resources.ExportPositionEnumNearSearch, Resources.ExportPositionEnumHamburgerMenu })
    {
    }
  }
}
