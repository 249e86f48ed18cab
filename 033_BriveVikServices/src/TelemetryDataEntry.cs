/*
 * One dated telemetry record that maps action keys to integer counts. It serializes to a
 * TelemetryDataEntry element with a UTC Date attribute and one Action child per key. TelemetryData
 * calls ReadXml for each entry element it meets, and ReadXml leaves the reader on the first node
 * that is not an Action start element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BriveVik.Services
{
    internal class TelemetryDataEntry : IXmlSerializable
    {
        public TelemetryDataEntry()
        {
            Actions = new Dictionary<string, int>();
        }

        public Dictionary<string, int> Actions { get; private set; }
        public DateTime Date { get; set; }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            if (!reader.IsStartElement("TelemetryDataEntry"))
            {
                return;
            }

            // Read as UTC to match WriteXml, so a written date reads back with the same Kind.
            Date = XmlConvert.ToDateTime(reader.GetAttribute("Date"), XmlDateTimeSerializationMode.Utc);

            // A self-closing entry keeps an empty Actions map, and the reader is left on the
            // element itself.
            if (reader.IsEmptyElement)
            {
                return;
            }

            while (reader.Read())
            {
                if (reader.IsStartElement("Action"))
                {
                    var key = reader.GetAttribute("Key");
                    // XmlConvert.ToInt32 throws FormatException if Value is not an integer.
                    var value = XmlConvert.ToInt32(reader.GetAttribute("Value"));

                    // Add throws if the same Key appears twice within one entry.
                    Actions.Add(key, value);
                }
                else
                {
                    // The entry's closing tag is not consumed here; the caller's next Read moves
                    // past it.
                    break;
                }
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("TelemetryDataEntry");
            {
                // Written with the same UTC mode that ReadXml uses.
                writer.WriteAttributeString("Date", XmlConvert.ToString(Date, XmlDateTimeSerializationMode.Utc));

                foreach (var item in Actions)
                {
                    writer.WriteStartElement("Action");
                    writer.WriteAttributeString("Key", item.Key);
                    writer.WriteAttributeString("Value", XmlConvert.ToString(item.Value));
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
    }
}
