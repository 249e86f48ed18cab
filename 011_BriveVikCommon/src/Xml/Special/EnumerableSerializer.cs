/*
 * Reads and writes a sequence of IConvertible values as repeated Value child elements, each
 * formatted and parsed with the invariant culture, so 1234.5 is stored as "1234.5" whatever the
 * current culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace BriveVik.Common.Xml.Special
{

	public class EnumerableSerializer<T> : IXmlSerializable where T : IConvertible
	{
		public EnumerableSerializer()
		{
			Values = new List<T>();
		}

		public IEnumerable<T> Values { get; set; }

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper h = new LTXmlReaderHelper(reader);

			// An empty element leaves Values unchanged, which after construction is an empty list.
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return;
			}

			reader.Read();

			List<T> values = new List<T>();
			// Collects children as long as the next start element is named Value; a value that
			// cannot be converted throws out of ReadXml.
			while (reader.IsStartElement(VALUE))
			{
				string value = reader.ReadElementContentAsString(VALUE, "");

				// Satz, englisches Format
				var value2 = (T)Convert.ChangeType(value, typeof (T), CultureInfo.InvariantCulture);

				values.Add(value2);
			}

			// fehlender </{EnumerableStr}>
			reader.Read();

			// Values is replaced only after every element has been read.
			Values = values;
		}

		public void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper h = new LTXmlWriterHelper(writer);

			if (Values != null)
			{
				// Satz
				foreach (T value in Values)
				{
					// englisches Format mit punkt und ohne Tausender
					writer.WriteElementString(VALUE, value.ToString(CultureInfo.InvariantCulture));
				}
			}
		}

		const string VALUE = "Value";
	}
}
