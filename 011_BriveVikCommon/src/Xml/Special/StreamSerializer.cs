/*
 * Writes a stream's content as Base64 element text, GZip-compressing it into a memory buffer first
 * when Compress is set; reading is not supported. The source stream is rewound when seekable but
 * not closed.
 */
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;


namespace BriveVik.Common.Xml.Special
{
	public class StreamSerializer : IXmlSerializable
	{
		public StreamSerializer()
		{
			Compress = true;
		}

		public Stream Stream { get; set; }

		public bool Compress { get; set; }

		public XmlSchema GetSchema()
		{
			return null;
		}

		public virtual void ReadXml(XmlReader reader)
		{
			throw new System.NotImplementedException();
		}

		public virtual void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper h = new LTXmlWriterHelper(writer);

			h.WriteAttributeString("Compress", Compress);

			if (Stream == null)
			{
				return;
			}

			Stream s = Stream;

			if (Compress && s.CanRead)
			{
				if (s.CanSeek)
				{
					s.Seek(0, SeekOrigin.Begin);
				}

				var compressed = new MemoryStream();
				// leaveOpen is true so disposing the GZipStream flushes the compressed data
				// without closing the buffer that is read next.
				using (var zip = new GZipStream(compressed, CompressionMode.Compress, true))
				{
					s.CopyTo(zip);
				}

				s = compressed;
			}

			if (!s.CanRead)
			{
				return;
			}

			if (s.CanSeek)
			{
				s.Seek(0, SeekOrigin.Begin);
			}

			var buffer = new byte[4096];
			int l;
			do
			{
				// The loop ends after a read returns 0, and that last WriteBase64 call writes no
				// bytes.
				l = s.Read(buffer, 0, 4096);
				h.Writer.WriteBase64(buffer, 0, l);
			} while (l > 0);
		}
	}
}
