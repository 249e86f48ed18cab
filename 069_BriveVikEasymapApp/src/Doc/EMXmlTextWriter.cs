/*
 * Adapts a DocumentStreamWriter to the XML writer base. XML text goes to writer.DocumentWriter,
 * and the wrapper keeps the DocumentStreamWriter to forward archive operations. These cover
 * getting part streams, checking whether a stream exists, writing document properties and
 * resolving relationship IDs. The forwards cast to ArchiveDocumentStreamWriter: IsArchive returns
 * false for any other writer, and WriteDocProperties throws InvalidOperationException.
 */
using System;
using System.IO;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.App.Doc
{
    public class EMXmlTextWriter : LTXmlTextWriter, IArchiveWriter
    {
        DocumentStreamWriter m_DocumentStreamWriter = null;

        public EMXmlTextWriter(DocumentStreamWriter writer)
        : base(writer.DocumentWriter)
        {
            this.m_DocumentStreamWriter = writer;
            if (writer is ArchiveDocumentStreamWriter)
            {
                // EmbedFiles is only switched on here, copied from an archive writer that has it
                // set; for any other writer it keeps the base default.
                if (((ArchiveDocumentStreamWriter)writer).EmbedFiles)
                    this.EmbedFiles = true;
            }
        }

        #region IArchiveWriter Members
        public System.IO.Stream GetStream(string key, FolderType folderType)
        {
            ArchiveDocumentStreamWriter archive = (ArchiveDocumentStreamWriter)m_DocumentStreamWriter;
            return archive.GetStream(key, folderType);
        }

        public bool StreamExists(string key)
        {
            ArchiveDocumentStreamWriter archive = (ArchiveDocumentStreamWriter)m_DocumentStreamWriter;
            return archive.StreamExists(key);
        }

        public bool IsArchive
        {
            get
            {
                if (!(m_DocumentStreamWriter is ArchiveDocumentStreamWriter))
                    return false;
                return ((ArchiveDocumentStreamWriter)m_DocumentStreamWriter).IsArchive;
            }
        }

        public void WriteDocProperties(DocProperties props)
        {
            if (!(m_DocumentStreamWriter is ArchiveDocumentStreamWriter))
                throw new InvalidOperationException();
            ((ArchiveDocumentStreamWriter)m_DocumentStreamWriter).WriteDocProperties(props);
        }

        public string GetRelID(string filename)
        {
            return ((ArchiveDocumentStreamWriter)m_DocumentStreamWriter).GetRelID(filename);
        }
        #endregion
    }
}
