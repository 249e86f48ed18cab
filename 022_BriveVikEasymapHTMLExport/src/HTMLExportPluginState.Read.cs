using System.Xml;

namespace BriveVik.Easymap.HTMLExport
{
    public partial class HTMLExportPluginState
    {
        /// <summary>
        /// Reads the saved designs back as WriteXml wrote them (one element per design, typed).
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            m_SavedDesigns.ReadXml(reader);
        }
    }
}
