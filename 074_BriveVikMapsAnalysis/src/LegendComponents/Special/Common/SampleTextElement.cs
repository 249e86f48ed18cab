/*
 * Legend text element whose font face, size and color can each come from a parent font instead of
 * its own. The three flags are stored as XML attributes ahead of the inherited element content.
 * ApplyParentFont merges the chosen parts into a new pixel-sized font and brush.
 */
using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.Drawing;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined.Decoration;

namespace BriveVik.Maps.Analysis.LegendComponents.Special.Common
{
    internal class SampleTextElement : TextElement, ISubordinateComponent
    {
        public bool UseParentFontSize { get; set; }
        public bool UseParentFontColor { get; set; }
        public bool UseParentFontFace { get; set; }

        public override void ReadXml(XmlReader reader)
        {
            var h = new LTXmlReaderHelper(reader);
            this.UseParentFontSize = h.GetAttribute(nameof(UseParentFontSize), this.UseParentFontSize);
            this.UseParentFontColor = h.GetAttribute(nameof(UseParentFontColor), this.UseParentFontColor);
            this.UseParentFontFace = h.GetAttribute(nameof(UseParentFontFace), this.UseParentFontFace);

            h.ReadElements(base.ReadXml);
        }

        public override void WriteXml(XmlWriter writer)
        {
            var h = new LTXmlWriterHelper(writer);
            // Attributes are written before the base class writes its content, since XmlWriter
            // accepts no attributes once child content has started.
            h.WriteAttributeString(nameof(this.UseParentFontSize), this.UseParentFontSize);
            h.WriteAttributeString(nameof(this.UseParentFontColor), this.UseParentFontColor);
            h.WriteAttributeString(nameof(this.UseParentFontFace), this.UseParentFontFace);

            h.WriteBaseClass(base.WriteXml);
        }

        public void ApplyParentFont(Font parentFont, Color parentFontColor)
        {
            var b = UseParentFontColor ? new SolidBrush(parentFontColor) : this.TextBrush;
            var f = UseParentFontFace ? parentFont : this.Font;
            // Each flag decides on its own: with only UseParentFontSize set, the element keeps its
            // own family and style but takes the parent's size.
            var s = UseParentFontSize ? parentFont.Size : this.Font.Size;

            // The rebuilt font is always in pixel units, whatever unit the chosen source font had.
            this.Font = new Font(f.FontFamily, s, f.Style, GraphicsUnit.Pixel);

            TextBrush = b;
        }
    }
}
