using System;
using System.IO;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.App.Doc
{
    /// <summary>
    /// Writes a project file. The document XML goes to DocumentWriter; the subclasses decide
    /// whether that is the file itself (plain XML), a gzip stream or a part of a zip package.
    /// </summary>
    public abstract class DocumentStreamWriter : IDisposable
    {
        private bool m_Closed;

        /// <summary>
        /// Text writer of the document XML.
        /// </summary>
        public StreamWriter DocumentWriter { get; protected set; }

        /// <summary>
        /// File written, when the writer was created for a file.
        /// </summary>
        public string Filename { get; set; }

        /// <summary>
        /// Stream under the document writer.
        /// </summary>
        public virtual Stream BaseStream => DocumentWriter?.BaseStream;

        /// <summary>
        /// Creates (or replaces) the file and opens it for exclusive writing; it is also readable
        /// and seekable, which the zip package needs.
        /// </summary>
        public static Stream CreateDefaultFileStreamWriter(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                throw new ArgumentNullException(nameof(filename));
            return new FileStream(filename, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
        }

        /// <summary>
        /// Flushes and closes the document writer and with it the file.
        /// </summary>
        public virtual void Close()
        {
            if (m_Closed)
                return;
            m_Closed = true;
            if (DocumentWriter != null)
            {
                DocumentWriter.Flush();
                DocumentWriter.Close();
            }
        }

        public void Dispose()
        {
            Close();
        }
    }

    /// <summary>
    /// Writer of a package: besides the document XML it stores files (images, tables, maps) as
    /// parts referenced from the document by relationship id, and the package properties.
    /// </summary>
    public abstract class ArchiveDocumentStreamWriter : DocumentStreamWriter
    {
        /// <summary>
        /// Files referenced by the document are stored inside the package.
        /// </summary>
        public bool EmbedFiles { get; set; }

        public virtual bool IsArchive => true;

        /// <summary>
        /// Creates the part for a file and returns its stream to write to.
        /// </summary>
        public abstract Stream GetStream(string key, FolderType folderType);

        /// <summary>
        /// Whether a part for the key was already written.
        /// </summary>
        public abstract bool StreamExists(string key);

        /// <summary>
        /// Relationship id under which the document refers to the part of the file.
        /// </summary>
        public abstract string GetRelID(string filename);

        public abstract void WriteDocProperties(DocProperties props);
    }
}
