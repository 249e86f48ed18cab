/*
 * Stores a ParallelogramF as six float attributes of one element: orgX/orgY for the origin, vec1
 * for the clockwise span and vec3 for the anticlockwise span.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing;

namespace BriveVik.Common.Xml.Special {
    /// <summary>
    /// Serializes and deserializes a ParallelogramF as its origin and its two spans.
    /// </summary>
    public class ParallelogramFSerializer : IXmlSerializable {
        /// <summary>
        /// The parallelogram represented by this instance.
        /// </summary>
        public ParallelogramF ParallelogramF { get; set; }
        public XmlSchema GetSchema() {
            return null;
        }
        public void ReadXml(XmlReader reader) {
            var r = new LTXmlReaderHelper(reader);
            // The attributes are read while the reader is still on the start element. A missing
            // attribute gives 0, so an element with no attributes yields origin (0,0) and two zero
            // spans.
            var org = new PointF(r.GetAttribute("orgX", 0f), r.GetAttribute("orgY", 0f));
            var vt1 = new VectorF(r.GetAttribute("vec1X", 0f), r.GetAttribute("vec1Y", 0f));
            var vt3 = new VectorF(r.GetAttribute("vec3X", 0f), r.GetAttribute("vec3Y", 0f));
            r.ReadElements(null);
            // vec1 goes in second and vec3 third, matching the order in which WriteXml takes them
            // from SpanClockwise and SpanAntiClockwise.
            ParallelogramF = new ParallelogramF(org, vt1, vt3);
        }
        public void WriteXml(XmlWriter writer) {
            var w = new LTXmlWriterHelper(writer);
            var p = ParallelogramF;
            w.WriteAttributeString("orgX", p.Origin.X);
            w.WriteAttributeString("orgY", p.Origin.Y);
            w.WriteAttributeString("vec1X", p.SpanClockwise.X);
            w.WriteAttributeString("vec1Y", p.SpanClockwise.Y);
            w.WriteAttributeString("vec3X", p.SpanAntiClockwise.X);
            w.WriteAttributeString("vec3Y", p.SpanAntiClockwise.Y);
        }
    }
}
