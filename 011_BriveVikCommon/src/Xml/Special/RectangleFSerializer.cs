/*
 * Stores a RectangleF as Left, Top, Right and Bottom attributes instead of position and size.
 * Reading converts the edges back to width and height.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using BriveVik.Drawing.Drawing2D;
using BriveVik.Drawing;

namespace BriveVik.Common.Xml.Special {
    /// <summary>
    /// Serializes and deserializes a RectangleF.;
    /// </summary>
    public class RectangleFSerializer : IXmlSerializable {
        /// <summary>
        /// The rectangle represented by this instance.;
        /// </summary>
        public RectangleF Rect { get; set; }
        public XmlSchema GetSchema() {
            return null;
        }
        public void ReadXml(XmlReader reader) {
            var r = new LTXmlReaderHelper(reader);
            var l = r.GetAttribute("Left", 0f);
            var t = r.GetAttribute("Top", 0f);
            var ri = r.GetAttribute("Right", 0f);
            var b = r.GetAttribute("Bottom", 0f);
            r.ReadElements(null);
            // Width and height are taken as differences of the edges. For example, Left 2, Right
            // 10, Top 3 and Bottom 5 give width 8 and height 2. Missing attributes default to 0,
            // so Left 4 with no Right gives width -4.
            Rect = new RectangleF(l, t, ri - l, b - t);
            return;
        }
        public void WriteXml(XmlWriter writer) {
            var w = new LTXmlWriterHelper(writer);
            w.WriteAttributeString("Left", Rect.Left);
            w.WriteAttributeString("Top", Rect.Top);
            w.WriteAttributeString("Right", Rect.Right);
            w.WriteAttributeString("Bottom", Rect.Bottom);
            return;
        }
    }
}
