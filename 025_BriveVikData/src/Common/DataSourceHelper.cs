/*
 * Converts the library's column and data-source descriptions into System.Data schema objects and
 * inspects batch-update state. ToDataColumn maps one Column, and the table and collection builders
 * call it for each column. GetAsIDataSource unwraps objects to an IDataSource, which
 * ComittingDataBatchUpdateRecursive uses while walking wrapped and joined sources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.Specialized;

namespace BriveVik.Data.Common
{
    public static class DataSourceHelper
    {
        /// <summary>
        /// Returns null for a null column, so callers can convert optional columns without checking
        /// first.
        /// </summary>
        public static DataColumn ToDataColumn(this Column column)
        {
            if (column == null)
            {
                return null;
            }

            DataColumn result = new DataColumn(
                column.Name,
                column.DataType);
            result.Caption = column.Caption;
            result.DefaultValue = column.DefaultValue;
            result.ReadOnly = column.ReadOnly;
            result.Unique = column.ExtendedProperties["Unique", false];
            // Unspecified keeps DateTime values from being shifted between local time and UTC when
            // the DataSet is serialized.
            if (result.DataType == typeof(DateTime))
            {
                result.DateTimeMode = DataSetDateTime.Unspecified;
            }
            // Hidden and Visible are written as the strings "True" and "False" only in these two
            // cases, so an absent key means neither was set that way.
            if (column.Hidden == true)
            {
                result.ExtendedProperties["Hidden"] = true.ToString();
            }
            if (column.Visible == false)
            {
                result.ExtendedProperties["Visible"] = false.ToString();
            }
            FormatSettingsProvider.Current.ToDataColumn(result, column);
            return result;
        }

        /// <summary>
        /// Builds a table named after the source's Caption with one column per stored column,
        /// leaving out calculated and infrastructure columns.
        /// </summary>
        public static DataTable CreateSchemaTableFromDataSource(this DataSourceBase dataSource)
        {
            DataTable result = new DataTable(dataSource.Caption);
            foreach (Column column in dataSource.Columns)
            {
                if (!column.IsCalculated &&
                    !column.IsInfrastructureColumn)
                {
                    DataColumn dataColumn = column.ToDataColumn();
                    result.Columns.Add(dataColumn);
                }
            }
            // Key names that don't resolve to a column, or that name a skipped column, are
            // dropped. For example, a key of Id and Total where Total is calculated yields a key
            // of Id alone. If no key column is left, PrimaryKey is set to null instead of an empty
            // array.
            if (dataSource.PrimaryKey != null)
            {
                List<DataColumn> primaryKeyColumns = new List<DataColumn>();
                foreach (string name in dataSource.PrimaryKey)
                {
                    Column column = dataSource.Columns[name];
                    if (column != null)
                    {
                        // The key column is looked up by Name, the name ToDataColumn gives it, in
                        // the table just built.
                        DataColumn dataColumn = result.Columns[column.Name];
                        if (dataColumn != null)
                        {
                            primaryKeyColumns.Add(dataColumn);
                        }
                    }
                }
                result.PrimaryKey = primaryKeyColumns.Count == 0 ? null : primaryKeyColumns.ToArray();
            }
            return result;
        }

        /// <summary>
        /// Converts every column, calculated or not, and returns the Columns collection of a new
        /// unnamed DataTable, which stays attached to that table.
        /// </summary>
        public static DataColumnCollection ToDataColumnCollection(this IDataSource dataSource)
        {
            DataTable dataTable = new DataTable();
            DataColumnCollection result = dataTable.Columns;
            List<DataColumn> primaryKeyColumns = new List<DataColumn>();
            foreach (Column column in dataSource.Columns)
            {
                DataColumn dataColumn = column.ToDataColumn();
                result.Add(dataColumn);

                // Ordinal is -1 only for a column outside a table, so this checks that Add took
                // effect.
                TraceHelper.Assert(dataColumn.Ordinal != -1);
            }
            return result;
        }

        /// <summary>
        /// An IDataSource is returned as is and an IDataSourceSource is asked for its list; any
        /// other object, including null, gives null.
        /// </summary>
        public static IDataSource GetAsIDataSource(object obj)
        {
            if (obj is IDataSource)
            {
                return obj as IDataSource;
            }
            else if (obj is IDataSourceSource)
            {
                return ((IDataSourceSource)obj).GetList();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true if this source, or any source it wraps or joins, is committing a batch
        /// update. The search stops with false at null.
        /// </summary>
        public static bool ComittingDataBatchUpdateRecursive(this IDataSource ds)
        {
            if (ds == null)
            {
                return false;
            }
            else
            {
                // Because ds is already an IDataSource, GetAsIDataSource returns it unchanged
                // here, so this is only a cast to DataSource.
                DataSource innerDataSource = GetAsIDataSource(ds) as DataSource;
                if (innerDataSource != null &&
                    innerDataSource.ComittingDataBatchUpdate)
                {
                    return true;
                }
                else
                {
                    if (ds is JoinedDataSource)
                    {
                        JoinedDataSource joinedDataSource = ds as JoinedDataSource;
                        return ComittingDataBatchUpdateRecursive(joinedDataSource.LeftInnerDataSource as IDataSource) ||
                            ComittingDataBatchUpdateRecursive(joinedDataSource.RightInnerDataSource as IDataSource);
                    }
                    else
                    {
                        // If ds is neither a DataSource nor a joined source, innerDataSource is
                        // null here and there is no inner source to follow.
                        if (innerDataSource == null)
                        {
                            return false;
                        }
                        return ComittingDataBatchUpdateRecursive(GetAsIDataSource(innerDataSource.InnerDataSource));
                    }
                }
            }
        }
    }
}
