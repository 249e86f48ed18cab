/*
 * Wraps a document view for COM and data binding, casting the wrapped object to EMView for each
 * member. The view's list and its filtered view are exposed as data-source wrappers for the
 * document. IListSource binding reads its list through the ViewDataSource wrapper.
 */
using IView = Easymap.AddIn.COM.IView;
using System.Collections;
using Easymap.AddIn.Common;
using Easymap.AddIn.COM;
using System.ComponentModel;
using BriveVik.Data.Common.Views;
using System.Runtime.InteropServices;

namespace Easymap.AddIn.Data
{
    /// <summary>
    /// Represents a natural subset of a data source with own filter settings
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IView))]
    [ComSourceInterfaces(typeof(LTComponentEvents))]
    public class View : LTComponent, IListSource, IView
    {
            internal View()
			{
			}

			internal BriveVik.Easymap.App.DataManager.EMView EMView
			{
				get
				{
					return (BriveVik.Easymap.App.DataManager.EMView)this.Object;
				}
			}

			public ViewMode ViewMode
			{
				get
				{
					// Casts the view to DefaultView, so a view of another kind throws
					// InvalidCastException; the numeric mode is reinterpreted as the COM ViewMode
					// enum.
					return (ViewMode)((DefaultView)EMView).ViewMode;
				}
			}

			public ViewDataSource GetDataSource()
			{
                return Creator.CreateWrapper<ViewDataSource>(EMView.GetList(), this.Document);
			}

			public bool DataViewEnabled
			{
				get
				{
					return EMView.UseFilteredView;
					
				}
				set
				{
					EMView.UseFilteredView = value;
				}
			}

			public FilteredDataSource GetDataView()
			{
                return Creator.CreateWrapper<FilteredDataSource>(EMView.GetFilteredView(), this.Document);
            }
			bool IListSource.ContainsListCollection
			{
				get
				{
					return ((BriveVik.Data.Common.Views.View)EMView).ContainsListCollection;
				}
			}

			IList IListSource.GetList()
			{
				return GetDataSource().GetList();
			}
		}
    }
