using System;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.Strings;
using BriveVik.Common.Xml;
using BriveVik.Drawing;

namespace BriveVik.Maps.Providers.Browsing
{
    /// <summary>
    /// Struktur mit Metadaten zu einer gefundenen Ebene
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{contentIdDescription}, {description}, {pathBase}, {connectionString}")]
    public class BrowseResult : IXmlSerializable
    {
        #region fields
        /// <summary>
        /// Gibt an, ob die Ebene lizenzpflichtig ist.
        /// </summary>
        public bool licenseRequired = true;

        /// <summary>
        /// Der Typ des Suchergebnisses
        /// </summary>
        public BrowseResultType type;
        /// <summary>
        /// Der Name des Providers, mit dessen Hilfe die Information in ein Ebenen-Object gewandelt werden kann.
        /// </summary>
        public string provider;

        /// <summary>
        /// Der Connection-String, über den die Ebene geöffnet wird.
        /// </summary>
        public string connectionString;

        /// <summary>
        /// Der Dateiname. Fehlt er beim Lesen, wird der DSN-Eintrag des Connection-Strings übernommen.
        /// </summary>
        public string filename;

        /// <summary>
        /// Der Pfadbasisname identifiziert das physische Wurzelverzeichnis, mit dem die 
        /// Datenbank der Ebene beginnt.
        /// </summary>
        public BrowseResultPath pathBase;

        /// <summary>
        /// Der Zeitstand der referenzierten Entität.
        /// </summary>
        public string stand;
        /// <summary>
        /// Die Beschreibung des Inhalts der referenzierten Entität
        /// </summary>
        public string description;
        /// <summary>
        /// Die erweiterte Beschreibung des Inhalts der referenzierten Entität
        /// </summary>
        public string descriptionExt;
        /// <summary>
        /// Die Identifikation des Inhalts der referenzierten Entität (ganze Zahl)
        /// </summary>
        public uint contentId;
        /// <summary>
        /// Is a human representation of the content Id, like "Nr 0/1" or "Grundkarte", plus its entity name: "Nr 0/1 Grundkarte"
        /// </summary>
        public string contentIdDescription;
        /// <summary>
        /// The url to download the medium from
        /// </summary>
        public string downloadUrl;
        /// <summary>
        /// Anzahl der Ebenen - default ist 0
        /// </summary>
        public uint ebenenCount = 0;
        /// <summary>
        /// Index einer Ebene innerhalb eines Mediums - default ist 0
        /// </summary>
        public uint ebene = 0;
        /// <summary>
        /// Der Ebenenname, falls abweichend zum Containernamen (z.B. bei mehreren Ebenen pro Container)
        /// </summary>
        public string ebeneName;
        /// <summary>
        /// Anzahl der Objekte in der Ebene - default ist 0
        /// </summary>
        public uint ebeneEntityCount = 0;
        /// <summary>
        /// Der Stilbibliotheksname, falls abweichend vom Standard-Stilbibliotheksnamen
        /// </summary>
        public string styleName;
        /// <summary>
        /// a special flag to prevent Duplicate checking, e.g. for a special format, which only sets the Label Layer, assuming the presence of other Background Layers
        /// </summary>
        public bool checkDuplicates;
        /// <summary>
        /// A custom factory type
        /// </summary>
        public Type customFactory;
        /// <summary>
        /// Das Format der verzeichneten Ebene, damit das
        /// Bildsymbol für die Liste angezeigt werden kann.
        /// </summary>
        public BrowseResultImageTypes image;

        /// <summary>
        /// Image keys of the entry's tree node (collapsed and expanded), when the browser names its
        /// own images instead of an image type; null means the selector's default image.
        /// </summary>
        public string imageCollapsed;
        public string imageExpanded;
        /// <summary>
        /// Image keys of the Zeitstand (category) node the entry is sorted under.
        /// </summary>
        public string imageZeitstandCollapsed;
        public string imageZeitstandExpanded;

        /// <summary>
        /// The Zeitstand under the name the map selector uses; the same value as stand.
        /// </summary>
        public string zeitstand
        {
            get { return stand; }
            set { stand = value; }
        }

        /// <summary>
        /// Read from "IsAdditionalLayer"; a missing attribute resets it to false.
        /// </summary>
        public bool isAdditionalLayer;
        /// <summary>
        /// A spatial reference for the entire layer
        /// </summary>
        public string boundingBoxProj;

        /// <summary>
        /// The bounding box in WGS 84.
        /// </summary>
        public RectangleF boundingBox = RectangleF.Empty;

        /// <summary>
        /// Indicates whether this <see cref="BrowseResult"/> can act as an origin for <see cref="IPhysicalMap"/> creation.
        /// </summary>
        public bool canCreateNewMap = true;

        #endregion

        #region properties and methods

        public override string ToString()
        {
            return description;
        }
        #endregion

        #region IXmlSerializable

        public void ReadXml(XmlReader rdr)
        {
            InternalReadXmlAttributes(rdr);
        }

        /// <summary>
        /// Internal "Load From Xml" - Routine für deserialisierung
        /// </summary>
        /// <param name="rdr">De:Serialisierungs Handler</param>
        void InternalReadXmlAttributes(XmlReader rdr)
        {
            provider = rdr.GetAttribute("Provider");
            connectionString = rdr.GetAttribute("ConnectionString");
            filename = rdr.GetAttribute("Filename");
            pathBase = BrowseResultPath.FromHttpEncodedString(rdr.GetAttribute("PathBase"));
            description = rdr.GetAttribute("Description");
            descriptionExt = rdr.GetAttribute("DescriptionExt");
            stand = rdr.GetAttribute("Zeitstand");
            // Convert.ToUInt32 maps a missing attribute to 0, so absent numeric attributes read as
            // 0.
            contentId = Convert.ToUInt32(rdr.GetAttribute("ContentID"));
            contentIdDescription = rdr.GetAttribute("ContentIdDescription");
            downloadUrl = rdr.GetAttribute("DownloadUrl");
            ebenenCount = Convert.ToUInt32(rdr.GetAttribute("EbenenCount"));
            ebene = Convert.ToUInt32(rdr.GetAttribute("Ebene"));
            ebeneName = rdr.GetAttribute("EbeneName");
            ebeneEntityCount = Convert.ToUInt32(rdr.GetAttribute("EbeneEntityCount"));
            styleName = rdr.GetAttribute("StyleName");
            // A missing Image attribute falls back to Empty; an unknown name throws.
            image = (BrowseResultImageTypes)Enum.Parse(typeof(BrowseResultImageTypes), rdr.GetAttribute("Image") ?? BrowseResultImageTypes.Empty.ToString());
            var licenseRequiredAttr = rdr.GetAttribute("LicenseRequired");
            // Missing or empty means a license is required, matching the field default.
            licenseRequired = string.IsNullOrEmpty(licenseRequiredAttr) || Convert.ToBoolean(licenseRequiredAttr);

            // This attribute is mandatory: null or an unknown name makes Enum.Parse throw.
            type = (BrowseResultType)Enum.Parse(typeof(BrowseResultType), rdr.GetAttribute("BrowseResultType"));

            var canCreateNewMapAttr = rdr.GetAttribute("CanCreateNewMap");
            if (!string.IsNullOrEmpty(canCreateNewMapAttr))
            {
                canCreateNewMap = Boolean.Parse(canCreateNewMapAttr);
            }
            // The variable is reused for the later flags; a missing CheckDuplicates defaults to
            // true, unlike the field default of false.
            canCreateNewMapAttr = rdr.GetAttribute("CheckDuplicates");
            if (!string.IsNullOrEmpty(canCreateNewMapAttr))
            {
                checkDuplicates = Boolean.Parse(canCreateNewMapAttr);
            }
            else
            {
                checkDuplicates = true;
            }
            canCreateNewMapAttr = rdr.GetAttribute("IsAdditionalLayer");
            if (!string.IsNullOrEmpty(canCreateNewMapAttr))
            {
                isAdditionalLayer = Boolean.Parse(canCreateNewMapAttr);
            }
            else
            {
                isAdditionalLayer = false;
            }
            // Only W is checked; once it exists, N, E and S must all be present and parseable.
            bool bbAttrs = rdr.GetAttribute("BoundingBoxWgs84_W") != null;
            if (bbAttrs)
            {
                // Parsing uses the current culture, as does writing, so files only round-trip
                // between matching cultures.
                var left = float.Parse(rdr.GetAttribute("BoundingBoxWgs84_W"));
                var top = float.Parse(rdr.GetAttribute("BoundingBoxWgs84_N"));
                var right = float.Parse(rdr.GetAttribute("BoundingBoxWgs84_E"));
                var bottom = float.Parse(rdr.GetAttribute("BoundingBoxWgs84_S"));
                // North is passed as top; e.g. W=5, N=55, E=15, S=47 gives width 10 and height -8.
                boundingBox = RectangleF.FromLTRB(left, top, right, bottom);
            }
            else
            {
                boundingBox = RectangleF.Empty;
            }
            boundingBoxProj = rdr.GetAttribute("BoundingBoxProj");

            // The DSN fallback runs last, after connectionString has been read.
            if (filename == null && connectionString != null)
            {
                var cs = ConnectionStringParser.Parse(connectionString);
                if (ArgumentParser.TryGetFirstValue(cs, "DSN", out var dsn)) { filename = dsn; }
            }
        }

        /// <summary>
        /// Schreibt Attribute in den XML-Eintrag... - Routine für die Serialisierung
        /// </summary>
        /// <param name="wr">Eine Instanz des XmlWriters</param>
        public void WriteXml(XmlWriter wr)
        {
            wr.WriteStartElement("BrowseResult");
            InternalWriteXmlAttributes(wr);
            wr.WriteEndElement();
        }

        /// <summary>
        /// Schreibt Attribute in den XML-Eintrag... - Routine für die Serialisierung
        /// </summary>
        /// <param name="wr">Eine Instanz des XmlWriters</param>
        void InternalWriteXmlAttributes(XmlWriter wr)
        {
            wr.WriteAttributeString("Provider", provider);
            wr.WriteAttributeString("ConnectionString", connectionString);
            wr.WriteAttributeString("Filename", filename);
            // Read from pathBase unconditionally, which assumes a BrowseResultPath value is always
            // set.
            if (pathBase.HttpEncodedString != null)
            {
                wr.WriteAttributeString("PathBase", pathBase.HttpEncodedString);
            }
            wr.WriteAttributeString("Description", description);
            wr.WriteAttributeString("DescriptionExt", descriptionExt);
            wr.WriteAttributeString("Zeitstand", stand);
            wr.WriteAttributeString("ContentID", contentId.ToString());
            wr.WriteAttributeString("ContentIdDescription", contentIdDescription);
            if (!string.IsNullOrEmpty(downloadUrl))
            {
                wr.WriteAttributeString("DownloadUrl", downloadUrl);
            }
            wr.WriteAttributeString("EbenenCount", ebenenCount.ToString());
            if (!String.IsNullOrEmpty(ebeneName))
            { wr.WriteAttributeString("EbeneName", ebeneName); }
            if (!String.IsNullOrEmpty(styleName))
            { wr.WriteAttributeString("StyleName", styleName); }
            wr.WriteAttributeString("Ebene", ebene.ToString());
            wr.WriteAttributeString("EbeneEntityCount", ebeneEntityCount.ToString());
            wr.WriteAttributeString("Image", image.ToString());
            wr.WriteAttributeString("BrowseResultType", type.ToString());
            wr.WriteAttributeString("LicenseRequired", licenseRequired.ToString());
            wr.WriteAttributeString("CanCreateNewMap", canCreateNewMap.ToString());
            wr.WriteAttributeString("CheckDuplicates", checkDuplicates.ToString());
            wr.WriteAttributeString("IsAdditionalLayer", isAdditionalLayer.ToString());
            // Empty boxes are omitted, so reading back yields RectangleF.Empty again.
            if (!boundingBox.IsEmpty)
            {
                wr.WriteAttributeString("BoundingBoxWgs84_W", boundingBox.Left.ToString());
                wr.WriteAttributeString("BoundingBoxWgs84_N", boundingBox.Top.ToString());
                wr.WriteAttributeString("BoundingBoxWgs84_E", boundingBox.Right.ToString());
                wr.WriteAttributeString("BoundingBoxWgs84_S", boundingBox.Bottom.ToString());
            }
            if (boundingBoxProj != null)
            {
                wr.WriteAttributeString("BoundingBoxProj", boundingBoxProj);
            }
        }

        XmlSchema IXmlSerializable.GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper rhlp = new LTXmlReaderHelper(reader);
            // Attributes must be read before ReadElements moves the reader off the start element.
            InternalReadXmlAttributes(rhlp.Reader);
            rhlp.ReadElements(null);
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            var whlp = new LTXmlWriterHelper(writer);
            // Writes a "Test" attribute that ReadXml never reads.
            whlp.WriteAttributeString("Test", "123");
            InternalWriteXmlAttributes(whlp.Writer);
        }
        #endregion
    }
}
