/*
 * Describes a layer's filter table: its table and key column, default view expression, sorting,
 * columns, and whether the table view and export are offered. The constructor gives new instances
 * their defaults, and every property is a data member.
 */
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace EasyView.WorkbookInfo.Layers
{
    [DataContract]
    public class FilterInfo
    {
        /// <summary>
        /// DataContractSerializer does not run constructors, so these defaults apply only to
        /// instances created in code or by serializers that call this constructor.
        /// </summary>
        public FilterInfo()
        {
            Mode = FilterInfoMode.None;
            TableViewEnabled = false;
            ExportEnabled = true;
            ColumnAlignment = ColumnFormatAlignment.Automatic;
            Columns = new List<Column>();
        }

        [DataMember]
        public FilterInfoMode Mode { get; set; }

        /// <summary>
        /// ActionMode is not set in the constructor, so it starts at 0, which is Expert and matches
        /// the DefaultValue attribute.
        /// </summary>
        [DataMember, DefaultValue(FilterActionMode.Expert)]
        public FilterActionMode ActionMode { get; set; }

        [DataMember, DefaultValue(ColumnFormatAlignment.Automatic)]
        public ColumnFormatAlignment ColumnAlignment { get; set; }

        [DataMember]
        public string TableName { get; set; }

        [DataMember]
        public string TableCaption { get; set; }

        [DataMember]
        public string KeyColumnName { get; set; }

        [DataMember]
        public string DefaultDataViewExpression { get; set; }

        [DataMember]
        public bool TableViewEnabled { get; set; }

        [DataMember]
        public string SortColumnName { get; set; }

        [DataMember]
        public SortDirection SortDirection { get; set; }

        [DataMember]
        public bool ExportEnabled { get; set; }

        [DataMember]
        public List<Column> Columns { get; set; }
    }
}
