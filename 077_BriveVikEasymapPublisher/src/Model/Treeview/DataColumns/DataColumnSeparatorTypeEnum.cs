/*
 * Separator kinds for data columns, with None as zero and the default.
 */
namespace BriveVik.Easymap.Publisher.Model.Treeview.DataColumns
{    
    public enum DataColumnSeparatorTypeEnum
    {        
        None = 0,
        SeparatorRow = 1,
        SeparatorLine = 2,
        Subheading = 3
    }
}
