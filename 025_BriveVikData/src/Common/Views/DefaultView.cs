using System;
using System.Xml;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views.Editors;

namespace BriveVik.Data.Common.Views
{
	/// <summary>
	/// A view in one of two modes: Default shows the rows of its tree through a ViewDataSource,
	/// Aggregate groups them through an AggregatedViewDataSource. The root item's data source is
	/// replaced when the mode and the root do not fit each other. The mode is saved as the
	/// "ViewMode" attribute of the view.
	/// </summary>
	public class DefaultView : View, IDefaultView
	{
		private ViewMode m_ViewMode = ViewMode.Default;

		public DefaultView()
		{
		}

		public virtual ViewMode ViewMode
		{
			get { return m_ViewMode; }
			set
			{
				if (m_ViewMode == value)
				{
					return;
				}
				ViewMode oldValue = m_ViewMode;
				m_ViewMode = value;
				EnsureRootDataSource();
				RaisePropertyChanged("ViewMode", oldValue, value);
			}
		}

		/// <summary>
		/// The data layer has no editor of its own: the application's views (which know their
		/// document) create the editor host.
		/// </summary>
		public override IViewEditorHost CreateViewEditorHost()
		{
			throw new NotSupportedException("DefaultView has no editor host; it is supplied by a derived view.");
		}

		/// <summary>
		/// The data source the root item of a view in the given mode shows its rows through.
		/// </summary>
		protected virtual DataSource CreateViewDataSource(ViewMode mode)
		{
			if (mode == ViewMode.Aggregate)
			{
				return new AggregatedViewDataSource();
			}
			return new ViewDataSource();
		}

		protected override void OnViewItemChanged()
		{
			base.OnViewItemChanged();
			// A root item that brings its own kind of data source (an aggregating item) keeps it;
			// only the plain one every item makes itself is fitted to the mode.
			DataSourceViewItem root = ViewItem as DataSourceViewItem;
			if (root != null && root.DataSource != null && root.DataSource.GetType() != typeof(ViewDataSource))
			{
				return;
			}
			EnsureRootDataSource();
		}

		/// <summary>
		/// Gives the root item a data source of the current mode when it has none or one of the
		/// other mode (or still the plain default one the item made itself).
		/// </summary>
		protected void EnsureRootDataSource()
		{
			DataSourceViewItem root = ViewItem as DataSourceViewItem;
			if (root == null)
			{
				return;
			}
			DataSource current = root.DataSource;
			bool aggregate = m_ViewMode == ViewMode.Aggregate;
			bool fits = current != null
				&& (current is AggregatedDataSource) == aggregate
				&& !(current.GetType() == typeof(ViewDataSource) && current.Columns.Count == 0);
			if (fits)
			{
				return;
			}
			DataSource created = CreateViewDataSource(m_ViewMode);
			if (created == null || (current != null && created.GetType() == current.GetType()))
			{
				if (created != null)
				{
					created.Dispose();
				}
				return;
			}
			IViewProperty vp = created as IViewProperty;
			if (vp != null)
			{
				vp.View = this;
			}
			created.Caption = Caption;
			root.DataSource = created;
			if (current != null)
			{
				current.Dispose();
			}
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xml = new LTXmlReaderHelper(reader);
			ViewMode mode;
			if (Enum.TryParse(xml.GetAttribute("ViewMode", m_ViewMode.ToString()), out mode))
			{
				m_ViewMode = mode;
			}
			xml.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xml = new LTXmlWriterHelper(writer);
			xml.WriteAttributeString("ViewMode", m_ViewMode.ToString());
			xml.WriteBaseClass(base.WriteXml);
		}
	}
}
