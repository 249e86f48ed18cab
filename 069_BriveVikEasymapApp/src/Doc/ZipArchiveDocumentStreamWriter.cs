/*
 * Writes a project into an Open Packaging Conventions zip on the given stream. The constructor
 * creates the document part and a package relationship pointing to it, and hands its stream out as
 * DocumentWriter. GetStream creates one part per referenced file and a relationship from the
 * document part to it. The relationship IDs are kept by key so that GetRelID can return them while
 * the document XML is written. WriteDocProperties fills the two property parts. Close must come
 * last: it closes the base writer, writes default properties if none were written, then closes the
 * package and finally the stream.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Text;
using System.Xml;
using BriveVik.Common.Xml;

namespace BriveVik.Easymap.App.Doc
{
    /// <summary>
    /// Writes a project as zip package (.empx): content/document.xml holds the document, the
    /// files it references are parts below resources/ with a relationship from the document part,
    /// docProps/app.xml and docProps/core.xml hold the properties. ZipArchiveDocumentStreamReader
    /// reads this layout.
    /// </summary>
    public abstract class ZipArchiveDocumentStreamWriter : ArchiveDocumentStreamWriter
    {
        private const string DocumentPartName = "document.xml";
        private const string XmlContentType = "text/xml";
        private const string BinaryContentType = "application/octet-stream";
        /// <summary>
        /// These relationship type strings are identifiers compared as text inside the package;
        /// nothing is fetched from them.
        /// </summary>
        private const string FileRelationshipType = "http://schemas.brivevik.de/easymap/relationships/file";
        private const string DocumentRelationshipType = "http://schemas.brivevik.de/easymap/relationships/document";
        private const string NsDc = "http://purl.org/dc/elements/1.1/";
        private const string NsDcTerms = "http://purl.org/dc/terms/";
        private const string NsCore = "http://schemas.openxmlformats.org/package/2006/metadata/core-properties";

        private readonly Stream m_FileStream;
        private Package m_Package;
        private PackagePart m_DocumentPart;
        /// <summary>
        /// Maps a caller's key, compared ignoring case, to the relationship ID created for it. Its
        /// count also numbers the next ID.
        /// </summary>
        private readonly Dictionary<string, string> m_RelIDs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Set by WriteDocProperties. Close writes default properties while it is still false.
        /// </summary>
        private bool m_PropertiesWritten;
        /// <summary>
        /// Makes Close run once; a second call returns at once.
        /// </summary>
        private bool m_Closed;

        protected ZipArchiveDocumentStreamWriter(Stream st)
        {
            if (st == null)
                throw new ArgumentNullException(nameof(st));
            // The package is opened read-write on this stream, which needs both writing and
            // seeking.
            if (!st.CanWrite || !st.CanSeek)
                throw new InvalidOperationException("Der Stream kann nicht geschrieben werden!");

            m_FileStream = st;
            LowBlobCompression = true;
            // FileMode.Create starts an empty package, replacing what the stream held.
            m_Package = Package.Open(st, FileMode.Create, FileAccess.ReadWrite);
            // The document part gets an absolute part name under the Content folder.
            Uri docUri = CreatePartUri(GetInternalFilenameRaw(DocumentPartName, FolderType.Content()));
            m_DocumentPart = m_Package.CreatePart(docUri, XmlContentType, CompressionOption.Normal);
            // A package-level relationship lets a reader find the document part by its type rather
            // than by its path.
            m_Package.CreateRelationship(docUri, TargetMode.Internal, DocumentRelationshipType);
            // UTF8Encoding(false) writes the document without a byte-order mark.
            DocumentWriter = new StreamWriter(m_DocumentPart.GetStream(FileMode.Create, FileAccess.Write), new UTF8Encoding(false));
        }

        /// <summary>
        /// True (the default) stores embedded files with fast, low compression; false compresses
        /// them fully.
        /// </summary>
        public bool LowBlobCompression { get; set; }

        public override Stream BaseStream => m_FileStream;

        /// <summary>
        /// Path of a part inside the package. Without a folder the fixed parts go to their own
        /// places (document.xml to content/, app.xml and core.xml to docProps/, thumb.img to
        /// resources/media/); other files go to resources/other/.
        /// </summary>
        public static string GetInternalFilenameRaw(string filename, FolderType folderType)
        {
            if (string.IsNullOrEmpty(filename))
                throw new ArgumentNullException(nameof(filename));

            // Backslashes become slashes and trailing slashes are dropped, so only the last
            // segment is kept. "maps\north\a b.tif" gives "a b.tif", which is escaped to
            // "a%20b.tif" below.
            string name = Path.GetFileName(filename.Replace('\\', '/').TrimEnd('/'));
            string folder = folderType?.Folder;
            if (folder == null)
            {
                // The name picks the folder only when the caller gives none; the match ignores
                // case.
                switch (name.ToLowerInvariant())
                {
                    case "document.xml":
                        folder = FolderType.Content().Folder;
                        break;
                    case "app.xml":
                    case "core.xml":
                        folder = "docProps/";
                        break;
                    case "thumb.img":
                        folder = FolderType.Media().Folder;
                        break;
                    default:
                        folder = FolderType.Other().Folder;
                        break;
                }
            }
            // Folders end in "/" (as "docProps/"), so plain concatenation forms the path. Escaping
            // keeps spaces and '#' valid in a part URI.
            return folder + Uri.EscapeDataString(name);
        }

        private static Uri CreatePartUri(string internalName)
        {
            // Turns the relative path into an absolute part name that starts with '/'.
            return PackUriHelper.CreatePartUri(new Uri(internalName, UriKind.Relative));
        }

        public override Stream GetStream(string key, FolderType folderType)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException(nameof(key));

            string internalName = GetInternalFilenameRaw(key, folderType);
            Uri uri = CreatePartUri(internalName);
            // The compression is fixed when a part is created, so changing LowBlobCompression
            // affects only parts created afterwards.
            CompressionOption compression = LowBlobCompression ? CompressionOption.SuperFast : CompressionOption.Normal;

            PackagePart part;
            if (m_Package.PartExists(uri))
            {
                // The same name twice: a fixed part (thumbnail) is replaced, another file gets a
                // numbered name of its own.
                if (m_RelIDs.ContainsKey(key))
                {
                    // A key seen before reuses the existing part. FileMode.Create truncates it, so
                    // the new content replaces the old, and no second relationship is added.
                    part = m_Package.GetPart(uri);
                    return part.GetStream(FileMode.Create, FileAccess.Write);
                }
                // A different key that maps to a taken name gets the first free numbered name:
                // "a.tif" is followed by "a_1.tif", then "a_2.tif".
                string ext = Path.GetExtension(internalName);
                string stem = internalName.Substring(0, internalName.Length - ext.Length);
                int n = 1;
                do
                {
                    uri = CreatePartUri(stem + "_" + n.ToString(CultureInfo.InvariantCulture) + ext);
                    n++;
                }
                while (m_Package.PartExists(uri));
            }
            part = m_Package.CreatePart(uri, BinaryContentType, compression);

            // The ID comes from the number of keys already recorded, so the third new key gets
            // "R3".
            string relID = "R" + (m_RelIDs.Count + 1).ToString(CultureInfo.InvariantCulture);
            // This relationship lets the document XML refer to the file by its ID instead of by
            // its part path.
            m_DocumentPart.CreateRelationship(uri, TargetMode.Internal, FileRelationshipType, relID);
            m_RelIDs[key] = relID;
            return part.GetStream(FileMode.Create, FileAccess.Write);
        }

        public override bool StreamExists(string key)
        {
            // Only keys that went through GetStream count; the document part and the property
            // parts are not recorded here.
            return !string.IsNullOrEmpty(key) && m_RelIDs.ContainsKey(key);
        }

        public override string GetRelID(string filename)
        {
            if (string.IsNullOrEmpty(filename))
                throw new ArgumentNullException(nameof(filename));
            string relID;
            // An unknown file raises an exception instead of producing an ID that points to
            // nothing.
            if (!m_RelIDs.TryGetValue(filename, out relID))
                throw new InvalidOperationException("Keine Datei im Archiv: " + filename);
            return relID;
        }

        /// <summary>
        /// Writes docProps/app.xml (application, version, whether files are embedded) and
        /// docProps/core.xml (title, author, dates ...).
        /// </summary>
        public override void WriteDocProperties(DocProperties props)
        {
            if (props == null)
                throw new ArgumentNullException(nameof(props));

            // app.xml has no namespace. Properties whose value is null are left out by
            // WriteElement.
            WritePropertiesPart("app.xml", w =>
            {
                w.WriteStartElement("Properties");
                WriteElement(w, null, "ApplicationName", props.AppName);
                WriteElement(w, null, "AppVersion", props.AppVersion?.ToString());
                WriteElement(w, null, "EmbedFiles", EmbedFiles ? "true" : "false");
                w.WriteEndElement();
            });

            WritePropertiesPart("core.xml", w =>
            {
                // The root is in the core-properties namespace. Declaring the dc and dcterms
                // prefixes on the root lets the child elements below use them.
                w.WriteStartElement("coreProperties", NsCore);
                w.WriteAttributeString("xmlns", "dc", null, NsDc);
                w.WriteAttributeString("xmlns", "dcterms", null, NsDcTerms);
                WriteElement(w, NsDc, "dc:title", props.DocTitle);
                WriteElement(w, NsDc, "dc:subject", props.DocSubject);
                WriteElement(w, NsDc, "dc:creator", props.DocCreator);
                WriteElement(w, NsDc, "dc:description", props.DocDescription);
                WriteElement(w, NsCore, "keywords", props.DocKeywords);
                WriteElement(w, NsCore, "category", props.DocCategory);
                WriteElement(w, NsCore, "contentStatus", props.DocStatus);
                // The revision number is always written, even when it is 0.
                WriteElement(w, NsCore, "revision", props.DocRevision.ToString(CultureInfo.InvariantCulture));
                WriteElement(w, NsCore, "version", props.DocVersion?.ToString());
                WriteElement(w, NsCore, "lastModifiedBy", props.DocLastModifiedBy);
                // A default DateTime counts as unset and is left out. Other times are converted to
                // UTC and written as yyyy-MM-ddTHH:mm:ssZ.
                if (props.DocCreated != default(DateTime))
                    WriteElement(w, NsDcTerms, "dcterms:created", props.DocCreated.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
                if (props.DocLastModified != default(DateTime))
                    WriteElement(w, NsDcTerms, "dcterms:modified", props.DocLastModified.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture));
                w.WriteEndElement();
            });
            m_PropertiesWritten = true;
        }

        private static void WriteElement(XmlWriter w, string ns, string qualifiedName, string value)
        {
            // A null value leaves the element out, while an empty string writes an empty element.
            if (value == null)
                return;
            // "dc:title" splits into prefix "dc" and local name "title". Requiring colon > 0 makes
            // a leading colon count as no prefix.
            int colon = qualifiedName.IndexOf(':');
            if (colon > 0)
                w.WriteElementString(qualifiedName.Substring(0, colon), qualifiedName.Substring(colon + 1), ns, value);
            else if (ns != null)
                w.WriteElementString(qualifiedName, ns, value);
            else
                w.WriteElementString(qualifiedName, value);
        }

        private void WritePropertiesPart(string name, Action<XmlWriter> write)
        {
            // An existing part is reused and truncated, so a second WriteDocProperties call leaves
            // only the latest content.
            Uri uri = CreatePartUri(GetInternalFilenameRaw(name, FolderType.Unknown()));
            PackagePart part = m_Package.PartExists(uri)
                ? m_Package.GetPart(uri)
                : m_Package.CreatePart(uri, XmlContentType, CompressionOption.Normal);
            // No XML declaration: the reader expects the first node to be the root element.
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true, Encoding = new UTF8Encoding(false) };
            using (Stream st = part.GetStream(FileMode.Create, FileAccess.Write))
            using (XmlWriter w = XmlWriter.Create(st, settings))
            {
                write(w);
            }
        }

        /// <summary>
        /// Finishes the document part, writes default properties when the document wrote none
        /// (the reader requires them), and closes the package and the file.
        /// </summary>
        public override void Close()
        {
            // m_Closed is set before any work, so a Close that failed part-way is not run again.
            if (m_Closed)
                return;
            m_Closed = true;
            try
            {
                // The package must still be open here for the default properties below to be
                // written into it.
                base.Close();
                if (!m_PropertiesWritten)
                {
                    // The defaults give the application name and version, and the current time as
                    // both creation and modification time.
                    WriteDocProperties(new DocProperties
                    {
                        AppName = "EasyMap",
                        AppVersion = EMApplication.AppVersion,
                        DocCreated = DateTime.Now,
                        DocLastModified = DateTime.Now,
                    });
                }
                // Closing the package writes its parts to the stream.
                m_Package.Close();
                m_Package = null;
            }
            finally
            {
                // Runs in finally, so the file stream is closed even when closing the package
                // throws.
                m_FileStream.Close();
            }
        }
    }
}
