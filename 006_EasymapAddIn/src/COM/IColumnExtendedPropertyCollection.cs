/*
 * Exposes extended column properties as string values that are read and written by property name.
 */
namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IColumnExtendedPropertyCollection
	{
		[System.Runtime.InteropServices.DispId(0)]
		string this[string propertyName]{get;set;}
	}
}
