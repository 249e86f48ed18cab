/*
 * Stores string document variables keyed by string, with a count, removal by key and a list of all
 * keys.
 */
namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IDocumentVariablesCollection 
	{

		[System.Runtime.InteropServices.DispId(0)]
		string this[string key]{get;set;}
		int Count{get;}
		void Remove(string key);
		string[] Keys{get;}
	}
}
