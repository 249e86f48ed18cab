/*
 * Named bounding box for the start zoom; the constructor creates the box so it never starts null.
 */
using System.Runtime.Serialization;

namespace EasyView.WorkbookInfo;

[DataContract]
public class StartZoomElement {
    public StartZoomElement() {
        BoundingBox = new BoundingBox();
    }

    [DataMember]
    public BoundingBox BoundingBox { get; set; }

    [DataMember]
    public string? Name { get; set; }
}
