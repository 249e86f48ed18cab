/*
 * Declares two dispatch-only COM interfaces for table data providers, one named for SQL Server and
 * one for ODBC. Both share the same leading members for name, items, availability, selected table
 * and column schema. Both then add members marked External for the connection string and the table
 * and view names.
 */
using System;
using System.Runtime.InteropServices;

namespace Easymap.AddIn.COM
{
	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IMSSQLDataProvider
	{
		string Name { get; set; }
		string Caption { get; set; }
		Easymap.AddIn.Common.LTComponentCollection Items { get; }
		bool Deleted { get; }
		string Title { get; }
		string TableTitle { get; }
		System.Drawing.Icon Icon { get; }
		bool CanUse { get; }
		bool CanRetrieveData { get; }
		string SelectedTableName { get; set; }
		Easymap.AddIn.Data.Column[] Schema { get; }
		void Refresh();

		// External
		string ConnectionString { get; set; }
		/// <summary>
		/// TableNames and ViewNames are exposed as separate string arrays.
		/// </summary>
		string[] TableNames { get; }
		string[] ViewNames { get; }
	}

	[ComVisible(true), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IODBCDataProvider
	{
		string Name { get; set; }
		string Caption { get; set; }
		Easymap.AddIn.Common.LTComponentCollection Items { get; }
		bool Deleted { get; }
		string Title { get; }
		string TableTitle { get; }
		System.Drawing.Icon Icon { get; }
		bool CanUse { get; }
		bool CanRetrieveData { get; }
		string SelectedTableName { get; set; }
		Easymap.AddIn.Data.Column[] Schema { get; }
		void Refresh();

		// External
		string DisplayConnectionDialog(IntPtr hwnd);
		string ConnectionString { get; set; }
		string[] TableNames { get; }
		string[] ViewNames { get; }
	}
}
