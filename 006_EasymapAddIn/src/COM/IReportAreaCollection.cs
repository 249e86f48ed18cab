/*
 * Holds string keys for COM clients: they are read by index through the default DispId 0 indexer,
 * counted, and added or removed by key.
 */
namespace Easymap.AddIn.COM {
	using System.Runtime.InteropServices;
	using Easymap.AddIn.Data;
	
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IReportAreaCollection {
		[DispId(0)]
		string this[int index] { get;}
		int Count { get; }
		void Add(string key);
		void Remove(string key);
	}
}
