/*
 * Shows the Mid, Left and Right substring types in the grid as localized texts, paired by position
 * in the two arrays.
 */
using BriveVik.Common.TypeConverter;
using BriveVik.Data.Common.Columns.Substring;

namespace BriveVik.Easymap.App.CalculatedData {
  public class SubstringTypeTypeConverter : KlartextTypeConverter {
    public SubstringTypeTypeConverter()
      : base(new object[]{SubstringType.Mid, SubstringType.Left, SubstringType.Right},
             new string[]{
             CalculatedData_Resources.Teil,
             CalculatedData_Resources.Anfang,
             CalculatedData_Resources.Ende}) {


    }
  }
}
