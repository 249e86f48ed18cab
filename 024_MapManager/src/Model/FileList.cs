/*
 * Keeps the relative paths of installed files as XML: a Files root with one File element per path.
 * Save writes an indented document, and Load returns an empty list if the first element is not
 * Files.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace MapManager.Model
{
	internal class FileList : IXmlSerializable
	{
		public FileList()
		{
			this.Files = new List<string>();
		}

		public ICollection<string> Files
		{
			get;
			set;
		}

		public XmlSchema GetSchema()
		{
			throw new System.NotImplementedException();
		}

		public void ReadXml(XmlReader reader)
		{
			if (reader.IsEmptyElement)
			{
				return;
			}
			// Reads consecutive File elements after the start tag; the loop ends at the first
			// other node, and the closing tag is left unread.
			reader.Read();
			while (reader.IsStartElement("File"))
			{
				this.Files.Add(reader.ReadElementContentAsString());
			}
		}

		public void WriteXml(XmlWriter writer)
		{
			foreach (var f in this.Files)
			{
				writer.WriteElementString("File", f);
			}
		}

		public static FileList Load(TextReader textReader)
		{
			var result = new FileList();
			using (var reader = new XmlTextReader(textReader))
			{
				reader.XmlResolver = null;
				reader.WhitespaceHandling = WhitespaceHandling.None;
				// IsStartElement moves past the XML declaration to the first element before it
				// tests the name.
				if (reader.IsStartElement("Files"))
				{
					result.ReadXml(reader);
				}
				return result;
			}
		}

		public static FileList LoadFromFile(string filename)
		{
			using (var f = File.OpenRead(filename))
			using (var r = new StreamReader(f, true))
			{
				return Load(r);
			}
		}

		public void Save(TextWriter textWriter)
		{
			using (var writer = new XmlTextWriter(textWriter))
			{
				writer.Formatting = Formatting.Indented;
				writer.WriteStartDocument();
				writer.WriteStartElement("Files");
				this.WriteXml(writer);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Creates the file or overwrites an existing one.
		/// </summary>
		public void Save(string filename)
		{
			using (var textWriter = File.CreateText(filename))
			{
				this.Save(textWriter);
			}
		}
	}
}
