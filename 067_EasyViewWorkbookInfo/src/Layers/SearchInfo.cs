/*
 * Describes a layer's search table, key column, sort column, sort direction and columns. The
 * constructor starts with search off, the default action and an empty column list, and
 * SortDirection starts at Ascending, its zero value.
 */
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization;

namespace EasyView.WorkbookInfo.Layers
{
    [DataContract]
    public class SearchInfo
    {
        public SearchInfo()
        {
            Mode = SearchInfoMode.None;
            SearchAction = SearchAction.Default;
            Columns = new List<Column>();
        }

        [DataMember]
        public SearchInfoMode Mode { get; set; }

        [DataMember]
        public SearchAction SearchAction { get; set; }
        
        [DataMember]
        public string TableName { get; set; }

        [DataMember]
        public string TableCaption { get; set; }

        [DataMember]
        public string KeyColumnName { get; set; }

        [DataMember]
        public string SortColumnName { get; set; }

        [DataMember]
        public SortDirection SortDirection { get; set; }

        [DataMember]
        public List<Column> Columns { get; set; }
    }
}
