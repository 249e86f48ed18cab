/*
 * Reads a document stored as a System.IO.Packaging zip package. Initialize opens the package
 * read-only over FileStream and then runs the base initialization. Later access goes through
 * GetStream, which maps the fixed names document.xml, app.xml, core.xml and thumb.img to their
 * parts. Any other key is resolved as a relationship ID on the document part. ReadDocProperties
 * parses app.xml and then core.xml into a DocProperties that is cached for later calls, and Close
 * shuts the package, logging any failure, before the base close.
 */
using System;
using System.Linq;
using System.IO;
using System.IO.Packaging;
using System.Globalization;
using BriveVik.Common.Xml;
using BriveVik.Common.Logging;

using Props = BriveVik.Easymap.App.Properties;

namespace BriveVik.Easymap.App.Doc
{
    public abstract class ZipArchiveDocumentStreamReader : ArchiveDocumentStreamReader
    {
        /// <summary>
        /// Set between Initialize and a successful Close; GetStream reads every part through it.
        /// </summary>
        Package m_MainPackage = null;
        DocProperties m_SavedProperties = null;

        protected ZipArchiveDocumentStreamReader(Stream fileStream, string name, string filename)
            : base(fileStream, name, filename)
        {
        }

        protected override void Initialize()
        {
            // FileMode.Open with read access opens the existing package without changing the file.
            this.m_MainPackage = Package.Open(this.FileStream, FileMode.Open, FileAccess.Read);
            base.Initialize();
        }

        public override StreamReader CreateDocumentStreamReader()
        {
            Stream st = GetStream("document.xml");
            return new StreamReader(st);
        }

        public override DocProperties ReadDocProperties()
        {
            // A second call returns the same cached object, so a caller that changes it changes
            // what later callers see.
            if (this.m_SavedProperties != null)
                return this.m_SavedProperties;

            DocProperties props = new DocProperties();
            // app.xml is read first, so a package whose application name lacks easymap fails
            // before core.xml is opened.
            ReadAppProps(props);
            ReadDocProps(props);
            this.m_SavedProperties = props;
            return props;
        }

        private void ReadAppProps(DocProperties props)
        {
            var st = this.GetStream("app.xml");
            // A missing part stream throws at once; once the stream exists, the finally block
            // closes it whatever happens afterwards.
            if (st == null)
                throw new InvalidOperationException();

            try
            {
                EvtaRix rdr = new EvtaRix(st);

                // A part with no first node is rejected before any element is read.
                if (!rdr.Read())
                    throw new InvalidOperationException("Invalid Document");

                LTXmlReaderHelper hlp = new LTXmlReaderHelper(rdr);
                hlp.ReadDelayed("ApplicationName", delegate (string s) { props.AppName = s; });
                string appVer = null;
                hlp.ReadDelayed("AppVersion", delegate (string s) { appVer = s; });
                string embed = null;
                hlp.ReadDelayed("EmbedFiles", delegate (string s) { embed = s; });

                // Callbacks are registered first and ReadElements runs afterwards, so the checks
                // below see the values it delivered.
                hlp.ReadElements();

                // The check is case-insensitive: "My EasyMap" passes, while a missing element
                // leaves AppName null and fails.
                if (props.AppName == null || !props.AppName.ToLower().Contains("easymap"))
                    throw new InvalidOperationException("Invalid Document");
                // System.Version and Boolean.Parse throw on malformed text, so a bad AppVersion or
                // EmbedFiles value aborts the read.
                if (!String.IsNullOrEmpty(appVer))
                    props.AppVersion = new System.Version(appVer);
                if (!String.IsNullOrEmpty(embed))
                    this.EmbedFiles = Boolean.Parse(embed);
            }
            finally
            {
                st.Close();
            }
        }

        /// <summary>
        /// Follows the same pattern for core.xml: title, subject, creator and description use the
        /// dc prefix, the two dates use dcterms, and the remaining fields use bare names.
        /// </summary>
        private void ReadDocProps(DocProperties props)
        {
            var st = this.GetStream("core.xml");
            if (st == null)
                throw new InvalidOperationException();

            try
            {
                EvtaRix rdr = new EvtaRix(st);

                if (!rdr.Read())
                    throw new InvalidOperationException("Invalid Document");

                LTXmlReaderHelper hlp = new LTXmlReaderHelper(rdr);
                hlp.ReadDelayed("dc:title", delegate (string s) { props.DocTitle = s; });
                hlp.ReadDelayed("dc:subject", delegate (string s) { props.DocSubject = s; });
                hlp.ReadDelayed("dc:creator", delegate (string s) { props.DocCreator = s; });
                hlp.ReadDelayed("dc:description", delegate (string s) { props.DocDescription = s; });
                hlp.ReadDelayed("keywords", delegate (string s) { props.DocKeywords = s; });
                hlp.ReadDelayed("category", delegate (string s) { props.DocCategory = s; });
                hlp.ReadDelayed("contentStatus", delegate (string s) { props.DocStatus = s; });
                string rev = null;
                hlp.ReadDelayed("revision", delegate (string s) { rev = s; });
                string ver = null;
                hlp.ReadDelayed("version", delegate (string s) { ver = s; });
                hlp.ReadDelayed("lastModifiedBy", delegate (string s) { props.DocLastModifiedBy = s; });
                string createDate = null;
                hlp.ReadDelayed("dcterms:created", delegate (string s) { createDate = s; });
                string lastModified = null;
                hlp.ReadDelayed("dcterms:modified", delegate (string s) { lastModified = s; });

                hlp.ReadElements();


                // Empty strings become null, so an empty element and a missing one look the same
                // to callers.
                if (String.IsNullOrEmpty(props.DocTitle))
                    props.DocTitle = null;
                if (String.IsNullOrEmpty(props.DocSubject))
                    props.DocSubject = null;
                if (String.IsNullOrEmpty(props.DocCreator))
                    props.DocCreator = null;
                if (String.IsNullOrEmpty(props.DocDescription))
                    props.DocDescription = null;
                if (String.IsNullOrEmpty(props.DocKeywords))
                    props.DocKeywords = null;
                if (String.IsNullOrEmpty(props.DocCategory))
                    props.DocCategory = null;
                if (String.IsNullOrEmpty(props.DocStatus))
                    props.DocStatus = null;
                // Convert.ToInt32 throws on non-numeric text: "3" becomes 3, but "3a" aborts the
                // read.
                if (!String.IsNullOrEmpty(rev))
                    props.DocRevision = Convert.ToInt32(rev);
                if (!String.IsNullOrEmpty(ver))
                    props.DocVersion = new System.Version(ver);
                if (String.IsNullOrEmpty(props.DocLastModifiedBy))
                    props.DocLastModifiedBy = null;
                // AssumeUniversal treats a date without an offset as UTC, and the result comes
                // back converted to local time; the null provider means the current culture
                // governs the format.
                if (!String.IsNullOrEmpty(createDate))
                    props.DocCreated = DateTime.Parse(createDate, null, DateTimeStyles.AssumeUniversal);
                if (!String.IsNullOrEmpty(lastModified))
                    props.DocLastModified = DateTime.Parse(lastModified, null, DateTimeStyles.AssumeUniversal);
            }
            finally
            {
                st.Close();
            }
        }

        public override System.IO.Stream GetStream(string relID)
        {
            // A null or empty key throws ArgumentNullException.
            if (String.IsNullOrEmpty(relID))
                throw new ArgumentNullException();

            // The URI is built from the key with FolderType.Unknown before the switch; the
            // fixed-name branches use it, and the default branch builds its own.
            Uri uri = PackUriHelper.CreatePartUri(new Uri(ZipArchiveDocumentStreamWriter.GetInternalFilenameRaw(relID, FolderType.Unknown()), UriKind.Relative));

            switch (relID)
            {
                case "document.xml":
                    PackagePart doc = m_MainPackage.GetPart(uri);
                    return doc.GetStream();
                case "app.xml":
                    return m_MainPackage.GetPart(uri).GetStream();
                case "core.xml":
                    return m_MainPackage.GetPart(uri).GetStream();
                case "thumb.img":
                    return m_MainPackage.GetPart(uri).GetStream();
                default:
                    // Beziehung aus xml
                    var part = this.m_MainPackage.GetPart(PackUriHelper.CreatePartUri(new Uri(ZipArchiveDocumentStreamWriter.GetInternalFilenameRaw("document.xml", FolderType.Content()), UriKind.Relative)));
                    if (part == null)
                        throw new InvalidOperationException();
                    PackageRelationship rel = part.GetRelationship(relID);
                    // External targets only trip a trace assertion; execution then goes on to look
                    // up the target as a part.
                    if (rel.TargetMode == TargetMode.External)
                        TraceHelper.Assert(false);

                    PackagePart fpart = m_MainPackage.GetPart(rel.TargetUri);
                    if (fpart == null)
                        throw new System.IO.FileNotFoundException(rel.TargetUri.ToString());
                    return fpart.GetStream();
            }
        }

        /// <summary>
        /// Package close errors are logged rather than thrown, so base.Close still runs; the field
        /// is cleared only when the package closed without error.
        /// </summary>
        public override void Close()
        {
            try
            {
                if (this.m_MainPackage != null)
                    this.m_MainPackage.Close();
                this.m_MainPackage = null;
            }
            catch (Exception ex) { TraceHelper.TraceError(ex); }

            base.Close();
        }
    }
}
