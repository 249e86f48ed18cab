/*
 * Builds the zip-package writer for a file: Create opens the file through
 * DocumentStreamWriter.CreateDefaultFileStreamWriter and records the filename on the writer.
 */
using System.IO;
using System.IO.Packaging;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.App.Doc
{
    public class EMZipArchiveDocumentStreamWriter : ZipArchiveDocumentStreamWriter
    {
        /// <summary>
        /// Protected, so callers go through Create, which also sets Filename.
        /// </summary>
        protected EMZipArchiveDocumentStreamWriter(Stream st)
        : base(st)
        {
        }
        public static EMZipArchiveDocumentStreamWriter Create(string filename)
        {
            Stream st = DocumentStreamWriter.CreateDefaultFileStreamWriter(filename);
            var rdr = new EMZipArchiveDocumentStreamWriter(st);
            rdr.Filename = filename;
            return rdr;
        }
    }
}
