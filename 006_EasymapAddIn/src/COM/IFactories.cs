/*
 * Exposes a document's factories to COM, here only the read-only CommonFactory.
 */
namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IFactories 
	{
		Easymap.AddIn.Common.CommonFactory CommonFactory{get;}
	}
}
