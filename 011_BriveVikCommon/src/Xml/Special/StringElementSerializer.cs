/*
 * Stores one string as element text with the marker "__null" standing for null, so a real string
 * equal to "__null" reads back as null.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Logging;


namespace BriveVik.Common.Xml.Special
{

	public class StringElementSerializer : IXmlSerializable
	{
		public string String { get; set; }

		public XmlSchema GetSchema()
		{
			throw new NotImplementedException();
		}

		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper h = new LTXmlReaderHelper(reader);

			String = h.Reader.ReadElementContentAsString();

			if (String == "__null")
			{
				String = null;
			}
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper h = new LTXmlWriterHelper(writer);

			try
			{
				if (String == null)
				{
					h.Writer.WriteString("__null");
				}
				else
				{
					h.Writer.WriteString(String);
				}
			}
			catch (ArgumentException ex)
			{
				// If the writer rejects the text with an ArgumentException, the null marker is
				// written instead and a warning carrying the exception is recorded.
				h.Writer.WriteString("__null");
				h.AddStatusInfo(XmlStatusInfoType.Warning, ex.Message, "", ex);
			}
		}
	}
}
