/*
 * Serializable rectangle given by its southwest and northeast corners; the constructor creates
 * both corners so neither starts null.
 */
using System.Runtime.Serialization;

namespace EasyView.WorkbookInfo;

[DataContract]
public class BoundingBox {
    public BoundingBox() {
        Southwest = new Coordinate();
        Northeast = new Coordinate();
    }

    [DataMember]
    public Coordinate Southwest { get; set; }
    [DataMember]
    public Coordinate Northeast { get; set; }
}
