/*
 * Writes an uncompressed XML document through a StreamWriter, either on a given writable stream or
 * on a file opened by CreateDefaultFileStreamWriter; the filename overload also records the
 * filename.
 */
using System;
using System.IO;
using System.IO.Compression;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.App.Doc
{
    public class RawXMLDocumentStreamWriter : DocumentStreamWriter
    {
        private RawXMLDocumentStreamWriter()
        {
        }
        public static RawXMLDocumentStreamWriter Create(Stream st)
        {
            if (!st.CanWrite)
                throw new InvalidOperationException("Der Stream kann nicht geschrieben werden!");

            var writer = new RawXMLDocumentStreamWriter();
            // StreamWriter's default encoding is UTF-8 without a byte order mark, which the raw
            // reader's UTF-8 default reads correctly.
            writer.DocumentWriter = new StreamWriter(st);
            return writer;
        }
        public static RawXMLDocumentStreamWriter Create(string filename)
        {
            var rdr = RawXMLDocumentStreamWriter.Create(DocumentStreamWriter.CreateDefaultFileStreamWriter(filename));
            rdr.Filename = filename;
            return rdr;
        }
    }
}
