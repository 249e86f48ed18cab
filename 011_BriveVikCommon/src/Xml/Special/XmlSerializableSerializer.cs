/*
 * Serializes any IXmlSerializable either inline as an obj child element or, in archive mode, as
 * its own XML document in a separate archive entry referenced by a relation ID. That document has
 * a Document root holding the value under an Object element. It is written and read through nested
 * text writers and readers that inherit the outer service provider. Entries are keyed by
 * FilenameHint, so a hint that already exists is only referenced and the object is not written
 * again.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Common.Logging;

namespace BriveVik.Common.Xml.Special
{
	public class XmlSerializableSerializer : IXmlSerializable
	{
		public FolderType								FolderType { get; set; } = FolderType.Unknown();

		public	XmlSerializableSerializer()
		{
		}

		public	IXmlSerializable 	Object { get; set; }
		public	string				FilenameHint { get; set; }
		public	XmlSchema GetSchema()
		{
			return null;
		}
		public virtual	void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper	hr			= new LTXmlReaderHelper(reader);
			if (hr.IsArchive)
			{
				string rel = hr.GetRelID();
				if (string.IsNullOrEmpty(rel) == false)
				{
					System.IO.Stream streamDocument = ((IArchiveReader)hr.Reader).GetStream(rel);
					// If the entry cannot be opened, Object keeps its previous value.
					if (streamDocument != null)
					{
						try
						{
							using(EvtaRix xtr = new EvtaRix(streamDocument))
							{
								// Passes the outer reader's services on so nested objects can resolve
								// them.
								xtr.ServiceProvider = reader as System.IServiceProvider;
								xtr.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
								LTXmlReaderHelper hrDocument = new LTXmlReaderHelper(xtr);
								hrDocument.ReadElements(null);

								this.Object		= hrDocument.Read<IXmlSerializable>("Object", null);
							}
						}
						finally
						{
							streamDocument.Close();
						}
					}
				}
				else
				{
					this.Object	= null;
				}

				// Advances the outer reader past the referencing element.
				hr.Reader.Read();
			}
			else
			{
				hr.ReadElements(null);
				this.Object	= hr.Read<IXmlSerializable>("obj", null);
			}
		}
		public virtual	void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper		hw	= new LTXmlWriterHelper(writer);

			// A missing hint only raises an assertion in inline mode, but archive mode cannot name
			// an entry without it and throws.
			if (string.IsNullOrEmpty(this.FilenameHint))
			{
				TraceHelper.Assert();
			}

			if (hw.IsArchive)
			{
				if (string.IsNullOrEmpty(this.FilenameHint))
				{
					throw new System.ArgumentNullException("FilenameHint");
				}

				//if the document already exists, a quick exit
				if (((IArchiveWriter)hw.Writer).StreamExists(this.FilenameHint))
				{
					string rel = ((IArchiveWriter)hw.Writer).GetRelID(this.FilenameHint);
					hw.WriteRelIDAttribute(rel);
					hw.WriteAttributeString("FilenameHint", this.FilenameHint);
					return;
				}

				//no document and no object
				if (this.Object == null)
				{
					// With no existing entry and no object no relation ID is written, so reading
					// finds none and sets Object to null.
					return;
				}

				//otherwise make up the object XML and store the document into the archive
				System.IO.Stream streamDocument = ((IArchiveWriter)hw.Writer).GetStream(this.FilenameHint, FolderType);

				//create a rel item in the object
				string relID = ((IArchiveWriter)hw.Writer).GetRelID(this.FilenameHint);

				// Unlike the existing-entry branch, no FilenameHint attribute is written here.
				hw.WriteRelIDAttribute(relID);

				if (streamDocument == null)
				{
					return;
				}

				try
				{
					using(LTXmlTextWriter xtw = new LTXmlTextWriter(streamDocument))
					{
						xtw.ServiceProvider		= writer as System.IServiceProvider;
						xtw.Formatting			= System.Xml.Formatting.Indented;
						xtw.WriteStartDocument();
						LTXmlWriterHelper hwDocument	= new LTXmlWriterHelper(xtw);
						xtw.WriteStartElement("Document");
						hwDocument.Write("Object", this.Object);
						xtw.WriteEndElement();
						xtw.WriteEndDocument();
					}
				}
				finally
				{
					// The entry stream is closed even if writing the object throws.
					streamDocument.Close();
				}
			}
			else
			{
				// Inline mode uses the element name obj, while the archive document uses Object.
				hw.Write("obj", this.Object);
			}
		}
	}
}
