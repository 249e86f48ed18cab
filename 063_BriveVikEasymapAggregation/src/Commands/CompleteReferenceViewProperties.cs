using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Providers;

namespace BriveVik.Easymap.Aggregation.Commands
{
    /// <summary>
    /// Einstellungen der vollständigen Zuordnungstabelle: die Struktur, für deren Bausteine die
    /// Zuordnungen aller übergeordneten Ebenen gezeigt werden (über ihren Namen im Dokument).
    /// </summary>
    public class CompleteReferenceViewProperties : IXmlSerializable
    {
        public string StructureName { get; set; }

        /// <summary>
        /// Die Struktur zu <see cref="StructureName"/>, oder null, wenn es keine solche gibt.
        /// </summary>
        public IGeographicStructure GetStruktur(EMDocument doc)
        {
            if (doc == null || string.IsNullOrEmpty(StructureName))
                return null;
            return doc.FindNamedObject(StructureName) as IGeographicStructure;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper lTXmlReaderHelper = new LTXmlReaderHelper(reader);
            StructureName = lTXmlReaderHelper.GetAttribute("StructureName", StructureName);
            lTXmlReaderHelper.ReadElements(null);
        }

        public void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper lTXmlWriterHelper = new LTXmlWriterHelper(writer);
            lTXmlWriterHelper.WriteAttributeString("StructureName", StructureName);
            lTXmlWriterHelper.WriteBaseClass(null);
        }
    }
}
