/*
 * Holds data export settings: the target file name, whether formatted values are used, and a
 * writable array of data sources.
 */
using Easymap.AddIn.Common;

namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IDataExportInfo 
	{
		string Filename{get;set;}
		bool UseFormattedValues{get;set;}
		LTComponentArrayWriteable DataSources{get;}
	}
}
