/*
 * Carries one Color through XML: WriteXml stores it in a Value attribute, and ReadXml reads it
 * back, passing the current Color as the fallback, then calls ReadElements.
 */
using BriveVik.Drawing;
using System;
using BriveVik.Common.Graphics;
using System.Xml;
using System.Xml.Serialization;

namespace BriveVik.Common.Xml.Special
{
    public class ColorSerializer : MarshalByRefObject, IXmlSerializable
    {
        // Properties
        public Color Color { get; set; }

        #region IXmlSerializable members

        public System.Xml.Schema.XmlSchema GetSchema()
        {
            throw new NotImplementedException();
        }

        public void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper LTReader = new LTXmlReaderHelper(reader);

            Color = LTReader.GetAttribute("Value", Color, true);

            LTReader.ReadElements();
        }

        public void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper LTWriter = new LTXmlWriterHelper(writer);
            LTWriter.WriteAttributeString("Value", Color);
        }
        #endregion
    }
}
