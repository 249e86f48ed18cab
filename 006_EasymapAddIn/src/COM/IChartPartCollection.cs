/*
 * Lists the dispatch members for managing chart parts: indexed read, creating a part, adding,
 * searching, counting and removing.
 */
using Easymap.AddIn.Analyse;

namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IChartPartCollection 
	{

		/// <summary>
		/// DispId 0 makes the indexer the default member, so scripts can write parts(i) instead of
		/// naming the Item property.
		/// </summary>
		[System.Runtime.InteropServices.DispId(0)]
		ChartPart this[int index]{get;}
		ChartPart CreateChartPart();
		ChartPart AddNew();
		void Add(ChartPart part);
		void Clear();
		int Count{get;}
		bool Contains(ChartPart part);
		bool Remove(ChartPart part);
		int IndexOf(ChartPart part);
		void RemoveAt(int index);
	}
}
