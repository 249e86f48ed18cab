/*
 * GetTables works through the ODBC handle chain in a fixed order. It allocates an environment,
 * then a connection, connects without a dialog, allocates a statement, runs SQLTables and reads
 * each row column by column into a string DataTable. Every step checks its result with SQLisOK and
 * throws on failure. Each handle is released in its own finally block, in reverse order, so an
 * exception at any depth still frees what was already allocated. The class holds no state; the
 * other constants and imports are there for callers.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;

namespace BriveVik.Data.Providers.ODBCDataProvider
{
	/// <summary>
	/// Calls into the ODBC driver manager (odbc32 on Windows; on other systems the unixODBC
	/// library, mapped to this name in the program's configuration) for the connection dialog
	/// and for the driver's table list where System.Data gives no schema (Mono).
	/// </summary>
	public static class ODBCDataProviderWinApi
	{
		/// <summary>
		/// Handle types for SQLAllocHandle and SQLFreeHandle; each handle must be freed with the
		/// type it was allocated as.
		/// </summary>
		public const short SQL_HANDLE_ENV = 1;
		public const short SQL_HANDLE_DBC = 2;
		public const short SQL_HANDLE_STMT = 3;
		/// <summary>
		/// SQLFetch returns this after the last row; it is neither success code, so the fetch loop
		/// in GetTables ends on it.
		/// </summary>
		public const short SQL_NO_DATA = 100;
		/// <summary>
		/// Asks SQLGetData for UTF-16 text, which is why the buffer is decoded with
		/// Encoding.Unicode.
		/// </summary>
		public const short SQL_C_WCHAR = -8;

		public const short SQL_SUCCESS = 0;
		public const short SQL_SUCCESS_WITH_INFO = 1;

		/// <summary>
		/// Completion modes for SQLDriverConnect; GetTables passes NOPROMPT with no window so the
		/// driver never shows a dialog.
		/// </summary>
		public const ushort SQL_DRIVER_NOPROMPT = 0;
		public const ushort SQL_DRIVER_COMPLETE = 1;
		public const ushort SQL_DRIVER_PROMPT = 2;
		public const ushort SQL_DRIVER_COMPLETE_REQUIRED = 3;

		/// <summary>True for SQL_SUCCESS and SQL_SUCCESS_WITH_INFO.</summary>
		public static bool SQLisOK(short result)
		{
			// SQL_SUCCESS_WITH_INFO also counts as success, so a value truncated by SQLGetData
			// still yields its data.
			return result == SQL_SUCCESS || result == SQL_SUCCESS_WITH_INFO;
		}

		[DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
		public static extern short SQLAllocEnv(out IntPtr environmentHandle);

		[DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
		public static extern short SQLAllocConnect(IntPtr environmentHandle, out IntPtr connectionHandle);

		[DllImport("odbc32.dll", EntryPoint = "SQLDriverConnectW", CharSet = CharSet.Unicode)]
		public static extern short SQLDriverConnect(IntPtr connectionHandle, IntPtr windowHandle, string inConnectionString, short inConnectionStringLength,
			StringBuilder outConnectionString, short bufferLength, out short outConnectionStringLength, ushort driverCompletion);

		[DllImport("odbc32.dll", CharSet = CharSet.Unicode)]
		public static extern short SQLFreeHandle(short handleType, IntPtr handle);

		[DllImport("odbc32.dll")]
		public static extern short SQLAllocHandle(short handleType, IntPtr inputHandle, out IntPtr outputHandle);

		[DllImport("odbc32.dll", EntryPoint = "SQLTablesW", CharSet = CharSet.Unicode)]
		public static extern short SQLTables(IntPtr statementHandle, string catalogName, short catalogLength, string schemaName, short schemaLength,
			string tableName, short tableLength, string tableType, short tableTypeLength);

		[DllImport("odbc32.dll")]
		public static extern short SQLFetch(IntPtr statementHandle);

		/// <summary>
		/// Buffer length and indicator are pointer-sized in ODBC, hence IntPtr.
		/// </summary>
		[DllImport("odbc32.dll")]
		public static extern short SQLGetData(IntPtr statementHandle, ushort columnNumber, short targetType, byte[] targetValue, IntPtr bufferLength, out IntPtr lengthOrIndicator);

		[DllImport("odbc32.dll")]
		public static extern short SQLDisconnect(IntPtr connectionHandle);

		/// <summary>
		/// The driver's list of tables of the given type (SQLTables), with the columns of the
		/// "Tables" schema collection: TABLE_CAT, TABLE_SCHEM, TABLE_NAME, TABLE_TYPE, REMARKS.
		/// </summary>
		public static DataTable GetTables(string connectionString, string tableType)
		{
			var result = new DataTable("Tables");
			foreach (var name in new[] { "TABLE_CAT", "TABLE_SCHEM", "TABLE_NAME", "TABLE_TYPE", "REMARKS" })
				result.Columns.Add(name, typeof(string));
			IntPtr hEnv, hDbc, hStmt;
			// An allocation that fails throws before its try block is entered, so only handles
			// that exist get freed.
			if (!SQLisOK(SQLAllocEnv(out hEnv)))
				throw new InvalidOperationException("SQLAllocEnv");
			try
			{
				if (!SQLisOK(SQLAllocConnect(hEnv, out hDbc)))
					throw new InvalidOperationException("SQLAllocConnect");
				try
				{
					short outLength;
					if (!SQLisOK(SQLDriverConnect(hDbc, IntPtr.Zero, connectionString, (short)connectionString.Length, new StringBuilder(1024), 1024, out outLength, SQL_DRIVER_NOPROMPT)))
						throw new InvalidOperationException("SQLDriverConnect");
					try
					{
						if (!SQLisOK(SQLAllocHandle(SQL_HANDLE_STMT, hDbc, out hStmt)))
							throw new InvalidOperationException("SQLAllocHandle");
						try
						{
							// Null names with length 0 place no restriction on catalog, schema or
							// table; only the table type filters.
							if (!SQLisOK(SQLTables(hStmt, null, 0, null, 0, null, 0, tableType, (short)tableType.Length)))
								throw new InvalidOperationException("SQLTables");
							var buffer = new byte[2048];
							while (SQLisOK(SQLFetch(hStmt)))
							{
								var row = result.NewRow();
								for (int i = 0; i < result.Columns.Count; i++)
								{
									IntPtr length;
									// A negative indicator marks a null value and leaves the cell
									// DBNull. The length is in bytes and is capped to leave room
									// for the terminator. For example, a 3000-byte value is read
									// as 2046 bytes, which is 1023 characters.
									if (SQLisOK(SQLGetData(hStmt, (ushort)(i + 1), SQL_C_WCHAR, buffer, (IntPtr)buffer.Length, out length)) && (long)length >= 0)
										row[i] = Encoding.Unicode.GetString(buffer, 0, (int)Math.Min((long)length, buffer.Length - 2));
								}
								result.Rows.Add(row);
							}
						}
						finally
						{
							SQLFreeHandle(SQL_HANDLE_STMT, hStmt);
						}
					}
					finally
					{
						// The connection must be disconnected before its handle is freed.
						SQLDisconnect(hDbc);
					}
				}
				finally
				{
					SQLFreeHandle(SQL_HANDLE_DBC, hDbc);
				}
			}
			finally
			{
				SQLFreeHandle(SQL_HANDLE_ENV, hEnv);
			}
			return result;
		}
	}
}
