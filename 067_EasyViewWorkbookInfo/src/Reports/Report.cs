/*
 * Serializable report definition: captions and name, controlling layer, permission set, scale, an
 * optional largest bounding box and the report layers it covers.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EasyView.WorkbookInfo.Reports;

[DataContract]
public class Report {
    /// <summary>
    /// Reserved permission value; being static, it is never serialized.
    /// </summary>
    public static readonly string ReportPermissionDoNotUse = "__DoNotUse__";
    public Report() {
        ReportLayers = new List<ReportLayer>();
        Scale = ReportScale.MaximumScale;
        // Unlike the layer boxes, this box starts null and stays out of the XML until set.
        LargestBoundingBox = null;
    }

    [DataMember]
    public string? Caption { get; set; }
    [DataMember]
    public string? Name { get; set; }
    [DataMember]
    public string? ControllingLayerName { get; set; }
    [DataMember]
    public string? ControllingLayerCaption { get; set; }
    [DataMember]
    public string? ReportPermissionSet { get; set; }
    [DataMember]
    public ReportScale Scale { get; set; }
    [DataMember]
    public BoundingBox? LargestBoundingBox { get; set; }
    [DataMember]
    public string? DefaultReportLayerCaption { get; set; }
    [DataMember]
    public List<ReportLayer> ReportLayers { get; set; }
}
