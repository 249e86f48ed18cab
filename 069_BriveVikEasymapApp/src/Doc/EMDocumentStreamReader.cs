using System;
using System.IO;
using BriveVik.Common.IO;

using Props = BriveVik.Easymap.App.Properties;

namespace BriveVik.Easymap.App.Doc
{
    /// <summary>
    /// Reads a project file (.empx zip package, gzip or plain XML). Holds the opened file stream;
    /// a document that takes the stream over sets CloseFileStream to false so the file stays
    /// locked against other writers while the document is open.
    /// </summary>
    public abstract class EMDocumentStreamReader : IDisposable
    {
        private bool m_Closed;

        protected EMDocumentStreamReader(Stream fileStream, string name, string filename)
        {
            FileStream = fileStream;
            Name = name;
            Filename = filename;
            CloseFileStream = true;
            IsRemote = !string.IsNullOrEmpty(filename) && !UrlPath.IsLocal(filename);
            ReadOnly = !string.IsNullOrEmpty(filename) && !IsRemote && File.Exists(filename)
                && (File.GetAttributes(filename) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
            Initialize();
        }

        /// <summary>
        /// Called once by the constructor after the stream is set; archive readers open the
        /// package here.
        /// </summary>
        protected virtual void Initialize()
        {
        }

        /// <summary>
        /// Name of the document (display name, or the file name).
        /// </summary>
        public string Name { get; private set; }

        public string Filename { get; private set; }

        public Stream FileStream { get; private set; }

        /// <summary>
        /// Whether Close also closes the file stream (true unless a document took it over).
        /// </summary>
        public bool CloseFileStream { get; set; }

        /// <summary>
        /// The file carries the read-only attribute.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// The file is not on a local path (network or cloud address).
        /// </summary>
        public bool IsRemote { get; set; }

        /// <summary>
        /// The file is a restored autosave copy.
        /// </summary>
        public bool IsRestored { get; set; }

        public virtual bool IsArchive => false;

        /// <summary>
        /// Returns a reader over the XML of the document, from its beginning.
        /// </summary>
        public abstract StreamReader CreateDocumentStreamReader();

        public virtual void Close()
        {
            if (m_Closed)
                return;
            m_Closed = true;
            if (CloseFileStream && FileStream != null)
            {
                FileStream.Close();
            }
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>
        /// Opens the moniker's file for reading (others may read it too) and returns the reader
        /// that fits its content.
        /// </summary>
        public static EMDocumentStreamReader CreateReader(IFileMoniker moniker)
        {
            if (moniker == null || string.IsNullOrEmpty(moniker.Filename))
                throw new ArgumentNullException(nameof(moniker));

            string name = moniker.Name ?? moniker.Filename;
            Stream st = new FileStream(moniker.Filename, FileMode.Open, FileAccess.Read, FileShare.Read);
            return CreateReader(st, name, moniker.Filename);
        }

        /// <summary>
        /// Chooses the reader from the first bytes: "PK" is a zip package, 1F 8B is gzip, anything
        /// else is read as plain XML. The stream is closed when no reader can be made.
        /// </summary>
        internal static EMDocumentStreamReader CreateReader(Stream st, string name, string filename)
        {
            try
            {
                if (st == null || !st.CanRead || !st.CanSeek)
                    throw new InvalidOperationException(string.Format(Props.Resources.ErrOpenProject, name));

                byte[] head = new byte[2];
                int read = st.Read(head, 0, 2);
                st.Seek(0, SeekOrigin.Begin);

                if (read == 2 && head[0] == (byte)'P' && head[1] == (byte)'K')
                    return EMZipArchiveDocumentStreamReader.Create(st, name, filename);
                if (read == 2 && head[0] == 0x1F && head[1] == 0x8B)
                    return GZipDocumentStreamReader.Create(st, name, filename);
                return RawXMLDocumentStreamReader.Create(st, name, filename);
            }
            catch
            {
                st?.Dispose();
                throw;
            }
        }

        /// <summary>
        /// True when the file can be opened for writing now (not read-only, not locked by another
        /// process).
        /// </summary>
        public static bool IsFileWriteable(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                return false;
            if (!File.Exists(filename))
                return true;
            if ((File.GetAttributes(filename) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                return false;
            try
            {
                using (new FileStream(filename, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// True for a file below the temporary folder of the user (such files are not offered
        /// again as the last project).
        /// </summary>
        public static bool IsTempFile(string filename)
        {
            if (string.IsNullOrEmpty(filename) || !UrlPath.IsLocal(filename))
                return false;
            try
            {
                string temp = Path.GetFullPath(Path.GetTempPath()).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(filename);
                return full.StartsWith(temp, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Reader of a package that holds the document XML with its files and properties as parts.
    /// </summary>
    public abstract class ArchiveDocumentStreamReader : EMDocumentStreamReader
    {
        protected ArchiveDocumentStreamReader(Stream fileStream, string name, string filename)
            : base(fileStream, name, filename)
        {
        }

        /// <summary>
        /// Initialization reads the package properties, which also tells whether files are
        /// embedded; a package of another application is rejected here.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            ReadDocProperties();
        }

        /// <summary>
        /// Files referenced by the document are stored inside the package.
        /// </summary>
        public bool EmbedFiles { get; set; }

        public override bool IsArchive => true;

        /// <summary>
        /// Stream of a part, by fixed name (document.xml, app.xml, core.xml, thumb.img) or by
        /// relationship id.
        /// </summary>
        public abstract Stream GetStream(string relID);

        public abstract BriveVik.Common.Xml.DocProperties ReadDocProperties();
    }
}
