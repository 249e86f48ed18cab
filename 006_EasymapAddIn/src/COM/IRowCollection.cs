/*
 * Gives COM clients read-only, indexed access to rows through the default member, together with a
 * Count.
 */
namespace Easymap.AddIn.COM {
	using System.Runtime.InteropServices;
	using Easymap.AddIn.Data;
	
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface IRowCollection {
		[DispId(0)]
		Row this[int index] { get;}
		int Count { get; }
	}
}
