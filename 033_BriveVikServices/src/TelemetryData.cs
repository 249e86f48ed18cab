/*
 * Holds telemetry as entries keyed by date, and reads and writes them as a TelemetryData element
 * with TelemetryDataEntry children. Each child is delegated to TelemetryDataEntry's own ReadXml
 * and WriteXml.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BriveVik.Services
{
    internal class TelemetryData : IXmlSerializable
    {
        public TelemetryData()
        {
            Entries = new Dictionary<DateTime, TelemetryDataEntry>();
        }

        public Dictionary<DateTime, TelemetryDataEntry> Entries { get; private set; }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // If the reader is not on a TelemetryData element, nothing is consumed and Entries
            // stays as it was.
            if (!reader.IsStartElement("TelemetryData"))
            {
                return;
            }

            if (reader.IsEmptyElement)
            {
                return;
            }

            // Parses consecutive TelemetryDataEntry elements and stops at the first other node.
            while (reader.Read())
            {
                if (reader.IsStartElement("TelemetryDataEntry"))
                {
                    var entry = new TelemetryDataEntry();
                    entry.ReadXml(reader);
                    // Indexer assignment: a later entry with the same Date replaces an earlier one
                    // instead of throwing.
                    Entries[entry.Date] = entry;
                }
                else
                {
                    break;
                }
            }

            // Expects the closing TelemetryData tag here, so any other element after the entries
            // makes this call fail.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("TelemetryData");
            {
                foreach (var item in Entries)
                {
                    item.Value.WriteXml(writer);
                }
            }
            writer.WriteEndElement();
        }
    }
}
