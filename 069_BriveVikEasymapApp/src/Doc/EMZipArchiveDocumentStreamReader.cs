/*
 * Builds the application's zip-package reader, with all reading logic coming from
 * ZipArchiveDocumentStreamReader. Create refuses a stream that is null, unreadable or unseekable,
 * throwing an InvalidOperationException whose message is formatted from the ErrOpenProject
 * resource and the name.
 */
using System;
using System.IO;
using System.IO.Packaging;
using BriveVik.Common.Xml;

using Props = BriveVik.Easymap.App.Properties;

namespace BriveVik.Easymap.App.Doc
{
    public class EMZipArchiveDocumentStreamReader : ZipArchiveDocumentStreamReader
    {
        /// <summary>
        /// Protected, so instances come from Create, which validates the stream first.
        /// </summary>
        protected EMZipArchiveDocumentStreamReader(Stream st, string name, string filename)
        : base(st, name, filename)
        {
        }

        internal static EMZipArchiveDocumentStreamReader Create(Stream st, string name, string filename)
        {
            if (st == null || !st.CanRead || !st.CanSeek)
                throw new InvalidOperationException(String.Format(Props.Resources.ErrOpenProject, name));

            EMZipArchiveDocumentStreamReader rdr = new EMZipArchiveDocumentStreamReader(st, name, filename);
            return rdr;
        }
    }
}
