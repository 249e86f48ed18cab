/*
 * Serializable display settings for one table column: name, caption, data type, visibility, width,
 * and separate alignment, color and font settings for the cells and for the header.
 */
using System.Runtime.Serialization;

namespace EasyView.WorkbookInfo.Layers;

[DataContract]
public class Column {
    /// <summary>
    /// Shared reserved column name; as a static field it is never written by either serializer.
    /// </summary>
    public static readonly string SeparatorColumnName = "__Separator";
    /// <summary>
    /// The only property with a non-default start value: captions show unless turned off.
    /// </summary>
    [DataMember]
    public bool DisplayCaption { get; set; } = true;

    public Column() {

    }

    [DataMember]
    public string? Name { get; set; }
    [DataMember]
    public string? Caption { get; set; }
    [DataMember]
    public string? DataType { get; set; }
    [DataMember]
    public bool Hidden { get; set; }
    [DataMember]
    public ColumnFormatAlignment Alignment { get; set; }
    [DataMember]
    public string? ForeColor { get; set; }
    [DataMember]
    public string? FontStyle { get; set; }
    [DataMember]
    public ColumnFormatAlignment HeaderAlignment { get; set; }
    [DataMember]
    public string? HeaderForeColor { get; set; }
    [DataMember]
    public string? HeaderFontStyle { get; set; }
    [DataMember]
    public int Width { get; set; }
}
