/*
 * Declares the SQL text builders that a database-specific subclass must supply, plus shared
 * helpers. The non-abstract overloads forward to the abstract ones with defaults: a null where
 * clause or a generated index name. Subclasses build their column and value lists with
 * GetSeparated.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace BriveVik.Data.Common.Helper
{
	public abstract class CommandBuilder
	{
		public abstract string GetSelectStatement(string tableName, IEnumerable<string> columns, WhereClause whereClause);

		public abstract string GetDeleteStatement(string tableName, WhereClause whereClause);

		public abstract string GetCreateTableStatement(string tableName, bool checkExists, IEnumerable<ColumnDefinition> columnDefinitions);

		public abstract string GetCreateIndexStatement(string tableName, bool checkExists, string columnName, string indexName);

		public abstract string GetInsertIntoStatement(string tableName, IEnumerable<ColumnValuePair> values);

		public abstract string GetUpdateStatement(string tableName, IEnumerable<ColumnValuePair> values, WhereClause whereClause);

		/// <summary>
		/// A null where clause asks the implementation for an unconditional statement; in the
		/// SQLite builder this deletes every row of the table.
		/// </summary>
		public string GetDeleteStatement(string tableName)
		{
			return GetDeleteStatement(tableName, null);
		}

		public string GetCreateIndexStatement(string tableName, bool checkExists, string columnName)
		{
			// The index name is derived from both names, e.g. table "items" and column "name" give
			// "idx_items_name".
			return GetCreateIndexStatement(tableName, checkExists, columnName, "idx_" + tableName + "_" + columnName);
		}

		protected string GetSeparated(IEnumerable<string> values, string separator)
		{
			var sb = new StringBuilder();
			foreach (var item in values)
			{
				// The separator is added only once something has been written, so "a","b","c" with
				// "," gives "a,b,c". An empty first item gets no separator after it, and a null
				// separator simply concatenates the items.
				if (sb.Length > 0 && separator != null)
				{
					sb.Append(separator);
				}
				sb.Append(item);
			}
			return sb.ToString();
		}

		protected string GetCommaSeparated(IEnumerable<string> columns)
		{
			return GetSeparated(columns, ",");
		}

		/// <summary>
		/// Returns the name (without the 'name prefix') of the command parameter as used in a correct command string.
		/// </summary>
		/// <param name="baseName">Base name of the parameter.</param>
		/// <returns>Name of the parameter with name prefix.</returns>
		public virtual string GetCommandParameterName(string baseName)
		{
			return "@" + baseName;
		}
	}
}
