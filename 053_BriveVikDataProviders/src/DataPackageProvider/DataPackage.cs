/*
 * Metadata of one data package as read from a package file with XmlSerializer: Description is a
 * child element and every other property is an attribute. Filename and TermsOfUse are stored
 * relative to the package file.
 */
using System;
using System.Xml.Serialization;

namespace BriveVik.Data.Providers.DataPackageProvider
{
    public class DataPackage
    {
        [XmlAttribute()]
        public string Language { get; set; }
        [XmlAttribute()]
        public string Title { get; set; }
        [XmlElement()]
        public string Description { get; set; }
        [XmlAttribute()]
        public DateTime Created { get; set; }
        [XmlAttribute()]
        public string Filename { get; set; }
        [XmlAttribute()]
        public string Tablename { get; set; }
        [XmlAttribute()]
        public string PrimaryKeyColumn { get; set; }
        [XmlAttribute()]
        public string TermsOfUse { get; set; }
    }
}
