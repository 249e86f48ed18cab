/*
 * Stores one string in the S attribute of the element and writes no content; ReadXml takes the
 * attribute first and then hands the element to ReadElements.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Logging;


namespace BriveVik.Common.Xml.Special
{

	public class StringAttributeElementSerializer : IXmlSerializable
	{
		public string String { get; set; }

		public XmlSchema GetSchema()
		{
			throw new NotImplementedException();
		}

		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper h = new LTXmlReaderHelper(reader);

			String = h.GetAttribute("S");

#pragma warning disable RCS1031 // Unhandled error return value
			h.ReadElements();
#pragma warning restore RCS1031 // Unhandled error return value
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper h = new LTXmlWriterHelper(writer);

			h.WriteAttributeString("S", String);
		}
	}
}
