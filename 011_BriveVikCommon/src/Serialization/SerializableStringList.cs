using BriveVik.Common.Xml;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BriveVik.Common.Serialization
{
    /// <summary>
    /// List that serializes all string values to one attribute. Strings may not contain 0x1E (the record-separation control character).
    /// </summary>
    public class SerializableStringList : List<string>, IXmlSerializable
    {
        #region IXmlSerializable

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            Clear();

            LTXmlReaderHelper helper = new LTXmlReaderHelper(reader);

            // A null or missing attribute yields an empty list, so reading never leaves stale
            // items because Clear runs first.
            AddRange(StringCollectionHelper.FromAttribute(helper.GetAttribute("Strings", null)));

            // Child elements are still consumed so the reader ends past this element, even though
            // none carry data.
            helper.ReadElements();
        }

        public void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper helper = new LTXmlWriterHelper(writer);

            // Any string containing the delimiter would split into extra items on read.
            helper.WriteAttributeString("Strings", StringCollectionHelper.ToAttribute(this));
        }
        #endregion

    }
}
