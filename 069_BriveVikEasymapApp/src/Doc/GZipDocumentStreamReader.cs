/*
 * Reads a gzip-compressed document and never reports itself as an archive. Create checks that the
 * stream is present, readable and seekable. Each call to CreateDocumentStreamReader rewinds the
 * stream and returns a text reader that decompresses it.
 */
using System;
using System.IO;
using System.IO.Compression;

using Props = BriveVik.Easymap.App.Properties;

namespace BriveVik.Easymap.App.Doc
{
    public class GZipDocumentStreamReader : EMDocumentStreamReader
    {
        protected GZipDocumentStreamReader(Stream fileStream, string name, string filename)
            : base(fileStream, name, filename)
        {
        }
        internal static GZipDocumentStreamReader Create(Stream st, string name, string filename)
        {
            if (st == null || !st.CanRead || !st.CanSeek)
                throw new InvalidOperationException(String.Format(Props.Resources.ErrOpenProject, name));

            GZipDocumentStreamReader rdr = new GZipDocumentStreamReader(st, name, filename);
            return rdr;
        }

        public override bool IsArchive { get { return false; } }

        public override StreamReader CreateDocumentStreamReader()
        {
            this.FileStream.Position = 0;
            // The true argument leaves FileStream open when the returned reader is disposed, so
            // the owner keeps the stream for later rereads and progress queries.
            return new StreamReader(new GZipStream(FileStream, CompressionMode.Decompress, true));
        }
    }
}
