/*
 * Owns the views of one EMDocument and links each of them to the document's data sources. Views
 * are added through its ViewCollection; the ItemAdded handler hands each view this manager and the
 * data sources, and ReadXml replays that handler over every loaded view. Data bindings are looked
 * up in the document by view name, and Dispose drops the document references.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Common.Views;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.DataManager
{
	public class ViewManager : LTContainer, IXmlSerializable, IDisposable
	{
		/// <summary>
		/// Searches the whole tree below this manager (LTComponentHelper).
		/// </summary>
		public List<T> FindByType<T>(bool bEnumDeletedOnes = false) where T : class
		{
			return LTComponentHelper.FindByType<T>(this, bEnumDeletedOnes);
		}

		public T FindFirstByType<T>(bool bEnumDeletedOnes = false) where T : class
		{
			return LTComponentHelper.FindFirstByType<T>(this, bEnumDeletedOnes);
		}

		public ILTComponent FindComponentByName(string name)
		{
			return LTComponentHelper.FindComponentByName(this, name);
		}

		public string GetNextCaptionLocal(string caption, bool oldSheme = false)
		{
			return LTComponentHelper.GetNextCaptionLocal(this, caption, oldSheme);
		}

		public EMDocument Document
		{
			get;
			private set;
		}
		public IEnumerable<ILTComponent> DataSources
		{
			get;
			private set;
		}

		public IEnumerable<ILTComponent> DataSourcesSorted
		{
			get;
			private set;
		}

		/// <summary>
		/// The data source list and its sorted order are captured once here, not re-read later.
		/// </summary>
		internal ViewManager(EMDocument doc)
		{
			Document = doc;
			DataSources = doc.DataSources;
			DataSourcesSorted = DataSources.SortedDataSources(BriveVik.Easymap.App.UIDescriptors.TableUIDescriptor.Default);

			Items.ItemAdded += new ItemAddedEventHandler(Items_ItemAdded);
		}

		protected override LTComponentCollection CreateLTComponentCollection()
		{
			return new ViewCollection(this);
		}

		public ViewCollection Views
		{
			get
			{
				return (ViewCollection)m_Items;
			}
		}

		/// <summary>
		/// Resets every view; bindings are not re-run here.
		/// </summary>
		public void Refresh()
		{
			foreach (IView view in Views)
			{
				view.Reset();
			}
		}

		/// <summary>
		/// Returns null for a null view; otherwise the document's bindings registered under the
		/// view's name.
		/// </summary>
		internal IDataBinding[] GetDatabindings(IView source)
		{
			if (source == null)
			{
				return null;
			}

			return Document.DataBindingManager.Find(source.Name);
		}

		internal void UpdateDatabindings(IView source)
		{
			if (source == null)
			{
				return;
			}

			IDataBinding[] bindings = GetDatabindings(source);
			if (bindings != null)
			{
				foreach (IDataBinding b in bindings)
				{
					b.Bind();
				}
			}
		}

		private void Items_ItemAdded(object sender, ItemAddedEventArgs e)
		{
			// The handler treats sender as the view; ReadXml passes each loaded view as sender.
			IView view = (IView)sender;
			if (view is IViewManagerProperty)
			{
				((IViewManagerProperty)view).ViewManager = this;
			}

			view.DataSources = DataSources;
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
			rh.ReadElements(base.ReadXml);

			// called to add a views' view manager.
			for (int i = 0; i < Views.Count; i++)
			{
				IView view = Views[i];
				Items_ItemAdded(view, new ItemAddedEventArgs(view, i));
			}
		}

		public override void Dispose()
		{
			base.Dispose();

			// References are cleared after base disposal, so Document and DataSources read null
			// afterwards.
			Document = null;
			DataSources = null;
		}
	}
}
