/*
 * Gives COM clients indexed read access to reports through the default indexer, plus
 * SetReportItem, which takes a report and a string key and returns a bool.
 */
namespace Easymap.AddIn.COM {
	using System.Runtime.InteropServices;
	using Easymap.AddIn.Common;
	using Easymap.AddIn.Reports;
	
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IReportCollection {
		[DispId(0)]
		Report this[int index] { get;}
		int Count { get; }
		bool SetReportItem(Report report, string key);
	}
}
