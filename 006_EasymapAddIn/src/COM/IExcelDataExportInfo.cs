/*
 * Holds the same three settings as IDataExportInfo under a separate interface: file name,
 * formatted-values flag and writable data source array.
 */
using Easymap.AddIn.Common;
namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IExcelDataExportInfo
	{
		string Filename{get;set;}
		bool UseFormattedValues{get;set;}
		LTComponentArrayWriteable DataSources{get;}
	}
}
