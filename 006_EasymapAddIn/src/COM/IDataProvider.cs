/*
 * Describes a data provider to COM callers: its titles and icon, whether it can be used or
 * retrieve data, the selected table name, its column schema and a Refresh call.
 */
using Easymap.AddIn.Common;
namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IDataProvider
	{
		#region LTComponent
		string Name{get;set;}
		string Caption{get;set;}
		Common.LTComponentCollection Items{get;}
		bool Deleted{get;}
		#endregion

		#region DataProvider
		string	Title{get;}
		string	TableTitle{get;}
		System.Drawing.Icon Icon{get;}
		bool	CanUse{get;}
		bool	CanRetrieveData{get;}
		string	SelectedTableName{get;set;}
		/// <summary>
		/// Schema is a managed array, which COM clients receive as a SAFEARRAY.
		/// </summary>
		Data.Column[] Schema{get;}
		void Refresh();

		#endregion
	}
}
