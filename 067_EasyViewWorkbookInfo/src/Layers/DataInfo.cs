/*
 * Serializable settings for how a layer's table data is shown: mode, table and key column, link
 * and sort columns, the column list and the column order. The constructor starts in Click mode
 * with automatic alignment and empty lists, matching the DataInfo elements the V5 upgrade writes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EasyView.WorkbookInfo.Layers;

[DataContract]
public class DataInfo {
    public DataInfo() {
        Mode = DataInfoMode.Click;
        ColumnAlignment = ColumnFormatAlignment.Automatic;
        Columns = new List<Column>();
        OrderColumns = new List<string>();
    }

    [DataMember]
    public DataInfoMode Mode { get; set; }

    /// <summary>
    /// XmlSerializer leaves this element out when it equals Automatic, and on reading the
    /// constructor's Automatic fills the gap.
    /// </summary>
    [DataMember]
    [DefaultValue(ColumnFormatAlignment.Automatic)]
    public ColumnFormatAlignment ColumnAlignment { get; set; }

    [DataMember]
    public string? TableName { get; set; }
    [DataMember]
    public string? TableCaption { get; set; }

    [DataMember]
    public string? KeyColumnName { get; set; }

    [DataMember]
    public string? LinkHrefColumnName { get; set; }
    [DataMember]
    public string? LinkTargetColumnName { get; set; }
    [DataMember]
    public string? SortColumnName { get; set; }
    [DataMember]
    public SortDirection SortDirection { get; set; }
    [DataMember]
    public List<Column> Columns { get; set; }
    /// <summary>
    /// Column names in display order, written as string elements; the V5 upgrade fills it from the
    /// names under Columns.
    /// </summary>
    [DataMember]
    public List<string> OrderColumns { get; set; }
}
