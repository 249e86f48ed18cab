using BriveVik.Common.Interfaces;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;

namespace BriveVik.Easymap.App.DataManager
{
	/// <summary>
	/// Data source of an EMView in default mode: reaches the document through the view's
	/// ViewManager; batch updates are those of the view.
	/// </summary>
	public class EMViewDataSource : ViewDataSource, IViewManagerProperty, IEMDocumentProperty, IBatchUpdate
	{
		public EMViewDataSource()
			: base()
		{
		}

		/// <summary>
		/// The view's view manager; assigning it is not supported.
		/// </summary>
		public ViewManager ViewManager
		{
			get { return ((IViewManagerProperty)View)?.ViewManager; }
			set
			{
				throw new System.NotSupportedException();
			}
		}

		/// <summary>
		/// The document of the view's view manager; assigning it is not supported.
		/// </summary>
		public EMDocument Document
		{
			get { return ViewManager?.Document; }
			set
			{
				throw new System.NotSupportedException();
			}
		}

		public override FilterRow CreateFilterRow()
		{
			return new EMFilterRow(Document, this);
		}

		public void BeginBatchUpdate()
		{
			((EMView)View).BeginBatchUpdate();
		}

		public bool BatchUpdateInProgress
		{
			get { return ((EMView)View).BatchUpdateInProgress; }
		}

		public void EndBatchUpdate()
		{
			((EMView)View).EndBatchUpdate();
		}
	}
}
