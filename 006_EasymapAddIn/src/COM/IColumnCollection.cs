/*
 * Offers name-bound COM access to a column collection: indexed read, membership and position
 * tests, adding, removing, and lookup by name or by caption.
 */
using Easymap.AddIn.Data;

namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IColumnCollection
	{

		/// <summary>
		/// As the default member, this indexer lets late-bound callers write columns(i).
		/// </summary>
		[System.Runtime.InteropServices.DispId(0)]
		Easymap.AddIn.Data.Column	this[int index]{get;}
		bool	Contains(Easymap.AddIn.Data.Column item);
		int		Count{get;}
		int		IndexOf(Easymap.AddIn.Data.Column item);
		void	Add(Easymap.AddIn.Data.Column item);
		bool	Remove(Easymap.AddIn.Data.Column item);
		Easymap.AddIn.Data.Column FindByName(string name);
		Easymap.AddIn.Data.Column FindByCaption(string caption);
	}
}
