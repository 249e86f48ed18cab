using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Graphics;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Interfaces;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Views;
using BriveVik.Data.Common.Views.Editors;
using BriveVik.Drawing;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Document;
using TableResources = BriveVik.Easymap.App.DataManager.Table_Resources;

namespace BriveVik.Easymap.App.DataManager
{
	/// <summary>
	/// Abfrage (query) of an Easymap document: a view over the document's tables, held by the
	/// document's ViewManager. Its rows come through an EMViewDataSource (EMAggregatedViewDataSource
	/// in aggregate mode); each table the view reads is linked to it by a DataSourceToViewBinder,
	/// so a batch update of the table is a batch update of the view.
	/// </summary>
	public class EMView : DefaultView, IViewManagerProperty, IBatchUpdate, IIconProvider, IEMEditCommand, IFilteredViewSourceChanged
	{
		private ViewManager m_ViewManager;
		private int m_BatchUpdate;
		private GridViewDataSource m_FilteredDataSource;
		private string m_PreservedFilterExpression;
		private bool m_UseFilteredView;

		#region Constructors

		public EMView()
		{
		}

		/// <summary>
		/// A view working on the document's tables; it is not yet in the document's view list
		/// (DocumentHelper.CreateEMViewAsync adds it).
		/// </summary>
		public EMView(EMDocument document)
			: this()
		{
			if (document != null)
			{
				ViewManager = document.ViewManager;
			}
		}

		#endregion

		#region ViewManager

		/// <summary>
		/// The manager whose document's tables the view reads. Set by the manager's view list when
		/// the view is added; may be set before to work with a view not yet in the document.
		/// </summary>
		public ViewManager ViewManager
		{
			get { return m_ViewManager; }
			set
			{
				if (m_ViewManager == value)
				{
					return;
				}
				ViewManager oldViewManager = m_ViewManager;
				m_ViewManager = value;
				if (m_ViewManager != null)
				{
					DataSources = m_ViewManager.DataSources;
				}
				OnViewManagerChanged(oldViewManager);
			}
		}

		protected virtual void OnViewManagerChanged(ViewManager oldViewManager)
		{
		}

		#endregion

		#region Data sources

		/// <summary>
		/// The data source of the view's rows in default mode.
		/// </summary>
		protected virtual IDataSource CreateDataSource()
		{
			return new EMViewDataSource();
		}

		protected override DataSource CreateViewDataSource(ViewMode mode)
		{
			if (mode == ViewMode.Aggregate)
			{
				return new EMAggregatedViewDataSource();
			}
			return CreateDataSource() as DataSource ?? base.CreateViewDataSource(mode);
		}

		/// <summary>
		/// The binding linking a table the view reads (the source item) to the view.
		/// </summary>
		protected virtual DataSourceToViewBinder CreateSourceItemBinding(SourceItem si)
		{
			return new DataSourceToViewBinder();
		}

		/// <summary>
		/// Links each table of the view's tree to the view (DataSourceToViewBinder) in the document
		/// (null: the view manager's) and drops the links of tables the view no longer reads.
		/// </summary>
		public void UpdateEMViewBindings(EMDocument document)
		{
			EMDocument doc = document ?? (m_ViewManager == null ? null : m_ViewManager.Document);
			if (doc == null || doc.DataBindingManager == null)
			{
				return;
			}

			List<SourceItem> sourceItems = this.FindNodesOfType<SourceItem>(si => !string.IsNullOrEmpty(si.DataSourceName)).ToList();
			List<DataSourceToViewBinder> existing = doc.DataBindingManager.FindTo<DataSourceToViewBinder>(Name).Where(b => !b.Deleted).ToList();

			foreach (DataSourceToViewBinder binding in existing)
			{
				if (!sourceItems.Any(si => si.DataSourceName == binding.BindFrom))
				{
					DocumentHelper.DeleteBinding(doc, binding);
				}
			}

			foreach (string dataSourceName in sourceItems.Select(si => si.DataSourceName).Distinct())
			{
				if (existing.Any(b => b.BindFrom == dataSourceName))
				{
					continue;
				}
				SourceItem si = sourceItems.First(s => s.DataSourceName == dataSourceName);
				DataSourceToViewBinder binding = CreateSourceItemBinding(si);
				if (binding != null)
				{
					DocumentHelper.CreateBinding(doc, binding, dataSourceName, Name, false, false);
				}
			}
		}

		#endregion

		#region Editing

		public override IViewEditorHost CreateViewEditorHost()
		{
			return new EMViewEditorHost(this);
		}

		/// <summary>
		/// Opens the query editor. OK keeps the edited definition (the view's tables are linked
		/// anew and its bindings rebound); Cancel puts the definition from before back.
		/// </summary>
		public virtual async Task<DialogResult> EditAsync(EMDocument document, IWin32Window wndParent)
		{
			await Task.Yield();

			DialogResult result = DialogResult.Cancel;
			BeginEdit();
			try
			{
				using (IViewEditorHost host = CreateViewEditorHost())
				using (ViewEditorDialog dlg = new ViewEditorDialog())
				{
					host.SelectedSourceItems.AddRange(host.AvailableSourceItems);
					host.BuildRelations();
					host.BuildColumnDefinitions();

					dlg.Text = Caption;
					dlg.TableUITypeDescriptor = UIDescriptors.TableUIDescriptor.Default;
					dlg.Host = host;
					try
					{
						result = dlg.ShowDialog(wndParent);
					}
					finally
					{
						dlg.Host = null;
					}
				}
			}
			finally
			{
				EndEdit(result != DialogResult.OK);
			}

			if (result == DialogResult.OK)
			{
				InternalResetFilteredView();
				Reset();
				UpdateEMViewBindings(document);
				if (m_ViewManager != null)
				{
					m_ViewManager.UpdateDatabindings(this);
				}
				if (document != null)
				{
					document.FireDocumentChanged();
				}
			}
			return result;
		}

		public XamlCommand CreateEditCommand(EMDocument document)
		{
			return new Commands.EMViewEditCommand(document, this);
		}

		#endregion

		#region BatchUpdate

		/// <summary>
		/// The bindings that show the view (grids, layers...); the links from its tables are left
		/// out, they start the batch update themselves.
		/// </summary>
		private IEnumerable<IDataBinding> DataBindingsForBatchUpdate
		{
			get
			{
				IDataBinding[] bindings = m_ViewManager == null ? null : m_ViewManager.GetDatabindings(this);
				if (bindings == null)
				{
					return Enumerable.Empty<IDataBinding>();
				}
				return bindings.Where(b => !(b is DataSourceToViewBinder && b.BindTo == Name));
			}
		}

		/// <summary>
		/// Only the outermost call unbinds (in reverse order); the filtered view is dropped.
		/// </summary>
		public void BeginBatchUpdate()
		{
			if (System.Threading.Interlocked.Increment(ref m_BatchUpdate) == 1)
			{
				foreach (IDataBinding binding in DataBindingsForBatchUpdate.Reverse())
				{
					binding.UnBind();
				}
				InternalResetFilteredView();
			}
		}

		public bool BatchUpdateInProgress
		{
			get { return m_BatchUpdate > 0; }
		}

		/// <summary>
		/// The outermost call resets the view and binds again; a call without BeginBatchUpdate
		/// throws.
		/// </summary>
		public void EndBatchUpdate()
		{
			int nZero = System.Threading.Interlocked.Decrement(ref m_BatchUpdate);
			if (nZero == 0)
			{
				Reset();
				InternalResetFilteredView();
				foreach (IDataBinding binding in DataBindingsForBatchUpdate)
				{
					binding.Bind();
				}
				Reset();
			}
			if (nZero < 0)
			{
				m_BatchUpdate = 0;
				throw new InvalidOperationException();
			}
		}

		#endregion

		#region Filtered view

		public event EventHandler FilteredViewChanged;

		public bool PreserveFilter { get; set; }

		public bool UseFilteredView
		{
			get { return m_UseFilteredView; }
			set
			{
				if (m_UseFilteredView == value)
				{
					return;
				}
				m_UseFilteredView = value;
				if (FilteredViewChanged != null)
				{
					FilteredViewChanged(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The view's rows behind their own filter; made on first use and dropped by a batch update
		/// or an edit. A preserved filter that no longer parses is ignored.
		/// </summary>
		public IDataSource GetFilteredView()
		{
			if (m_FilteredDataSource == null)
			{
				IDataSource list = GetList();
				if (list == null)
				{
					return null;
				}
				m_FilteredDataSource = new GridViewDataSource(list, true);
				m_FilteredDataSource.Name = Name;
				m_FilteredDataSource.Caption = Caption;
				m_FilteredDataSource.CreateFilterRowFunc = ds => new EMFilterRow(m_ViewManager == null ? null : m_ViewManager.Document, ds);

				if (PreserveFilter && !string.IsNullOrEmpty(m_PreservedFilterExpression))
				{
					try
					{
						m_FilteredDataSource.FilterExpression = m_PreservedFilterExpression;
					}
					catch
					{
						//nop
					}
				}

				m_FilteredDataSource.RowStateChanged += EMX_RowStateChanged_Handler;
			}
			return m_FilteredDataSource;
		}

		private void InternalResetFilteredView()
		{
			GridViewDataSource ds = m_FilteredDataSource;
			m_FilteredDataSource = null;
			if (ds != null)
			{
				if (PreserveFilter)
				{
					m_PreservedFilterExpression = ds.FilterExpression;
				}
				ds.RowStateChanged -= EMX_RowStateChanged_Handler;
				ds.Dispose();
			}
		}

		/// <summary>
		/// Row states (selection, highlight, visibility) are saved with the document (its
		/// RowStateManager): a change seen through a filtered view of a table or a view marks the
		/// owning document as modified.
		/// </summary>
		internal static void EMX_RowStateChanged_Handler(object sender, ExtendedListChangedEventArgs e)
		{
			EMDocument doc = FindDocument(sender);
			if (doc == null || doc.IsDisposed || doc.IsInReadXml)
			{
				return;
			}
			doc.Modified = true;
		}

		private static EMDocument FindDocument(object sender)
		{
			Factories.IEMDocumentProperty dp = sender as Factories.IEMDocumentProperty;
			if (dp != null)
			{
				return dp.Document;
			}
			IViewProperty vp = sender as IViewProperty;
			EMView view = vp == null ? null : vp.View as EMView;
			return view == null || view.ViewManager == null ? null : view.ViewManager.Document;
		}

		#endregion

		#region IIconProvider

		public IImage GetIcon(IconProviderArgs args)
		{
			return InternalGetIcon(args);
		}

		protected virtual IImage InternalGetIcon(IconProviderArgs args)
		{
			return XamlImageCache.Instance.GetBitmap("Tabelle_Abfrage_Xaml", TableResources.Tabelle_Abfrage_Xaml, args.Size, args.BackColor);
		}

		#endregion

		#region XML

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper xml = new LTXmlReaderHelper(reader);
			string filter = xml.GetAttribute(XmlNames.FilteredViewExpression, null);
			if (filter != null)
			{
				m_PreservedFilterExpression = filter;
				PreserveFilter = true;
				UseFilteredView = true;
			}
			xml.ReadElements(base.ReadXml);
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper xml = new LTXmlWriterHelper(writer);
			if (PreserveFilter && UseFilteredView)
			{
				if (m_FilteredDataSource != null)
				{
					m_PreservedFilterExpression = m_FilteredDataSource.FilterExpression;
				}
				if (m_PreservedFilterExpression != null)
				{
					xml.WriteAttributeString(XmlNames.FilteredViewExpression, m_PreservedFilterExpression);
				}
			}
			xml.WriteBaseClass(base.WriteXml);
		}

		#endregion

		public override void Dispose()
		{
			InternalResetFilteredView();
			FilteredViewChanged = null;
			base.Dispose();
			m_ViewManager = null;
		}
	}
}
