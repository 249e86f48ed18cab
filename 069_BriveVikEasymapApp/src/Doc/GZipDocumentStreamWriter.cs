/*
 * Writes a gzip-compressed document. Create wraps a writable stream in a compressing GZipStream
 * with a StreamWriter on top, or first opens a file in the filename overload. BaseStream exposes
 * the stream beneath the compression.
 */
using System;
using System.IO;
using System.IO.Compression;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.App.Doc
{
    public class GZipDocumentStreamWriter : DocumentStreamWriter
    {
        private GZipDocumentStreamWriter()
        {
        }
        public static GZipDocumentStreamWriter Create(Stream st)
        {
            if (!st.CanWrite)
                throw new InvalidOperationException("Der Stream kann nicht geschrieben werden!");

            GZipDocumentStreamWriter writer = new GZipDocumentStreamWriter();
            // No leaveOpen flag is passed, so disposing this writer chain also closes st.
            writer.DocumentWriter = new StreamWriter(new GZipStream(st, CompressionMode.Compress));
            return writer;
        }
        public static GZipDocumentStreamWriter Create(string filename)
        {
            var rdr = GZipDocumentStreamWriter.Create(DocumentStreamWriter.CreateDefaultFileStreamWriter(filename));
            rdr.Filename = filename;
            return rdr;
        }
        public override Stream BaseStream
        {
            get
            {
                // Assumes the base stream is the GZipStream set up in Create, and returns the
                // stream that GZipStream wraps.
                return ((GZipStream)base.BaseStream).BaseStream;
            }
        }
    }
}
