using System.Xml;
using BriveVik.Common.Xml;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers.Internal {
    public partial class FilteredTablesCollection {
        /// <summary>
        /// Reads what <see cref="WriteXml"/> wrote: the entries replace the current ones. The data
        /// sources are only known by name afterwards (see <see cref="FilteredTableEntry.CheckDataSource"/>).
        /// </summary>
        public void ReadXml(XmlReader reader) {
            var helper = new LTXmlReaderHelper(reader);
            RaiseChanging();
            m_entries.Clear();
            helper.AddCustomHandler("Entries", m_entries.ReadXml);
            helper.ReadElements();
            RaiseChanged();
        }
    }
}
