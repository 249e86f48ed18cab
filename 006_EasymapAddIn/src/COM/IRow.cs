/*
 * Lets COM clients read and write a row's cells by column position, either as objects or, when
 * reading, as strings.
 */
namespace Easymap.AddIn.COM {	
	using System.Runtime.InteropServices;
	
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IRow {
		object  GetValue(int columnIndex);
		void    SetValue(int columnIndex, object value);
		string  GetStringValue(int columnIndex);
	}
}
