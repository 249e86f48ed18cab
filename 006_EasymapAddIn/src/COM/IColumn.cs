/*
 * Exposes a data column to COM clients: its type, visibility and read-only flags, bound column
 * name and display format, reading and writing its value in a given row, and its extended
 * properties.
 */
using System;

namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IColumn 
	{
		#region LTComponent
		string Name{get;set;}
		string Caption{get;set;}
		Common.LTComponentCollection Items{get;}
		bool Deleted{get;}
		#endregion

		#region Column

		Type	DataType{get;set;}
		bool	Hidden{get;set;}
		bool	IsCalculated{get;}
		bool	ReadOnly{get;}
		bool Visible{get;set;}
		string	BoundColumnName{get;set;}
		Easymap.AddIn.Data.DisplayFormat.DisplayFormat DisplayFormat{get;set;}
		/// <summary>
		/// The three Create methods return formats typed as the base, number and key format
		/// classes; DisplayFormat is set through its own property.
		/// </summary>
		Easymap.AddIn.Data.DisplayFormat.DisplayFormat CreateTextDisplayFormat();
		Easymap.AddIn.Data.DisplayFormat.NumberDisplayFormat CreateNumberDisplayFormat();
		Easymap.AddIn.Data.DisplayFormat.KeyDisplayFormat CreateKeyDisplayFormat();
		/// <summary>
		/// GetValue, GetStringValue and SetValue each take the row as an argument, so the column
		/// works on one cell at a time; GetStringValue returns text instead of the raw object.
		/// </summary>
		object GetValue(Easymap.AddIn.Data.Row row);
		string GetStringValue(Easymap.AddIn.Data.Row row);
		void SetValue(Easymap.AddIn.Data.Row row, object value);
		int	DisplayIndex{get;}
		Easymap.AddIn.Data.ColumnExtendedPropertyCollection ExtendedProperties{get;}
		#endregion

	}
}
