/*
 * Lets COM clients add runtime license entries by name, company and key, read how many are held,
 * and clear them.
 */
namespace Easymap.AddIn.COM {
	using System.Runtime.InteropServices;
	using Easymap.AddIn.Data;
	
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IRuntimeLicenseCollection {
		void Add(string licenseName, string licenseCompany, string licenseKey);
		int Count { get; }
		void Clear();
	}
}
