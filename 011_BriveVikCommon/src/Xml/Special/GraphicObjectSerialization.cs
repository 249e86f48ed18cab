/*
 * Rebuilds GDI+ pens, brushes, fonts, rectangles, matrices and colours from the attributes of the
 * XML element the reader is currently on. Each reader wraps the XmlReader in an LTXmlReaderHelper
 * and pulls named attributes, passing a fallback value with most of them. Apart from ReadBrush,
 * each then advances one node past a self-closing element, so the caller continues after it.
 * Colours are stored as hex ARGB text with a leading marker character.
 */
using System.Globalization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Drawing.Text;

using BriveVik.Common.Graphics;

namespace BriveVik.Common.Xml.Special
{
    public static class GraphicObjectSerialization
    {
        public static Pen ReadPen(XmlReader reader)
        {
            var helper = new LTXmlReaderHelper(reader);
            string data = helper.GetAttribute("Color", "#");
            // The first character is dropped before the hex parse, e.g. "#FF0000FF" becomes
            // "FF0000FF", which parses to the packed ARGB int for opaque blue.
            data = data.Substring(1);
            int data1 = int.Parse(data, NumberStyles.AllowHexSpecifier);
            Color c = Color.FromArgb(data1);
            Pen result = new Pen(c);

            // Each enum attribute is read by its own name, so the stored names must match the GDI+
            // property names used here.
            result.Alignment = helper.GetEnumValue<PenAlignment>("Alignment");

            result.DashCap = helper.GetEnumValue<DashCap>("DashCap");
            result.DashStyle = helper.GetEnumValue<DashStyle>("DashStyle");
            result.EndCap = helper.GetEnumValue<LineCap>("EndCap");
            result.LineJoin = helper.GetEnumValue<LineJoin>("LineJoin");
            result.StartCap = helper.GetEnumValue<LineCap>("StartCap");

            result.DashOffset = (float)helper.GetAttribute("DashOffset", 0f);
            result.MiterLimit = (float)helper.GetAttribute("MiterLimit", 0f);
            result.Width= (float)helper.GetAttribute("Width", 0f);

            // The compound array is stored as a count plus indexed attributes CompoundArray_0 to
            // CompoundArray_{count-1}. When the count is zero or negative, the pen keeps its
            // default compound array.
            int count=helper.GetAttribute("CompoundArray_Anzahl", 0);
            if (count > 0)
            {
                float[] ar= new float[count];
                for (int n = 0; n < count; n++)
                {
                    ar[n] = helper.GetAttribute( string.Format( "CompoundArray_{0}", n ), 0f );
                }
                result.CompoundArray = ar;
            }

            // Only a self-closing element is consumed here, which moves the reader onto the next
            // node. For an element with content, the reader stays on the start tag, and the caller
            // must handle the children and the end tag.
            if (reader.IsEmptyElement)
                reader.Read();
            return result;

        }

        public static Brush ReadBrush(XmlReader reader)
        {
            var helper = new LTXmlReaderHelper(reader);
            // All reading, including any reader advancing, is delegated to CommonBrush.ReadXml
            // through a helper over the same reader.
            return CommonBrush.ReadXml(helper) ;
        }

        public static Font ReadFont(XmlReader reader)
        {
            var helper = new LTXmlReaderHelper(reader);
            string face = helper.GetAttribute("Face");
            float height = (float)helper.GetAttribute("Height", 0f);
            // The style is stored as the integer flag value, e.g. 3 gives Bold | Italic.
            FontStyle style = (FontStyle)helper.GetAttribute("Style", 0);
            GraphicsUnit unit = helper.GetEnumValue<GraphicsUnit>("Unit", GraphicsUnit.Pixel);

            if (reader.IsEmptyElement)
                reader.Read();
            return new Font(face,height,style,unit);
        }

        public static RectangleF ReadRectangleF(XmlReader reader)
        {
            var helper = new LTXmlReaderHelper(reader);
            float left =(float) helper.GetAttribute("Left", 0f);
            float top = (float)helper.GetAttribute("Top", 0f);
            float right = (float)helper.GetAttribute("Right", 0f);
            float bottom = (float)helper.GetAttribute("Bottom", 0f);

            if (reader.IsEmptyElement)
                reader.Read();

            // The rectangle is stored as edges, so the size is derived: Left 10 and Right 30 give
            // a width of 20.
            return new RectangleF(left, top, right - left, bottom - top);
        }

        public static Matrix ReadMatrix(XmlReader reader)
        {
            var helper = new LTXmlReaderHelper(reader);
            float m11 = (float)helper.GetAttribute("m11", 0f);
            float m12 = (float)helper.GetAttribute("m12", 0f);
            float m21 = (float)helper.GetAttribute("m21", 0f);
            float m22 = (float)helper.GetAttribute("m22", 0f);
            float dx = (float)helper.GetAttribute("dx", 0f);
            float dy = (float)helper.GetAttribute("dy", 0f);

            if (reader.IsEmptyElement)
                reader.Read();
            // The constructor takes the six affine elements in this order, with dx and dy as the
            // translation.
            return new Matrix(m11, m12, m21, m22, dx, dy);
        }

        public static Color ReadColor(XmlReader reader)
        {
            var helper = new LTXmlReaderHelper(reader);

            string s = helper.GetAttribute("Value", "#");

            // The same marker-stripping hex ARGB format as the pen colour.
            s = s.Substring(1);
            int col = int.Parse(s, NumberStyles.AllowHexSpecifier);

            if (reader.IsEmptyElement)
                reader.Read();
            return Color.FromArgb(col);
        }
        
    }
}
