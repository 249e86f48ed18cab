using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Views.Editors;

namespace BriveVik.Data.Common.Views
{
	/// <summary>
	/// Base class of the views: a named component whose rows come from its tree of view items
	/// (ViewItem). The data sources the items look their tables up in are given by the owner
	/// (DataSources). The tree is saved with the view ("ViewItem" element).
	/// </summary>
	public abstract class View : LTComponent, IView
	{
		private IViewItem m_ViewItem;
		private IEnumerable<ILTComponent> m_DataSources;
		private string m_EditSnapshot;
		private int m_EditCount;

		protected View()
		{
		}

		#region IView Members

		/// <summary>
		/// The components the source items of the tree look their tables up in (by name).
		/// </summary>
		public virtual IEnumerable<ILTComponent> DataSources
		{
			get { return m_DataSources; }
			set
			{
				m_DataSources = value;
				Reset();
			}
		}

		/// <summary>
		/// Root of the tree; a new root is given this view, the old one is let go of (not
		/// disposed, the caller may still use it).
		/// </summary>
		public virtual IViewItem ViewItem
		{
			get { return m_ViewItem; }
			set
			{
				if (m_ViewItem == value)
				{
					return;
				}
				if (m_ViewItem != null)
				{
					m_ViewItem.View = null;
				}
				m_ViewItem = value;
				if (m_ViewItem != null)
				{
					m_ViewItem.Parent = null;
					m_ViewItem.View = this;
				}
				OnViewItemChanged();
			}
		}

		protected virtual void OnViewItemChanged()
		{
		}

		public abstract IViewEditorHost CreateViewEditorHost();

		/// <summary>
		/// Unbinds the tree from the rows; the next GetList binds it again.
		/// </summary>
		public virtual void Reset()
		{
			if (m_ViewItem != null)
			{
				m_ViewItem.Reset();
			}
		}

		/// <summary>
		/// Keeps a copy of the tree, so EndEdit(true) can put it back (nested calls keep the
		/// outermost copy).
		/// </summary>
		public virtual void BeginEdit()
		{
			if (m_EditCount++ == 0)
			{
				m_EditSnapshot = m_ViewItem == null ? null : ObjectToStringConverter.ToXmlString(m_ViewItem, null);
			}
		}

		/// <summary>
		/// Ends an edit; reset puts the tree back as it was at BeginEdit (the edited tree is
		/// disposed), otherwise the edits stay.
		/// </summary>
		public virtual void EndEdit(bool reset)
		{
			if (m_EditCount == 0)
			{
				return;
			}
			if (--m_EditCount > 0)
			{
				return;
			}
			string snapshot = m_EditSnapshot;
			m_EditSnapshot = null;
			if (!reset)
			{
				return;
			}
			IViewItem edited = m_ViewItem;
			ViewItem = (IViewItem)ObjectToStringConverter.FromXmlString(snapshot, null);
			if (edited != null && edited != m_ViewItem)
			{
				edited.Dispose();
			}
			Reset();
		}

		#endregion

		#region IDataSourceSource / IListSource Members

		/// <summary>
		/// The data source of the tree's root, bound to its rows (null without a tree).
		/// </summary>
		public virtual IDataSource GetList()
		{
			return m_ViewItem == null ? null : m_ViewItem.GetIDataSource();
		}

		IList IListSource.GetList()
		{
			return GetList() as IList;
		}

		public bool ContainsListCollection
		{
			get { return false; }
		}

		#endregion

		#region XML

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xml = new LTXmlReaderHelper(reader);
			xml.ReadElements(base.ReadXml);
			ViewItem = (IViewItem)xml.Read("ViewItem", ViewItem);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xml = new LTXmlWriterHelper(writer);
			xml.WriteBaseClass(base.WriteXml);
			xml.Write("ViewItem", ViewItem);
		}

		#endregion

		public override void Dispose()
		{
			IViewItem item = m_ViewItem;
			m_ViewItem = null;
			if (item != null)
			{
				item.Dispose();
			}
			m_DataSources = null;
			base.Dispose();
		}
	}
}
