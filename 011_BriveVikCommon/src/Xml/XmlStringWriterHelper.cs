/*
 * Builds an XML string. PrepareWrite opens an indented document with a root element named
 * ElementName, or "object" when that is empty, and returns a helper for writing into it. EndWrite
 * closes both, returns the text and resets the instance for reuse.
 */
using System;
using System.IO;
using System.Xml;


namespace BriveVik.Common.Xml
{
	public class XmlStringWriterHelper
	{
		public string ElementName { get; set; } = "object";

		public XmlStringWriterHelper() {}

		public XmlStringWriterHelper(string elementName)
		{
			ElementName = elementName;
		}

		StringWriter Writer { get; set; }

		XmlTextWriter TextWriter { get; set; }

		public LTXmlWriterHelper PrepareWrite()
		{
			if (TextWriter != null || Writer != null)
			{
				throw new InvalidOperationException("Mehrfaches PrepareWrite");
			}

			Writer = new StringWriter();
			TextWriter = new LTXmlTextWriter(Writer);
			TextWriter.Formatting = Formatting.Indented;
			TextWriter.WriteStartDocument();

			LTXmlWriterHelper h = new LTXmlWriterHelper(TextWriter);
			TextWriter.WriteStartElement(String.IsNullOrEmpty(ElementName) ? "object" : ElementName);

			return h;
		}

		public string EndWrite()
		{
			if (TextWriter == null || Writer == null)
			{
				throw new InvalidOperationException("EndWrite ohne PrepareWrite");
			}

			TextWriter.WriteEndElement();
			TextWriter.WriteEndDocument();

			// The text is taken before disposal; a StringWriter reports UTF-16, so the declaration
			// says utf-16.
			string s = Writer.ToString();
			TextWriter.Dispose();
			TextWriter = null;
			Writer.Dispose();
			Writer = null;

			return s;
		}
	}
}
