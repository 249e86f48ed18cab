using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.Factories
{
    /// <summary>
    /// Merkt sich, aus welcher Datenquelle des Dokuments etwas übernommen wurde (Name und Anzeigename zum
    /// Zeitpunkt der Übernahme). Die Datenquelle selbst wird nicht gehalten.
    /// </summary>
    public class DataSourceInformation : IXmlSerializable
    {
        public DataSourceInformation()
        {
        }

        /// <summary>
        /// dataSource darf null sein; dann bleiben Name und Anzeigename leer.
        /// </summary>
        public DataSourceInformation(IDataSource dataSource)
        {
            if (dataSource == null)
                return;
            var comp = dataSource as ILTComponent;
            if (comp != null)
            {
                Name = comp.Name;
                Caption = comp.Caption;
            }
            else
            {
                Name = dataSource.ToString();
            }
        }

        /// <summary>Name der Datenquelle im Dokument.</summary>
        public string Name { get; set; }

        /// <summary>Anzeigename zum Zeitpunkt der Übernahme.</summary>
        public string Caption { get; set; }

        /// <summary>
        /// Der aktuelle Anzeigename der Datenquelle im Dokument; gibt es sie dort nicht mehr, der gespeicherte
        /// Anzeigename bzw. Name.
        /// </summary>
        public string GetDisplayString(EMDocument doc)
        {
            if (doc != null && !string.IsNullOrEmpty(Name))
            {
                ILTComponent comp = doc.FindNamedObject(Name);
                if (comp != null && !string.IsNullOrEmpty(comp.Caption))
                    return comp.Caption;
            }
            if (!string.IsNullOrEmpty(Caption))
                return Caption;
            return Name ?? string.Empty;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper r = new LTXmlReaderHelper(reader);
            Name = r.GetAttribute("Name", Name);
            Caption = r.GetAttribute("Caption", Caption);
            r.ReadElements();
        }

        public void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper w = new LTXmlWriterHelper(writer);
            w.WriteAttributeString("Name", Name);
            w.WriteAttributeString("Caption", Caption);
        }
    }
}
