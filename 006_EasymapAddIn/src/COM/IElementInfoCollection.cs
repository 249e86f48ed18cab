/*
 * Lists element info entries by position through a default indexer and looks one up by its key
 * with GetByKey.
 */
namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IElementInfoCollection
	{
		[System.Runtime.InteropServices.DispId(0)]
		Common.ElementInfo	this[int index]{get;}
		int	Count{get;}
		Common.ElementInfo	GetByKey(object key);
	}
}
