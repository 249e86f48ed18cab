/*
 * Lets structure data be shown without errors when the underlying sources cannot be reached.
 * SetInnerDataSource only records the given object in InitializingList, and ReadXml, after reading
 * the base state, builds a schema table from the adapter and keeps it as the saved internal table.
 * An optional column filter is written as a "ColumnFilter" element and read back on load.
 */
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Schema;
using System.Collections.Generic;

using BriveVik.Common.Hierarchy;
using BriveVik.Common.Reflection;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns;
using BriveVik.Data.List;
using BriveVik.Easymap.App.DataManager;

namespace BriveVik.Easymap.Aggregation.Data
{
    /// <summary>
    /// Datenquelle zur fehlerfreien Anzeige von Strukturdaten, wenn die Datenquellen nicht erreichbar sind.
    /// </summary>
    [HideNode]
    internal class InitOnlyDependentDataSourceDummyStub : EMDataSource, ICanSetInnerDataSource
    {
        #region ICanSetInnerDataSource Members

        /// <summary>
        /// <see cref="ICanSetInnerDataSource.SetInnerDataSource"/>.
        /// </summary>
        public void SetInnerDataSource(object innerDataSource, bool removeExistingColumns)
        {
            // removeExistingColumns is ignored and no columns are touched; the object is only
            // stored.
            this.InitializingList = innerDataSource;
        }
        #endregion

        /// <summary>
        /// Zu Initialisierungszwecken verwendete Datenquelle.
        /// </summary>
        public object InitializingList { get; set; }

        /// <summary>
        /// Null after loading when the element is absent or does not read back as an
        /// IEnumerable&lt;string&gt;.
        /// </summary>
        public IEnumerable<string> ColumnFilter { get; set; }

        /// <param name="reader">Eingabestelle.</param>
        public override void ReadXml(XmlReader reader)
        {
            var helper = new LTXmlReaderHelper(reader);
            helper.ReadElements(new XmlReaderDelegate(base.ReadXml));
            // The schema is built after the base elements are read, so it reflects the loaded
            // columns; AcceptChanges marks its rows as unchanged.
            var schema = Adapter.CreateSchemaTableFromDataSource();
            schema.AcceptChanges();
            // ReadOnly is captured before and restored after assigning the saved table, so the
            // loaded ReadOnly value is what remains.
            var bSave = this.ReadOnly;
            this.m_SavedInternalTable = schema;
            this.ReadOnly = bSave;

            this.ColumnFilter = helper.Read("ColumnFilter") as IEnumerable<string>;
        }

        /// <param name="writer">Ausgabestelle.</param>
        public override void WriteXml(XmlWriter writer)
        {
            LTXmlWriterHelper w = new LTXmlWriterHelper(writer);
            w.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
            // Only a filter that implements IXmlSerializable is written; a plain array or list is
            // not saved and comes back as null.
            if(ColumnFilter is System.Xml.Serialization.IXmlSerializable)
                w.Write("ColumnFilter", (System.Xml.Serialization.IXmlSerializable)ColumnFilter);
        }

    }

    /// <summary>
    /// Adds no members and behaves exactly like its base class.
    /// </summary>
    [Obsolete]
    internal class InitOnlyDependentDataSource : InitOnlyDependentDataSourceDummyStub { }

}
