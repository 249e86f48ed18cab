/*
 * Lets COM clients reach documents by index, check whether a file is open, and create documents,
 * empty or from a file, with or without runtime licenses.
 */
namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IDocumentCollection 
	{
		[System.Runtime.InteropServices.DispId(0)]
		Document this[int index]{get;}
		int Count{get;}
		Document CreateDoc(string filename, bool show, bool createAlways);
		Document CreateEmptyDoc(bool show, bool createAlways);
		bool IsDocumentOpen(string filename, bool show);
		Document CreateDocLicensed(string filename, bool show, bool createAlways,RuntimeLicenseCollection licenses);
		/// <summary>
		/// COM has no overloading, so the type library exporter gives this second CreateDocLicensed
		/// a decorated name such as CreateDocLicensed_2; it takes the license collection as a plain
		/// object.
		/// </summary>
		Document CreateDocLicensed(string filename, bool show, bool createAlways, object runtimeLicenseCollection);
		RuntimeLicenseCollection CreateRuntimeLicenseCollection();
	}
}
