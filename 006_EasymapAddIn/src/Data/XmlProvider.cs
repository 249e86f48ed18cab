/*
 * Serves a DataTable assigned directly to m_Table as provider data, since TryRetrieveData loads
 * nothing, and reports that table's structure as the schema.
 */
namespace Easymap.AddIn.Data
{
    using System.Data;
    using BriveVik.Data.Providers.XMLDataProvider;

    internal class XmlProvider : XMLDataProvider
    {
        #region XMLDataProvider
        public DataTable m_Table;
        public override DataTable Table
        {
            get
            { return m_Table; }
        }

        public override void TryRetrieveData()
        {
        }

        public override DataTable Schema
        {
            get
            {
                // Clone copies columns and constraints without rows, so m_Table must be assigned
                // before Schema is read.
                return m_Table.Clone();
            }
        }
        #endregion
    }
}
