/*
 * Serializable report layer with a caption, a key and a bounding box that the constructor always
 * creates.
 */
using System.Runtime.Serialization;

namespace EasyView.WorkbookInfo.Reports;

[DataContract]
public class ReportLayer {
    public ReportLayer() {
        BoundingBox = new BoundingBox();
    }

    [DataMember]
    public string? Caption { get; set; }
    [DataMember]
    public string? Key { get; set; }
    [DataMember]
    public BoundingBox BoundingBox { get; set; }
}
