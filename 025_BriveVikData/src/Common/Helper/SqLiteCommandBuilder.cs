/*
 * Builds SQLite statement text by concatenating the given table, column, value and where-clause
 * strings exactly as passed. Callers must therefore supply any quoting or parameter names
 * themselves. Column definitions go through ToColumnDefinition and ToTypeDefinition, and lists are
 * joined by the base class's comma helper. The builder holds no state, so one shared Default
 * instance can serve every caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BriveVik.Data.Common.Helper
{
	public class SqLiteCommandBuilder : CommandBuilder
	{
		public static readonly SqLiteCommandBuilder Default = new SqLiteCommandBuilder();

		public override string GetSelectStatement(string tableName, IEnumerable<string> columns, WhereClause whereClause)
		{
			string command = null;
			if (whereClause != null)
			{
				// The where clause is rendered through its ToString, e.g. columns a,b, table t and
				// clause id=5 give "SELECT a,b FROM t WHERE id=5;".
				command = string.Format("SELECT {0} FROM {1} WHERE {2};", GetCommaSeparated(columns), tableName, whereClause);
			}
			else
			{
				command = "SELECT " + GetCommaSeparated(columns) + " FROM " + tableName + ";";
			}
			return command;
		}

		public override string GetDeleteStatement(string tableName, WhereClause whereClause)
		{
			// Without a where clause there is no condition, so the statement removes all rows.
			var whereClStr = whereClause == null ? string.Empty : " WHERE " + whereClause.ToString();
			var deleteStatement = "DELETE FROM " + tableName + whereClStr + ";";
			return deleteStatement;
		}

		private string ToTypeDefinition(DbType type)
		{
			// Only these six DbType values are mapped. Any other type throws
			// NotImplementedException, which aborts building the whole CREATE TABLE or ALTER TABLE
			// text.
			switch (type)
			{
				case DbType.String:
					return "TEXT";

				case DbType.Int32:
					return "INT8";

				case DbType.UInt32:
					return "UNSIGNED INT8";

				case DbType.UInt64:
					return "UNSIGNED BIGINT";

				case DbType.Single:
					return "FLOAT";

				case DbType.Double:
					return "DOUBLE";
			}
			throw new NotImplementedException();
		}

		private string ToColumnDefinition(ColumnDefinition cd)
		{
			// Example: column "id" of type Int32, not nullable and primary key, gives "id INT8 NOT
			// NULL PRIMARY KEY".
			var nullClause = cd.AllowNull ? string.Empty : " NOT NULL";
			var primaryKeyClause = cd.PrimaryKey ? " PRIMARY KEY" : string.Empty;
			var res = cd.ColumnName + " " + ToTypeDefinition(cd.DbType) + nullClause + primaryKeyClause;

			return res;
		}

		public override string GetCreateTableStatement(string tableName, bool checkExists, IEnumerable<ColumnDefinition> columnDefinitions)
		{
			var columnPart = GetCommaSeparated(columnDefinitions.Select(_cd => ToColumnDefinition(_cd)));

			var ifNotExists = checkExists ? " IF NOT EXISTS" : string.Empty;

			var res = "CREATE TABLE" + ifNotExists + " " + tableName + " (" + columnPart + ");";

			return res;
		}

		public string GetAddColumnStatement(string tableName, ColumnDefinition columnDefinition)
		{
			var columnPart = ToColumnDefinition(columnDefinition);

			var res = "ALTER TABLE " + tableName + " ADD " + columnPart + ";";

			return res;
		}

		public override string GetCreateIndexStatement(string tableName, bool checkExists, string columnName, string indexName)
		{
			var ifNotExists = checkExists ? " IF NOT EXISTS" : string.Empty;

			var res = "CREATE INDEX" + ifNotExists + " " + indexName + " ON " + tableName + " (" + columnName + ");";
			return res;
		}

		public override string GetInsertIntoStatement(string tableName, IEnumerable<ColumnValuePair> values)
		{
			// Columns and values are enumerated separately, so each value lines up with the column
			// of the same pair. Values are inserted verbatim.
			var columnsPart = GetCommaSeparated(values.Select(_kvp => _kvp.Column));
			var valuesPart = GetCommaSeparated(values.Select(_kvp => _kvp.Value));
			var res = "INSERT INTO " + tableName + " (" + columnsPart + ") VALUES (" + valuesPart + ");";
			return res;
		}

		public override string GetUpdateStatement(string tableName, IEnumerable<ColumnValuePair> values, WhereClause whereClause)
		{
			// Unlike select and delete, an update demands a condition: a null where clause throws
			// rather than producing an UPDATE for every row.
			if (whereClause == null) throw new ArgumentNullException("whereClause");
			var columnsPart = GetCommaSeparated(values.Select(_kvp => _kvp.ToString()));
			var res = string.Format("UPDATE {0} SET {1} WHERE {2};", tableName, columnsPart, whereClause);

			return res;
		}
	}
}
