using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace BriveVik.Data.Common
{
    using BriveVik.Common.Spatial;

    public class ProviderAdapter
    {
        public ProviderAdapter(IDataProvider provider)
        {
            this.DataProvider = provider;
        }

        public virtual IDataProvider DataProvider { get; private set; }

        public virtual CultureInfo CultureInfo { get; set; }

        /// <summary>
        /// BeginRead and EndRead bracket the read even if it throws, so the table never stays in
        /// load mode.
        /// </summary>
        public virtual void FillTable(DataTable dataSourceSchema, DataTable providerSchema, IDataReader reader)
        {
            this.InternalBeginRead(dataSourceSchema);
            try
            {
                this.InternalRead(dataSourceSchema, providerSchema, reader);
            }
            finally
            {
                this.InternalEndRead(dataSourceSchema);
            }
        }

        public void AddTable(DataTable table)
        {
            if (this.DataProvider == null)
            {
                throw new InvalidOperationException("Provider not set");
            }

            if (table == null)
            {
                throw new ArgumentNullException();
            }

            // The provider must retrieve its data before its schema and reader are taken.
            this.DataProvider.TryRetrieveData();
            var schemaTableFromDataSource = table;
            var schemaTableFromDataProvider = this.CreateSchemaTableFromDataProvider();
            var reader = this.DataProvider.CreateReader();
            try
            {
                this.FillTable(schemaTableFromDataSource, schemaTableFromDataProvider, reader);
            }
            finally
            {
                // The reader is closed even when filling fails.
                reader.Close();
            }
        }

        public virtual DataTable CreateSchemaTableFromDataProvider()
        {
            DataTable sourceSchema = null;
            if (this.DataProvider != null)
            {
                var providerSchema = this.DataProvider.Schema;
                // The provider schema is merged with itself, producing a separate table whose
                // column types can be rewritten below.
                sourceSchema = DataHelper.GetMergedSchema(providerSchema, providerSchema);
                return UpdateSchemaDataTypes(sourceSchema, sourceSchema.TableName);
            }
            return null;
        }

        public static DataTable UpdateSchemaDataTypes(DataTable schema, string tableName)
        {
            if (schema == null)
            {
                return null;
            }

            // Numeric and other value types become double, non-value types become string; bool,
            // DateTime, DateTimeOffset, TimeSpan, Guid, LatLng and enums keep their types. For
            // example int becomes double and byte[] becomes string.
            foreach (DataColumn column in schema.Columns)
            {
                if (!column.DataType.IsEnum)
                {
                    if (column.DataType.IsValueType &&
                        (column.DataType != typeof(bool)) &&
                        (column.DataType != typeof(DateTime)) &&
                        (column.DataType != typeof(DateTimeOffset)) &&
                        (column.DataType != typeof(TimeSpan) &&
                         (column.DataType != typeof(Guid))))
                    {
                        column.DataType = typeof(double);
                    }
                    else if ((column.DataType != typeof(bool)) &&
                             (column.DataType != typeof(DateTime)) &&
                             (column.DataType != typeof(LatLng)))
                    {
                        column.DataType = typeof(string);
                    }
                }

                if (column.DataType == typeof(DateTime))
                {
                    // Unspecified keeps DateTime values from being shifted between local time and
                    // UTC when written and read.
                    column.DateTimeMode = DataSetDateTime.Unspecified;
                }
            }
            schema.TableName = tableName;
            return schema;
        }

        protected virtual void InternalBeginRead(DataTable tbl)
        {
            tbl.BeginInit();
            tbl.BeginLoadData();
        }

        protected virtual void InternalEndRead(DataTable tbl)
        {
            tbl.EndLoadData();
            tbl.EndInit();
            // Accepting changes leaves freshly loaded rows Unchanged, so they are not reported as
            // pending edits.
            tbl.AcceptChanges();
        }

        protected virtual void InternalRead(DataTable tbl, DataTable providerSchema, IDataReader reader)
        {
            var columnMapping = this.BuildColumnMapping(tbl, providerSchema);
            bool dumpEmptyRows = false;
            // Empty rows are dropped only when the provider opts in through
            // IDataProviderDumpEmptyRows.
            if ((this.DataProvider is IDataProviderDumpEmptyRows provider) && (provider.DumpEmptyRows == true))
            {
                dumpEmptyRows = provider.DumpEmptyRows;
            }
            while (reader.Read())
            {
                this.MergeRow(tbl, reader, columnMapping, dumpEmptyRows);
            }
        }

        /// <summary>
        /// Subclasses return false to keep a row out of the table.
        /// </summary>
        protected virtual bool InternalHandleNewRow(DataTable tbl, DataRow row)
        {
            return true;
        }

        protected virtual void MergeRow(DataTable tbl, IDataReader rdr, List<DataHelper._ColumnMapping> columnMapping, bool dumpEmptyRows)
        {
            var row = DataHelper.ReadRow(tbl, rdr, columnMapping, this.CultureInfo, false);
            if (dumpEmptyRows && this.IsRowEmpty(row))
            {
                return;
            }

            if (this.InternalHandleNewRow(tbl, row))
            {
                tbl.Rows.Add(row);
            }
        }

        /// <summary>
        /// A row counts as empty only when every field is DBNull, so a table with no columns yields
        /// true.
        /// </summary>
        protected bool IsRowEmpty(DataRow row)
        {
            foreach (object value in row.ItemArray)
            {
                if (value != DBNull.Value)
                {
                    return false;
                }
            }
            return true;
        }

        protected virtual List<DataHelper._ColumnMapping> BuildColumnMapping(DataTable targetSchema, DataTable sourceSchema)
        {
            return DataHelper.BuildColumnMapping(targetSchema, sourceSchema);
        }
    }
}
