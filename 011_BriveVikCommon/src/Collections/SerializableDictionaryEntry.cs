/*
 * Serializes one key/value pair, with the key as a Key attribute and the value as a child element
 * named Value.
 */
using BriveVik.Common.Xml;
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BriveVik.Common.Collections
{
    public class SerializableDictionaryEntry : IXmlSerializable
    {
        public SerializableDictionaryEntry()
        {
        }

        public SerializableDictionaryEntry(String key, IXmlSerializable value)
        {
            this.Key = key;
            this.Value = value;
        }

        public String Key { get; set; }
        public IXmlSerializable Value { get; set; }

        public Boolean IgnoreObjectCreationErrors { get; set; }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var xmlReader = new LTXmlReaderHelper(reader);
            // The helper's setting is changed only when errors are to be ignored; otherwise the
            // helper's own default applies.
            if (this.IgnoreObjectCreationErrors)
            {
                xmlReader.ThrowObjectCreationErrors = false;
            }

            // The current Key and Value are passed as fallbacks for when the XML lacks them.
            this.Key = xmlReader.GetAttribute("Key", this.Key);

            xmlReader.ReadElements(null);
            this.Value = xmlReader.Read("Value", this.Value);
        }

        public void WriteXml(XmlWriter writer)
        {
            var xmlWriter = new LTXmlWriterHelper(writer);

            // The attribute must be written before the child element, because XmlWriter cannot add
            // attributes once element content has started.
            xmlWriter.WriteAttributeString("Key", this.Key);
            xmlWriter.Write("Value", this.Value);
        }
    }
}
