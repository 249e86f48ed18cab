/*
 * A DataSource whose inner DataTable is loaded on demand, either from an IDataProvider or from a
 * table restored from XML. Reading InnerList or InnerDataSource calls VerifyInnerTable. When
 * nothing is loaded yet, that calls InternalGetTable, which installs m_SavedInternalTable once or
 * has the nested ProviderAdapter fill a table from the provider's reader, and m_InternalGetTable
 * blocks re-entry. PersistData makes the data editable and decides whether the rows are serialized
 * through DataTableWriter next to the settings. Row removals are queued by inner index and applied
 * in one batch on commit, highest index first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Exceptions;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Services;

namespace BriveVik.Data.Common
{
    public class ProviderBasedDataSource : DataSource, IPrimaryKey
    {
        #region Declarations

        /// <summary>
        /// Primary key columns
        /// </summary>
        string[] m_PrimaryKey = new string[0];
        /// <summary>
        /// Created in the constructor by the virtual CreateAdapter; loading and schema building go
        /// through it.
        /// </summary>
        protected ProviderAdapter m_Adapter;
        /// <summary>
        /// Backing field of DataProvider; assigning through the property also runs the changing and
        /// changed hooks.
        /// </summary>
        protected IDataProvider m_DataProvider;
        /// <summary>
        /// ReadOnly is kept as its inverse, and it is one of the conditions for writing the table
        /// rows to XML.
        /// </summary>
        protected bool m_PersistData;
        /// <summary>
        /// May be null; the adapter reads and writes it through ProviderAdapter.CultureInfo, and
        /// WriteXml omits it when null.
        /// </summary>
        protected CultureInfo m_CultureInfo;
        /// <summary>
        /// Is used to stop, if in the case, that the table in the provider could
        /// not be loaded, and the InnerTable is not set, the InnerDataTable is called
        /// again (and again)
        /// </summary>
        protected bool m_InternalGetTable;
        /// <summary>
        /// Table read from XML or kept by Refresh; InternalGetTable installs it as the inner data
        /// source once and then clears it.
        /// </summary>
        protected DataTable m_SavedInternalTable;

        #endregion

        #region Construction & Destruction

        public ProviderBasedDataSource() : this(null)
        {
        }

        public ProviderBasedDataSource(IDataProvider provider)
        {
            // The adapter exists before the provider is assigned, so an OnDataProviderChanged
            // override already finds it.
            this.m_Adapter = this.CreateAdapter();
            this.DataProvider = provider;
        }
        #endregion

        #region Properties

        protected internal override bool HasIdentity => true;

        public override bool IsRootIdentity
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Called once from the constructor; a derived class can return a subclass of the nested
        /// ProviderAdapter.
        /// </summary>
        protected virtual ProviderAdapter CreateAdapter()
        {
            return new ProviderAdapter(this);
        }

        public ProviderAdapter Adapter
        {
            get
            {
                return this.m_Adapter;
            }
            set
            {
                this.m_Adapter = value;
            }
        }

        /// <since>2.1.2.0</since>
        protected virtual void OnDataProviderChanging() { }

        /// <since>2.1.2.0</since>
        protected virtual void OnDataProviderChanged() { }

        public IDataProvider DataProvider
        {
            get { return this.m_DataProvider; }
            set
            {
                // Assigning the same instance does nothing; otherwise OnDataProviderChanging runs
                // while the old provider is still set and OnDataProviderChanged runs after the new
                // one is stored.
                if (object.ReferenceEquals(this.m_DataProvider, value))
                {
                    return;
                }

                this.OnDataProviderChanging();
                this.m_DataProvider = value;
                this.OnDataProviderChanged();
            }
        }

        public bool PersistData
        {
            get
            {
                return this.m_PersistData;
            }
            set
            {
                var oldValue = this.m_PersistData;
                this.m_PersistData = value;
                // ReadOnly is set before the equality check, so it is brought in line even when
                // the value does not change.
                this.m_ReadOnly = !value;
                if (oldValue == value)
                {
                    return;
                }

                // Checks the field rather than the property, so toggling the flag never triggers a
                // load from the provider.
                if (this.m_InnerDataSource == null)
                {
                    return;
                }

                var tbl = this.InnerDataTable;
                if (tbl == null)
                {
                    return;
                }

                // Each inner DataColumn gets the new flag, and so does the outer column with the
                // same name, if there is one.
                foreach (DataColumn col in tbl.Columns)
                {
                    col.ReadOnly = !value;
                    var column = this.Columns[col.ColumnName];
                    if (column != null)
                    {
                        column.ReadOnly = !value;
                    }
                }
            }
        }

        /// <since> 
        /// 2.1.4.0 
        /// </since> 
        public override string[] PrimaryKey
        {
            get
            {
                // Keeps the getter from ever returning null.
                if (this.m_PrimaryKey == null)
                {
                    this.m_PrimaryKey = new string[0];
                }
                return this.m_PrimaryKey;
            }
            set
            {
                // Reference comparison: only the same array instance returns early; a new array
                // with equal content still goes through.
                if (value == this.m_PrimaryKey)
                {
                    return;
                }
                // With no DataTable in the field, which is read without triggering a load, only
                // the names are stored, and null becomes an empty array.
                var data_tbl = this.m_InnerDataSource as DataTable;
                if (data_tbl == null)
                {
                    this.m_PrimaryKey = value ?? new string[0];
                    return;
                }

                // The old key is cleared first, so if no name matches, the table is left with no
                // primary key.
                data_tbl.PrimaryKey = null;
                if (value == null)
                {
                    this.m_PrimaryKey = new string[0];
                    return;
                }

                var keyColumns = new List<DataColumn>();
                // Names without an outer column, or without an inner column under its
                // InnerColumnName, are skipped; for example, with {"Id","X"} where X has no
                // column, the table is keyed on Id only, while m_PrimaryKey keeps both names.
                foreach (var colName in value)
                {
                    var column = this.Columns[colName];
                    if (column != null)
                    {
                        var innerColumn = this.InnerDataTable.Columns[column.InnerColumnName];
                        if (innerColumn != null)
                        {
                            keyColumns.Add(innerColumn);
                        }
                    }
                }
                this.InnerDataTable.PrimaryKey = keyColumns.Count == 0 ? null : keyColumns.ToArray();
                this.m_PrimaryKey = value;
            }
        }

        public CultureInfo CultureInfo
        {
            get
            {
                return this.m_CultureInfo;
            }
            set
            {
                this.m_CultureInfo = value;
            }
        }

        protected override bool IsInvalidInnerList
        {
            get
            {
                // Any exception while loading the table makes the list count as invalid instead of
                // being passed on.
                try
                {
                    this.VerifyInnerTable();
                }
                catch
                {
                    return true;
                }
                return base.IsInvalidInnerList;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031")]
        protected virtual void VerifyInnerTable()
        {
            // Loads only when nothing is loaded and there is something to load; with neither a
            // provider nor a saved table, the inner source stays null.
            if (this.m_InnerDataSource == null)
            {
                if ((this.DataProvider != null) || (this.m_SavedInternalTable != null))
                {
                    this.InternalGetTable();
                }
            }
        }

        public override bool ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                base.ReadOnly = value;
            }
        }

        /// <since>1.1.1.0</since>
        protected override void SyncInnerDataSourceSettings()
        {
            base.SyncInnerDataSourceSettings();
            // Re-applies the read-only state derived from PersistData after the base has synced
            // its settings.
            this.ReadOnly = !this.PersistData;
        }

        public virtual void AutoGenerateColumns(DataTable sourceSchema)
        {
            if (sourceSchema == null)
            {
                throw new ArgumentNullException("SourceSchema");
            }

            // The caption takes the schema table's name, and the key names are copied after the
            // columns are generated, because the PrimaryKey setter resolves names through Columns.
            this.Caption = sourceSchema.TableName;
            this.AutoGenerateColumns((object)sourceSchema);

            var pk = new List<string>();
            foreach (var col in sourceSchema.PrimaryKey)
            {
                pk.Add(col.ColumnName);
            }
            this.PrimaryKey = pk.ToArray();
        }

        public override void AutoGenerateColumns()
        {
            // The adapter's schema comes from the provider, or from the loaded inner table when
            // the provider gives none.
            this.AutoGenerateColumns(this.Adapter.CreateSchemaTableFromDataProvider());
        }

        public override void AutoGenerateColumns(object innerDataSource)
        {
            base.AutoGenerateColumns(innerDataSource);
        }

        protected virtual void InternalGetTable()
        {
            // A nested call while a load is running throws RecursionException; the outer finally
            // clears the flag, so a later load can still run after a failure.
            if (this.m_InternalGetTable)
            {
                throw new RecursionException("3354869749: Recursive call detected");
            }

            this.m_InternalGetTable = true;
            try
            {
                // A saved table takes precedence over the provider and is used only once: it is
                // cleared in finally even if the assignment throws, so the next load goes to the
                // provider.
                if (this.m_SavedInternalTable != null)
                {
                    try
                    {
                        this.InnerDataSource = this.m_SavedInternalTable;
                        return;
                    }
                    finally
                    {
                        this.m_SavedInternalTable = null;
                    }
                }
                else
                {
                    // Throws InvalidOperationException when no provider is set; on success the
                    // adapter assigns the filled table to InnerDataSource.
                    this.Adapter.FillTable();
                }
            }
            finally
            {
                this.m_InternalGetTable = false;
            }
        }

        public override void Reset()
        {
            // Reset calls made while InternalGetTable is running are ignored, so the load in
            // progress is not undone.
            if (this.m_InternalGetTable)
            {
                return;
            }

            base.Reset();
        }

        public override IList InnerList
        {
            get
            {
                // Reading the list loads the table on demand.
                this.VerifyInnerTable();
                return base.InnerList;
            }
        }

        public override object InnerDataSource
        {
            get
            {
                this.VerifyInnerTable();
                return base.InnerDataSource;
            }
            protected set
            {
                base.InnerDataSource = value;
            }
        }

        /// <summary>
        /// Retrieves the innerDataSource as a DataTable
        /// </summary>
        protected virtual DataTable InnerDataTable
        {
            get
            {
                // Null when the inner source is not a DataTable or nothing could be loaded.
                return this.InnerDataSource as DataTable;
            }
        }

        #endregion

        public virtual void Refresh()
        {
            // Cleared first, so a table left over from ReadXml is not the one installed again.
            this.m_SavedInternalTable = null;
            // With PersistData, the current rows are kept and installed again without asking the
            // provider; otherwise the provider is refreshed and queried again.
            if (this.PersistData)
            {
                this.m_SavedInternalTable = this.InnerDataTable;
            }
            else
            {
                if (this.DataProvider != null)
                {
                    this.DataProvider.Refresh();
                }
            }
            this.Invalidate();
            // With neither a kept table nor a provider, this ends in the adapter's
            // InvalidOperationException.
            this.InternalGetTable();
        }

        #region Serialization

        public override void ReadXml(XmlReader reader)
        {
            var xml_reader = new LTXmlReaderHelper(reader);
            this.PersistData = xml_reader.GetAttribute("PersistData", this.PersistData);
            // The numeric CultureInfo attribute is read first, and the named CultureInfo2 then
            // overrides it when present. An invalid value is ignored and the previous culture
            // stays; WriteXml only writes CultureInfo2.
            if (xml_reader.GetAttribute("CultureInfo", -1) != -1)
            {
                try { this.CultureInfo = new CultureInfo(xml_reader.GetAttribute("CultureInfo", 1031)); }
                catch
                {
                }
            }
            if (!string.IsNullOrEmpty(xml_reader.GetAttribute("CultureInfo2", "")))
            {
                try { this.CultureInfo = new CultureInfo(xml_reader.GetAttribute("CultureInfo2", "")); }
                catch
                {
                }
            }
            // Stored in the field, bypassing the setter, so no inner table is keyed here.
            this.m_PrimaryKey = xml_reader.GetAttribute("PrimaryKey", this.m_PrimaryKey);
            var writer = new DataTableWriter(this);
            // A Table element goes to DataTableWriter.ReadXml, which only parks the rows in
            // m_SavedInternalTable; they become the inner data on the next load.
            xml_reader.AddCustomHandler("Table", new XmlReaderDelegate(writer.ReadXml));
            xml_reader.ReadElements(new XmlReaderDelegate(base.ReadXml));
            // The provider is read after the base elements and the table, and it is assigned
            // through the property, so the provider hooks run.
            this.DataProvider = (IDataProvider)xml_reader.Read("Provider", this.DataProvider);
        }

        public bool Saving { get; protected set; }

        protected virtual bool InternalGetPersistData(LTXmlWriterHelper LTWriter)
        {
            // Rows are written when PersistData is set or the writer embeds files, and only if a
            // DataTable is available; reading InnerDataTable here may first load it from the
            // provider.
            return ((this.m_PersistData == true) || (LTWriter.EmbedFiles == true)) && (this.InnerDataTable != null);
        }

        public override void WriteXml(XmlWriter writer)
        {
            // True only while WriteXml runs; reset in finally even if writing throws.
            this.Saving = true;
            try
            {
                var xml_writer = new LTXmlWriterHelper(writer);
                if (this.CultureInfo != null)
                {
                    xml_writer.WriteAttributeString("CultureInfo2", this.CultureInfo.Name);
                }
                xml_writer.WriteAttributeString("PersistData", this.PersistData);
                xml_writer.WriteAttributeString("PrimaryKey", this.m_PrimaryKey);
                xml_writer.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
                xml_writer.Write("Provider", this.DataProvider, null);
                if (this.InternalGetPersistData(xml_writer))
                {
                    var tblWriter = new DataTableWriter(this);
                    xml_writer.Write("Table", tblWriter, new LTXmlWriterHelper.WriteOptions() { OmitTypeAttribute = true });
                }
            }
            finally
            {
                this.Saving = false;
            }
        }
        #endregion

        protected override void InternalRemoveAt(int outerIndex)
        {
            // A negative inner index means the row has no inner counterpart, and it is ignored.
            var i = this.GetInnerIndex(outerIndex);
            if (i < 0)
            {
                return;
            }
            // A listener can cancel the removal by setting Cancel on the BeforeRemove event.
            var e = new ExtendedListChangedEventArgs(ExtendedListChangedType.BeforeRemove, null, outerIndex);
            this.FireExtendedListChanged(e);
            if (e.Cancel == true)
            {
                return;
            }
            // Only queued; the inner list changes in InternalCommitRemove.
            this._RemoveAtList.Add(i);
            this.OnAfterInternalRemoveAt(i);
        }

        protected List<int> _RemoveAtList = new List<int>();

        protected override void InternalCommitRemove()
        {
            if (this._RemoveAtList.Count == 0)
            {
                return;
            }
            // If the inner list is missing or the source is disposed, the queued indexes are
            // dropped without removing anything.
            if ((this.m_InnerList == null) || this.m_Disposed)
            {
                this._RemoveAtList.Clear();
                return;
            }
            this.InternalDisableEvents();
            try
            {
                // Sorted descending and deduplicated, so each removal leaves the lower pending
                // indexes valid; for example, a queue of {2,5,2} removes 5 and then 2.
                var sortedIndizies = this._RemoveAtList.OrderByDescending(i => i).Distinct().ToArray();
                this._RemoveAtList.Clear();

                // Whatever the before-hook returns is handed to OnAfterRemoveInnerRows, which runs
                // even if a removal throws.
                var innerPreState = this.OnBeforeRemoveInnerRows(sortedIndizies);
                try
                {
                    foreach (var i in sortedIndizies)
                    {
                        this.m_InnerList.RemoveAt(i);
                    }
                }
                finally
                {
                    this.OnAfterRemoveInnerRows(innerPreState);
                }
            }
            finally
            {
                // Events are re-enabled, everything is invalidated and CommitRemove is raised even
                // when the removal fails.
                this.InternalEnableEvents();
                this.InvalidateAll();
                this.FireExtendedListChanged(new ExtendedListChangedEventArgs(ExtendedListChangedType.CommitRemove));
            }
        }

        /// <since>3.0.1.0</since>
        protected virtual object OnBeforeRemoveInnerRows(int[] indizies) { return null; }

        /// <summary>
        /// Is called after InternalCommitRemove
        /// </summary>
        /// <since>3.0.1.0</since>
        protected virtual void OnAfterRemoveInnerRows(object state) { }

        protected virtual void OnAfterInternalRemoveAt(int rowIndex)
        {
        }

        /// <summary>
        /// Adapter bound to one data source: the provider and culture are read from it, the culture
        /// is written back to it, and filled tables become its inner data source.
        /// </summary>
        public class ProviderAdapter : Data.Common.ProviderAdapter
        {
            private ProviderBasedDataSource _DataSource;

            public ProviderAdapter(ProviderBasedDataSource dataSource) : base(null)
            {
                this._DataSource = dataSource;
            }

            public ProviderBasedDataSource DataSource
            {
                get
                {
                    return this._DataSource;
                }
            }

            public override IDataProvider DataProvider
            {
                get
                {
                    return this.DataSource.DataProvider;
                }
            }

            public override CultureInfo CultureInfo
            {
                get
                {
                    return this.DataSource.CultureInfo;
                }
                set
                {
                    this.DataSource.CultureInfo = value;
                }
            }
            public override void FillTable(DataTable dataSourceSchema, DataTable providerSchema, IDataReader reader)
            {
                base.FillTable(dataSourceSchema, providerSchema, reader);
                // The filled schema table itself becomes the inner data source, replacing any
                // previous one.
                this.DataSource.InnerDataSource = dataSourceSchema;
            }

            public void FillTable()
            {
                // Order of steps: require a provider, let it try to retrieve data, build the
                // target schema from the data source's columns and the provider schema, read all
                // rows, close the reader, notify IDataProviderFinished, then record telemetry.
                if (this.DataSource.DataProvider == null)
                {
                    throw new InvalidOperationException("Provider not set");
                }

                this.DataSource.DataProvider.TryRetrieveData();

                var schemaTableFromDataSource = this.CreateSchemaTableFromDataSource();
                var schemaTableFromDataProvider = this.CreateSchemaTableFromDataProvider();
                using (var op = Telemetry.StartOperation("FillTable"))
                {
                    var typeName = this.DataSource.DataProvider.GetType().Name;
                    op.Properties["Provider"] = typeName;
                    var reader = this.DataSource.DataProvider.CreateReader();
                    try
                    {
                        this.FillTable(schemaTableFromDataSource, schemaTableFromDataProvider, reader);
                    }
                    finally
                    {
                        // The reader is closed even if filling throws; in that case the Finished
                        // notification and the metrics are skipped.
                        reader.Close();
                    }

                    if (this.DataSource.DataProvider is IDataProviderFinished prov)
                    {
                        prov.Finished(this.DataSource);
                    }

                    // Row count of the filled table, which is by now the data source's inner
                    // table.
                    op.Metrics["ProviderRowCount"] = schemaTableFromDataSource.Rows.Count;
                    if (!string.IsNullOrEmpty(typeName))
                    {
                        op.Metrics[typeName] = 1;
                    }
                }
            }

            public void AddTable()
            {
                // Reading InnerDataSource may load the table first; the result is handed to the
                // base AddTable.
                this.AddTable((DataTable)this.DataSource.InnerDataSource);
            }

            public DataTable CreateSchemaTableFromDataSource()
            {
                return DataSourceHelper.CreateSchemaTableFromDataSource(this.DataSource);
            }

            public override DataTable CreateSchemaTableFromDataProvider()
            {
                var schemaTableFromDataProvider = base.CreateSchemaTableFromDataProvider();
                // The provider's schema is preferred; otherwise the schema is derived from the
                // loaded inner table merged with itself, with its data types updated.
                if (schemaTableFromDataProvider != null)
                {
                    return schemaTableFromDataProvider;
                }

                DataTable innerTable = this.DataSource.InnerDataTable;
                var temp = DataHelper.GetMergedSchema(innerTable, innerTable);
                return UpdateSchemaDataTypes(temp, temp.TableName);
            }
        }

        #region DataTableWriter

        /// <summary>
        /// Bridges the Table XML element and the data source's inner table, in both directions.
        /// </summary>
        private class DataTableWriter : IXmlSerializable
        {
            private ProviderBasedDataSource m_DataSource;


            public DataTableWriter(ProviderBasedDataSource dataSource)
            {
                this.m_DataSource = dataSource;
            }

            public override int GetHashCode()
            {
                return this.m_DataSource.GetHashCode();
            }

            XmlSchema IXmlSerializable.GetSchema()
            {
                throw new NotImplementedException();
            }

            public void ReadXml(XmlReader reader)
            {
                // Rows are read into a new table built from the data source's columns, renamed to
                // Row to match what WriteXml produces, and the name is restored in finally.
                var dataSourceSchema = this.m_DataSource.Adapter.CreateSchemaTableFromDataSource();
                string tableName = dataSourceSchema.TableName;
                try
                {
                    dataSourceSchema.TableName = "Row";

                    // In an archive, the rows live in a separate stream referenced by the rId
                    // attribute, and the element itself is only stepped over; a missing rId or
                    // stream leaves the table empty.
                    if ((reader is IArchiveReader archReader) && (archReader.IsArchive == true))
                    {
                        string rID = reader.GetAttribute("rId");
                        if (!string.IsNullOrEmpty(rID))
                        {
                            var strm = archReader.GetStream(rID);
                            if (strm != null)
                            {
                                try
                                {
                                    using (var txt = new EvtaRix(strm))
                                    {
                                        txt.Read();
                                        dataSourceSchema.ReadXml(txt);
                                    }
                                }
                                finally
                                {
                                    strm.Close();
                                }
                            }
                        }
                        reader.Read();
                    }
                    else
                    {
                        dataSourceSchema.ReadXml(reader);
                    }
                }
                finally
                {
                    dataSourceSchema.TableName = tableName;
                }
                // Accepted so the restored rows count as unchanged; the table is only parked here
                // and becomes the inner source on the next InternalGetTable.
                dataSourceSchema.AcceptChanges();
                this.m_DataSource.m_SavedInternalTable = dataSourceSchema;
            }

            public void WriteXml(XmlWriter writer)
            {
                // BeginInit and EndInit bracket the whole write, and EndInit runs in finally.
                this.m_DataSource.BeginInit();
                try
                {
                    var tbl = this.m_DataSource.InnerDataTable;
                    string _name = tbl.TableName;
                    try
                    {
                        // Rows are written as Row elements; the original table name is restored in
                        // finally.
                        tbl.TableName = "Row";

                        if ((writer is IArchiveWriter archWriter) && (archWriter.IsArchive == true))
                        {
                            // The stream is named after the data source Name plus .tbl in the
                            // tables folder. The rId attribute is written even if no stream comes
                            // back, and then no rows are written.
                            var strm = archWriter.GetStream(this.m_DataSource.Name + ".tbl", FolderType.Tables());
                            string rID = archWriter.GetRelID(this.m_DataSource.Name + ".tbl");
                            writer.WriteAttributeString("rId", rID);
                            if (strm == null)
                            {
                                return;
                            }

                            try
                            {
                                var writ = new LTXmlTextWriter(strm);
                                try
                                {
                                    writ.WriteStartDocument();
                                    // Only the data is written, not the schema; ReadXml rebuilds
                                    // the schema from the data source's columns.
                                    tbl.WriteXml(writ, XmlWriteMode.IgnoreSchema);
                                }
                                finally
                                {
                                    writ.Close();
                                }
                            }
                            finally
                            {
                                strm.Close();
                            }
                        }
                        else
                        {
                            tbl.WriteXml(writer, XmlWriteMode.IgnoreSchema);
                        }
                    }
                    finally
                    {
                        tbl.TableName = _name;
                    }
                }
                finally
                {
                    this.m_DataSource.EndInit();
                }
            }
        }
        #endregion
    }
}
