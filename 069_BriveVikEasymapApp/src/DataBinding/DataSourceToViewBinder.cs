using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Doc.Attributes;

namespace BriveVik.Easymap.App.DataBinding
{
	/// <summary>
	/// Links a table (BindFrom) to a query that reads it (BindTo, an EMView). A batch update of the
	/// table unbinds its bindings (UnBind) and binds them again at its end (Bind): the view follows
	/// with a batch update of its own, so the grids and layers showing the view are rebound once
	/// the table's rows are there again. Outside a batch update Bind resets the view.
	/// </summary>
	[BoundProperty("BindFrom", BindingType.normal)]
	[BoundProperty("BindTo", BindingType.normal)]
	public class DataSourceToViewBinder : BaseDataBinder
	{
		private bool m_ViewBatchUpdateStarted;

		public DataSourceToViewBinder()
		{
		}

		public DataSourceToViewBinder(EMDocument doc)
			: base(doc)
		{
		}

		private EMView View
		{
			get { return Document == null || BindTo == null ? null : Document.FindNamedObject(BindTo) as EMView; }
		}

		public override void Bind()
		{
			EMView view = View;
			if (view == null || view.IsDisposed)
			{
				m_ViewBatchUpdateStarted = false;
				return;
			}
			if (m_ViewBatchUpdateStarted)
			{
				m_ViewBatchUpdateStarted = false;
				view.EndBatchUpdate();
			}
			else
			{
				view.Reset();
			}
		}

		public override void UnBind()
		{
			EMView view = View;
			if (view == null || view.IsDisposed || m_ViewBatchUpdateStarted)
			{
				return;
			}
			view.BeginBatchUpdate();
			m_ViewBatchUpdateStarted = true;
		}
	}
}
