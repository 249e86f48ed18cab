/*
 * Holds the visibility and scale factor for one zoom level, serialized as XML attributes and data
 * members; LayerInfo keeps a list of these.
 */
using System.Web;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace EasyView.WorkbookInfo.Layers
{
    [DataContract]
    public class DisplayRange
    {
        [DataMember]
        [XmlAttribute]
        public int ZoomLevel { get; set; }

        [DataMember]
        [XmlAttribute]
        public bool Visible { get; set; }

        [DataMember]
        [XmlAttribute]
        public double ScaleFactor { get; set; }
    }
}
