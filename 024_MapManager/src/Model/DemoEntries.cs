/*
 * Reads a list of demo entries from XML whose root is DemoEntries. Each DemoEntry child is parsed
 * by DemoEntry, and other children are skipped. Load returns an empty list when the root has
 * another name.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace MapManager.Model
{
	public class DemoEntries : IXmlSerializable
	{
		public List<DemoEntry> Entries
		{
			get;
			private set;
		} = new List<DemoEntry>();

		public XmlSchema GetSchema()
		{
			throw new System.NotImplementedException();
		}

		public void ReadXml(XmlReader reader)
		{
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return;
			}
			// Steps into the content; the loop stops at the closing tag, which ReadEndElement then
			// consumes.
			reader.Read();
			while (reader.IsStartElement())
			{
				if (reader.NodeType != XmlNodeType.Element || reader.Name != "DemoEntry")
				{
					// An unknown element is read whole and dropped, which also moves the reader
					// past it.
					string unknownelement = reader.ReadOuterXml();
					continue;
				}

				var de = new DemoEntry();
				de.ReadXml(reader);
				this.Entries.Add(de);
			}
			reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer)
		{
			foreach (var e in this.Entries)
			{
				writer.WriteStartElement("DemoEntry");
				e.WriteXml(writer);
				writer.WriteEndElement();
			}
		}

		public static DemoEntries Load(TextReader textReader)
		{
			using (var textWriter = new XmlTextReader(textReader))
			{
				// External resources are not resolved and whitespace nodes are dropped, so
				// IsStartElement lands directly on elements.
				textWriter.XmlResolver = null;
				textWriter.WhitespaceHandling = WhitespaceHandling.None;
				textWriter.MoveToContent();
				var o = new DemoEntries();
				if (textWriter.NodeType == XmlNodeType.Element && textWriter.Name == "DemoEntries")
				{
					o.ReadXml(textWriter);
				}
				return o;
			}
		}
		public static DemoEntries LoadFromFile(string filename)
		{
			using (var f = File.OpenRead(filename))
			using (var r = new StreamReader(f, true))
			{
				return Load(r);
			}
		}
	}
}
