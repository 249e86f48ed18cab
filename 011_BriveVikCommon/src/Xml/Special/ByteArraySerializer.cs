/*
 * Serializes a byte stream either into a separate archive entry, referenced by a relation ID, or
 * inline as Base64 text, optionally compressed with ByteZipper. ReadXml and WriteXml choose the
 * path from the helper's IsArchive flag. Both modes handle the Compress attribute first, so the
 * reader knows whether to decompress. During writing the serializer owns Stream and closes and
 * clears it afterwards. PrepareWrite lets subclasses supply Stream before it is written, and
 * PrepareRead lets them post-process it after reading.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Compression;
using BriveVik.Common.IO;
using BriveVik.Common.Logging;
using BriveVik.Common.Xml;


namespace BriveVik.Common.Xml.Special
{
	public class ByteArraySerializer : IXmlSerializable
	{
		public FolderType FolderType { get; set; } = Xml.FolderType.Unknown();

		public ByteArraySerializer()
		{
			Compress = true;
		}

		public Stream Stream { get; set; }

		public bool Compress { get; set; }

		public string FilenameHint { get; set; }

		public XmlSchema GetSchema()
		{
			return null;
		}

		protected virtual void PrepareWrite() {}

		protected virtual void PrepareRead() { }

		public virtual void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper h = new LTXmlReaderHelper(reader);

			// Attributes are taken before the content because the inline branch needs Compress to
			// decide whether to decompress; missing attributes keep the current values.
			Compress = h.GetAttribute("Compress", Compress);
			FilenameHint = h.GetAttribute("FilenameHint", FilenameHint);

			if (h.IsArchive)
			{
				string id = h.GetRelID();

				if (!String.IsNullOrEmpty(id))
				{
					Stream s = ((IArchiveReader) h.Reader).GetStream(id);
					if (s == null)
					{
						throw new FileNotFoundException(id);
					}

					Stream = s;

					PrepareRead();
				}
				else
				{
					Stream = null;
				}

				// Advances the reader past the element, since the bytes come from the archive
				// entry and not from the element content.
				h.Reader.Read();
			}
			else
			{
				MemoryStream ms = new MemoryStream();

				int l;
				byte[] buffer = new byte[4096];
				// ReadElementContentAsBase64 returns 0 once the content is exhausted and then
				// moves past the end tag, so the loop collects every byte and leaves the reader on
				// the next node.
				while ((l = h.Reader.ReadElementContentAsBase64(buffer, 0, 4096)) > 0)
				{
					ms.Write(buffer, 0, l);
				}

				ms.Position = 0;

				if (Compress)
				{
					try
					{
						// The temporary stream is closed even if decompression throws.
						buffer = ByteZipper.Decompress(CopyStream.ToByteArray(ms));
					}
					finally
					{
						ms.Close();
					}

					Stream = new MemoryStream(buffer);
				}
				else
				{
					Stream = ms;
				}

				PrepareRead();
			}
		}

		public virtual void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper h = new LTXmlWriterHelper(writer);

			// Compress is written in both modes, but only the inline branch compresses; archive
			// entries receive the stream's bytes unchanged.
			h.WriteAttributeString("Compress", Compress);
			if (String.IsNullOrEmpty(FilenameHint))
			{
				TraceHelper.Assert();
			}

			if (h.IsArchive)
			{
				if (String.IsNullOrEmpty(FilenameHint))
				{
					throw new ArgumentNullException("FilenameHint");
				}

				// If an entry with this name already exists, only a reference to it is written and
				// Stream is neither read nor closed, so serializers sharing a FilenameHint share
				// one entry.
				if (((IArchiveWriter) h.Writer).StreamExists(FilenameHint))
				{
					var relID1 = ((IArchiveWriter) h.Writer).GetRelID(FilenameHint);

					h.WriteRelIDAttribute(relID1);
					h.WriteAttributeString("FilenameHint", FilenameHint);
					return;
				}

				// PrepareWrite runs before the null check so a subclass can supply Stream on
				// demand.
				PrepareWrite();

				if (Stream == null)
				{
					return;
				}

				Stream target = ((IArchiveWriter) h.Writer).GetStream(FilenameHint, FolderType);

				var relID = ((IArchiveWriter) h.Writer).GetRelID(FilenameHint);
				// The relation ID and hint are written even when no target stream is returned.
				h.WriteRelIDAttribute(relID);
				h.WriteAttributeString("FilenameHint", FilenameHint);

				if (target == null)
				{
					return;
				}

				try
				{
					CopyStream.Copy(Stream, target);
				}
				finally
				{
					target.Close();
					// Closing and clearing Stream means a second WriteXml on the same instance
					// writes no content.
					Stream.Close();
					Stream = null;
				}
			}
			else
			{
				PrepareWrite();

				if (Stream == null)
				{
					return;
				}

				try
				{
					byte[] buffer = CopyStream.ToByteArray(Stream);
					if (buffer != null)
					{
						if (Compress)
						{
							buffer = ByteZipper.Compress(buffer);
						}

						// InsertLineBreaks wraps the Base64 text every 76 characters inside the
						// CDATA section.
						h.Writer.WriteCData(Convert.ToBase64String(buffer, Base64FormattingOptions.InsertLineBreaks));
					}
				}
				finally
				{
					Stream.Close();
					Stream = null;
				}
			}
		}
	}
}
