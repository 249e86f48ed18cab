/*
 * Typed counterpart of the IXmlSerializable serializer: because T is fixed, the Object element is
 * written without a type attribute and read through a custom handler for T. Archive mode stores
 * the value as a separate document with a Document root, in an entry named by FilenameHint, and
 * writes a relation ID attribute. Inline mode writes the Object element directly. An existing
 * entry with the same hint is referenced instead of being written again.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;


namespace BriveVik.Common.Xml.Special
{
	public class XmlSerializableSerializer<T> : IXmlSerializable
		where T : IXmlSerializable, new()
	{
		public FolderType FolderType { get; set; } = Xml.FolderType.Unknown();

		public XmlSerializableSerializer() {}

		public T Object { get; set; }

		public string FilenameHint { get; set; }

		public XmlSchema GetSchema()
		{
			return null;
		}

		public virtual void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper h = new LTXmlReaderHelper(reader);

			if (h.IsArchive)
			{
				var relID = h.GetRelID();

				if (!String.IsNullOrEmpty(relID))
				{
					Stream s = ((IArchiveReader)h.Reader).GetStream(relID);

					if (s != null)
					{
						try
						{
							using (EvtaRix rinner = new EvtaRix(s))
							{
								rinner.WhitespaceHandling = WhitespaceHandling.None;
								rinner.ServiceProvider = reader as IServiceProvider;
								LTXmlReaderHelper hinner = new LTXmlReaderHelper(rinner);

								// The instance returned by AddCustomHandler is assigned before
								// ReadElements walks the document's elements.
								Object = hinner.AddCustomHandler<T>(OBJECT);
#pragma warning disable RCS1031 // Unhandled error return value
								hinner.ReadElements();
#pragma warning restore RCS1031 // Unhandled error return value
							}
						}
						finally
						{
							s.Close();
						}
					}
				}
				else
				{
					// An element without a relation ID means no object was written.
					Object = default(T);
				}

				// Advances the outer reader past the referencing element.
				h.Reader.Read();
			}
			else
			{
				Object = h.AddCustomHandler<T>(OBJECT);
#pragma warning disable RCS1031 // Unhandled error return value
				h.ReadElements();
#pragma warning restore RCS1031 // Unhandled error return value
			}
		}

		public virtual void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper h = new LTXmlWriterHelper(writer);

			if (string.IsNullOrEmpty(FilenameHint))
			{
				TraceHelper.Assert();
			}

			if (h.IsArchive)
			{
				if (String.IsNullOrEmpty(FilenameHint))
				{
					throw new ArgumentNullException("FilenameHint");
				}

				if (((IArchiveWriter)h.Writer).StreamExists(FilenameHint))
				{
					var relID1 = ((IArchiveWriter)h.Writer).GetRelID(FilenameHint);

					h.WriteRelIDAttribute(relID1);
					// On a first write only the relation ID is written, not the FilenameHint
					// attribute.
					h.WriteAttributeString("FilenameHint", FilenameHint);
					return;
				}

				// A null Object with no existing entry produces no relation ID, which reads back
				// as default(T).
				if (Object == null)
				{
					return;
				}

				Stream target = ((IArchiveWriter)h.Writer).
					GetStream(FilenameHint, FolderType);

				var relID = ((IArchiveWriter)h.Writer).GetRelID(FilenameHint);
				h.WriteRelIDAttribute(relID);
				// The relation ID is written before this check, so a missing target still leaves a
				// reference.
				if (target == null)
				{
					return;
				}

				try
				{
					using (LTXmlTextWriter w = new LTXmlTextWriter(target))
					{
						w.ServiceProvider = writer as IServiceProvider;
						w.Formatting = Formatting.Indented;
						w.WriteStartDocument();

						LTXmlWriterHelper hinner = new LTXmlWriterHelper(w);
						w.WriteStartElement("Document");
						hinner.Write(OBJECT, Object, new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true });
						w.WriteEndElement();
						w.WriteEndDocument();
					}
				}
				finally
				{
					// Closed after the writer is disposed, and also if writing throws.
					target.Close();
				}
			}
			else
			{
				h.Write(OBJECT, Object, new LTXmlWriterHelper.WriteOptions { OmitTypeAttribute = true });
			}
		}

		const string OBJECT = "Object";
	}
}
