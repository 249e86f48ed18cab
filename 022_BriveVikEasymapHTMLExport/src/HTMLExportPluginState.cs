/*
 * Holds the list of saved export designs kept for a map view or a document, and serializes it by
 * handing the XmlWriter to the list.
 */
using BriveVik.Common.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Easymap.App;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace BriveVik.Easymap.HTMLExport
{
    public partial class HTMLExportPluginState : IEMPluginState, IXmlSerializable
    {
        private SerializableList<HTMLExportDesign> m_SavedDesigns = new SerializableList<HTMLExportDesign>();
        public SerializableList<HTMLExportDesign> SavedDesigns
        {
            get { return m_SavedDesigns; }
        }

        public XmlSchema GetSchema()
        {
            // Returns null, which is the value IXmlSerializable expects from this method.
            return null;
        }

        public void WriteXml(XmlWriter writer)
        {
            var helper = new LTXmlWriterHelper(writer);

            m_SavedDesigns.WriteXml(writer);
        }
    }
}
