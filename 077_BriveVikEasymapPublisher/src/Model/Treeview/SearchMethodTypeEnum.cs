/*
 * Search methods: none, layer search or suggestion search, valued zero to two.
 */
namespace BriveVik.Easymap.Publisher.Model.Treeview
{
    public enum SearchMethodTypeEnum
    {
        None = 0,
        LayerSearch = 1,
        SuggestionSearch = 2,
    }
}
