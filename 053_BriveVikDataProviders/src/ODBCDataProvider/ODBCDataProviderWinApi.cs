using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BriveVik.Data.Providers.ODBCDataProvider
{
	/// <summary>
	/// Calls into the ODBC driver manager (odbc32 on Windows; on other systems the unixODBC
	/// library, mapped to this name in the program's configuration) for the connection dialog.
	/// </summary>
	public static class ODBCDataProviderWinApi
	{
		public const short SQL_HANDLE_ENV = 1;
		public const short SQL_HANDLE_DBC = 2;

		public const short SQL_SUCCESS = 0;
		public const short SQL_SUCCESS_WITH_INFO = 1;

		public const ushort SQL_DRIVER_NOPROMPT = 0;
		public const ushort SQL_DRIVER_COMPLETE = 1;
		public const ushort SQL_DRIVER_PROMPT = 2;
		public const ushort SQL_DRIVER_COMPLETE_REQUIRED = 3;

		/// <summary>True for SQL_SUCCESS and SQL_SUCCESS_WITH_INFO.</summary>
		public static bool SQLisOK(short result)
		{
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
	}
}
