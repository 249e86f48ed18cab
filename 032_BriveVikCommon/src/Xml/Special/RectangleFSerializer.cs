/*
 * Lets a RectangleF be written through IXmlSerializable as four edge attributes (Left, Top, Right,
 * Bottom) and read back from the same four names.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Drawing;

namespace BriveVik.Common.Xml.Special
{
    public class RectangleFSerializer : IXmlSerializable
    {
        public RectangleF Rect { get; set; }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper r = new LTXmlReaderHelper(reader);
            // Each read passes 0 as its default value.
            var left = r.GetAttribute("Left", 0F);
            var top = r.GetAttribute("Top", 0F);
            var right = r.GetAttribute("Right", 0F);
            var bottom = r.GetAttribute("Bottom", 0F);
            r.ReadElements();
            
            // The edges are turned back into size: Left 10 and Right 30 give a width of 20.
            Rect = new RectangleF(left, top, right - left, bottom - top);        
        }

        public void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper r = new LTXmlWriterHelper(writer);
            r.WriteAttributeString("Left", Rect.Left);
            r.WriteAttributeString("Top", Rect.Top);
            // Right and Bottom are written instead of width and height, and ReadXml takes the
            // differences to rebuild them.
            r.WriteAttributeString("Right", Rect.Right);
            r.WriteAttributeString("Bottom", Rect.Bottom);
        }

    }
}
