/*
 * Reads an uncompressed XML document and never reports itself as an archive. Create checks that
 * the stream is present, readable and seekable. CreateDocumentStreamReader rewinds the stream on
 * every call and reads it as text.
 */
using System;
using System.Text;
using System.IO;
using System.IO.Compression;

using Props = BriveVik.Easymap.App.Properties;

namespace BriveVik.Easymap.App.Doc
{
    public class RawXMLDocumentStreamReader : EMDocumentStreamReader
    {
        protected RawXMLDocumentStreamReader(Stream fileStream, string name, string filename)
            : base(fileStream, name, filename)
        {
        }
        internal static RawXMLDocumentStreamReader Create(Stream st, string name, string filename)
        {
            if (st == null || !st.CanRead || !st.CanSeek)
                throw new InvalidOperationException(String.Format(Props.Resources.ErrOpenProject, name));

            RawXMLDocumentStreamReader rdr = new RawXMLDocumentStreamReader(st, name, filename);
            return rdr;
        }

        public override bool IsArchive { get { return false; } }

        public override StreamReader CreateDocumentStreamReader()
        {
            this.FileStream.Position = 0;
            // UTF-8 is the default, but a byte order mark overrides it; with leaveOpen true,
            // FileStream stays open after the reader is disposed.
            return new StreamReader(this.FileStream, Encoding.UTF8, true, 1024, true);
        }
    }
}
