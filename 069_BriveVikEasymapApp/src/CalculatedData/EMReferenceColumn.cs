/*
 * A factory for Easymap lookup columns, the lookup column itself, and a variant that reads older
 * XML. The factory creates one column bound to a data source. The column finds its foreign table
 * as a named object in the document that owns its data source. The variant maps legacy attribute
 * names onto the current properties and then hands the child elements to the base reader.
 */
using BriveVik.Data;
using BriveVik.Data.FormatSettings;
using System.Drawing.Design;
using BriveVik.Common.Xml;
using System.Xml;
using BriveVik.Data.Common;
using BriveVik.Common;

namespace BriveVik.Easymap.App.CalculatedData
{
	public class EMReferenceColumnFactory : EMCalculatedColumnFactory
	{
        public EMReferenceColumnFactory()
		{
			Caption = CalculatedData_Resources.Referenzspalte;
		}

        protected override string GetXamlImageContent()
        {
            return CalculatedData_Resources.NachschlagespalteXaml;
        }

		public override Column[] Create(DataSourceBase dataSource)
        {
            var col = new EMReferenceColumn();
            // The new column is bound to the given data source before it is returned. The result
            // is an array with exactly one element.
            col.SetDataSourceCore(dataSource);
            return new Column[] { col };
		}
    }

    /// <summary>
    /// Lookup column of an Easymap table: takes values from another table of the same document, the
    /// foreign table being found by <see cref="ReferenceColumn.ForeignTableName"/>.
    /// </summary>
    public class EMReferenceColumn : BriveVik.Data.Common.Columns.Reference.ReferenceColumn
    {
        public EMReferenceColumn()
        {
        }

        public EMReferenceColumn(DataSourceBase dataSource)
            : base(dataSource)
        {
        }

        public EMReferenceColumn(string columnCaption)
            : base(columnCaption)
        {
        }

        /// <summary>
        /// The table named <see cref="ReferenceColumn.ForeignTableName"/> in the document of this
        /// column's table; null outside a document or if there is no such table.
        /// </summary>
        protected override System.ComponentModel.IBindingList FindForeignDataSource()
        {
            if (string.IsNullOrEmpty(ForeignTableName))
                return null;
            // Only data sources that implement IDataManagerProperty lead to a document. For any
            // other source, or when the manager or document is missing, the chain yields null.
            var dmp = DataSource as BriveVik.Easymap.App.DataManager.IDataManagerProperty;
            var doc = dmp?.DataManager?.Document;
            if (doc == null)
                return null;
            var found = doc.FindNamedObject(ForeignTableName);
            if (found == null)
                return null;
            // The named object is converted into the binding list that is used as the foreign
            // data.
            return System.ExtensionMethods_Data_Common.ToDataSource(found);
        }
    }

    internal class ForeignKeyLookupColumn : EMReferenceColumn
    {
        public ForeignKeyLookupColumn()
        { 
        }

        public override void ReadXml(XmlReader reader)
        {
            LTXmlReaderHelper xmlHelper = new LTXmlReaderHelper(reader);

            // The flag stays true while the four properties are assigned. The finally block clears
            // it even if reading an attribute throws.
            m_InReadXml = true;

            try
            {
                this.ForeignTableName = xmlHelper.GetAttribute("ForeignTableName", this.ForeignTableName);
                // Legacy names map as follows: LookupColumn goes to LocalKeyColumnName and
                // ForeignLookupColumn goes to ForeignKeyColumnName. Each call passes the
                // property's current value as the second argument.
                this.LocalKeyColumnName = xmlHelper.GetAttribute("LookupColumn", this.LocalKeyColumnName);
                this.ForeignKeyColumnName = xmlHelper.GetAttribute("ForeignLookupColumn", this.ForeignKeyColumnName);
                this.ForeignValueColumnName = xmlHelper.GetAttribute("ForeignValueColumn", this.ForeignValueColumnName);

            }
            finally
            {
                m_InReadXml = false;
            }

            // Child elements are read only after the attributes have been read.
            xmlHelper.ReadElements(new XmlReaderDelegate(base.ReadXml));
        }

        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper xmlHelper = new LTXmlWriterHelper(writer);

            // Writes only the base class content, so the legacy attribute names read above are not
            // written here.
            xmlHelper.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
        }
    }
}
