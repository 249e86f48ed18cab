/*
 * Holds one demo entry, read from the ID and Description attributes of its element and written
 * back the same way.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace MapManager.Model
{
	public class DemoEntry : IXmlSerializable
	{
		public  string ID
		{
			get;
			set;
		}
		public string Description
		{
			get;
			set;
		}

		public XmlSchema GetSchema()
		{
			throw new NotImplementedException();
		}

		public void ReadXml(XmlReader reader)
		{
			this.ID = reader.GetAttribute("ID");
			this.Description = reader.GetAttribute("Description");
			// An ID without the text Demo fails the whole load with InvalidOperationException.
			if (!this.ID.Contains("Demo"))
			{
				throw new InvalidOperationException();
			}
			reader.Read();
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("ID", this.ID);
			writer.WriteAttributeString("Description", this.Description);
		}
	}
}
