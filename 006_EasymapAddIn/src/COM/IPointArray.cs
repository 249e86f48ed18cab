/*
 * Lets COM clients read points by index, count them, remove one by position and get a new one from
 * AddNew; DispId 0 makes the indexer the default member.
 */
namespace Easymap.AddIn.COM {
	using System.Runtime.InteropServices;
	using Easymap.AddIn.Common.Graphics;
	
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IPointArray {
		[DispId(0)]
        PointF this[int index] { get;}
		int Count { get; }
		void RemoveAt(int index);
        PointF AddNew();
	}
}
