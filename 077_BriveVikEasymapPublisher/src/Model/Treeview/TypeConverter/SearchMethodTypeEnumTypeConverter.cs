/*
 * Type converter for SearchMethodTypeEnum that passes None and SuggestionSearch, with matching
 * resource texts, to the KlartextTypeConverter base.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.Easymap.Publisher.Model.Treeview.TypeConverter
{
  internal class SearchMethodTypeEnumTypeConverter : KlartextTypeConverter
  {
    public SearchMethodTypeEnumTypeConverter()
        : base(new object[] { SearchMethodTypeEnum.None, SearchMethodTypeEnum.SuggestionSearch },
              new string[] { Resources.SearchMethodNone, Resources.SearchMethodSuggestSearch })
    {
    }
  }
}
