/*
 * Carries a font through XML as face name, size, style and unit. Setting Font copies those four
 * values, WriteXml stores them as attributes, ReadXml reads them back, and getting Font builds a
 * new font from them on each call.
 */
using BriveVik.Drawing;
using System;
using System.Xml;
using System.Xml.Serialization;

namespace BriveVik.Common.Xml.Special
{
    public class FontSerializer : MarshalByRefObject, IXmlSerializable
    {
        // Methods
        public FontSerializer()
        {
        }

        // Properties
        protected string FontFace { get; set; }

        protected float FontSize { get; set; }

        protected FontStyle FontStyle { get; set; }

        protected GraphicsUnit GraphicsUnit { get; set; }

        protected string FontFamilyName { get; set; }

        public Font Font
        {
            get
            {
                return new Font(FontFace, FontSize, FontStyle, GraphicsUnit);
            }
            set
            {
                // A null font resets the values to no face, size 0, Regular and Pixel.
                if (value == null)
                {
                    FontFace = null;
                    FontSize = 0;
                    FontStyle = FontStyle.Regular;
                    GraphicsUnit = BriveVik.Drawing.GraphicsUnit.Pixel;
                }
                else
                {
                    FontFace = value.Name;
                    FontSize = value.Size;
                    FontStyle = value.Style;
                    GraphicsUnit = value.Unit;
                    FontFamilyName = value.FontFamily.Name;
                }
            }
        }

        // Methods
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper LTReader = new LTXmlReaderHelper(reader);

            FontFace = LTReader.GetAttribute("Face");
            // The size is stored under Height; a missing attribute gives 0.
            FontSize = LTReader.GetAttribute("Height", 0F);
            // The style travels as its integer value, so combined flags round-trip as one number;
            // a missing attribute gives 0.
            FontStyle = (FontStyle)LTReader.GetAttribute("Style", 0);
            // The unit falls back to Pixel, the same value a null Font sets.
            GraphicsUnit = LTReader.GetEnumValue<BriveVik.Drawing.GraphicsUnit>("Unit", BriveVik.Drawing.GraphicsUnit.Pixel);

            LTReader.ReadElements();
        }

        public void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper LTWriter = new LTXmlWriterHelper(writer);

            LTWriter.WriteAttributeString("Face", FontFace);
            LTWriter.WriteAttributeString("Height", FontSize);
            LTWriter.WriteAttributeString("Style", (int)FontStyle);
            LTWriter.WriteEnumValue<BriveVik.Drawing.GraphicsUnit>("Unit", GraphicsUnit);
        }
    }
}
