/*
 * Adds file settings to the data provider members: a file name, a UseHeaders flag, a SkipRows
 * count, and read-only lists of table and view names.
 */
namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IExcelDataProvider
	{

		#region LTComponent
		string Name{get;set;}
		string Caption{get;set;}
		Common.LTComponentCollection Items{get;}
		bool Deleted{get;}
		#endregion

		#region DataProvider
		/// <summary>
		/// This block repeats IDataProvider member for member, so the same late-bound script code
		/// can drive either provider by name.
		/// </summary>
		string	Title{get;}
		string	TableTitle{get;}
		System.Drawing.Icon Icon{get;}
		bool	CanUse{get;}
		bool	CanRetrieveData{get;}
		string	SelectedTableName{get;set;}
		Data.Column[] Schema{get;}
		void Refresh();
		#endregion

		#region ExcelDataProvider

		string	Filename{get;set;}
		bool	UseHeaders{get;set;}
		int	SkipRows{get;set;}
		string[] TableNames{get;}
		string[] ViewNames{get;}

		#endregion
	}
}
