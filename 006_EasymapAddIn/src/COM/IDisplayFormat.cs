/*
 * Exposes a display format's format string and alignment, and converts a value to its displayed
 * text.
 */
using Easymap.AddIn.Data.DisplayFormat;

namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IDisplayFormat 
	{
		 string FormatString{get;}
		 DisplayFormatAlignment Alignment{get;}
		 
		/// <summary>
		/// ConvertToString takes object, so script callers can pass any variant value.
		/// </summary>
		string ConvertToString(object value);
	}
}
