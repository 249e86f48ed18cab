/*
 * Exposes table data sources by index, with membership and position tests, adding, Refresh, and
 * lookup by name or by caption.
 */
namespace Easymap.AddIn.COM
{
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch )]
	public interface IDataSourceCollection 
	{
		#region DataSourceCollection
		/// <summary>
		/// Unlike the column collection, this interface has no Remove member; the default indexer
		/// returns TableDataSource.
		/// </summary>
		[System.Runtime.InteropServices.DispId(0)]
		Easymap.AddIn.Data.TableDataSource this[int index]{get;}
		bool	Contains(Easymap.AddIn.Data.TableDataSource item);
		int		Count{get;}
		int		IndexOf(Easymap.AddIn.Data.TableDataSource item);
		void	Add(Easymap.AddIn.Data.TableDataSource item);
		void Refresh();
		Easymap.AddIn.Data.TableDataSource FindByName(string name);
		Easymap.AddIn.Data.TableDataSource FindByCaption(string caption);
		#endregion
	}
}
