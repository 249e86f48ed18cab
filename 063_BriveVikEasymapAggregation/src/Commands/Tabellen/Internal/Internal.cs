/*
 * Supports district work tables that rebuild themselves and accept edits. A view base class
 * listens to the document's aggregation structure manager. When a relevant change arrives, it
 * queues a rebuild, then runs the subclass's DoRecreateView with a reentry guard and progress
 * reporting. A writable data source and column type route adds, removals, edits and spatial
 * indexes through wrapped columns to the innermost data source behind the identity column,
 * matching rows by key. A join variant puts fixed marker values in place of missing partners, and
 * a small helper hands out unique names by appending counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Data;

using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Xml;

using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;
using BriveVik.Data.Common.Indexing;
using BriveVik.Data.Common.Views;

using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Data.Indices;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Physical;

using BriveVik.Easymap.Aggregation;
using BriveVik.Easymap.Aggregation.References;
using BriveVik.Easymap.Aggregation.Data;

using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.App.CalculatedData;

namespace BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal
{
	/// <summary>
	/// Keeps every name handed out by this instance; the set only grows, so uniqueness holds across
	/// all calls on the same object.
	/// </summary>
	internal class UniqueNameCreator
	{
		HashSet<string> m_names = new HashSet<string>();
		public string GetName(string vorschlag)
		{
			if(!m_names.Contains(vorschlag))
			{
				m_names.Add(vorschlag);
				return vorschlag;
			}
			// Suffixes are tried as 1, 2, 3 and so on. After "Tab" and "Tab1" are taken, "Tab"
			// yields "Tab2", and proposing "Tab1" again yields "Tab11".
			int i = 1;
			while(m_names.Contains(vorschlag + i.ToString()))
			{
				i++;
			}
			m_names.Add(vorschlag + i.ToString());
			return vorschlag + i.ToString();
		}
	}

	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class DynamicBasisdatenView_Resources
	{
		/// <summary>
		/// Created on the first access to ResourceManager and reused from this static field
		/// afterwards.
		/// </summary>
		private static global::System.Resources.ResourceManager resourceMan;
		/// <summary>
		/// While this stays null, GetString looks strings up for the current UI culture.
		/// </summary>
		private static global::System.Globalization.CultureInfo resourceCulture;

		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal DynamicBasisdatenView_Resources()
		{
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if ((resourceMan == null))
				{
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Easymap.Aggregation.Commands.Tabellen.Internal.DynamicBasisdatenView_Re" +
							"sources", typeof(DynamicBasisdatenView_Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}

		internal static string AnNeueBasisebeneAngepasst
		{
			get
			{
				return ResourceManager.GetString("AnNeueBasisebeneAngepasst", resourceCulture);
			}
		}
		
		internal static string CapBerechnung
		{
			get
			{
				return ResourceManager.GetString("CapBerechnung", resourceCulture);
			}
		}
		
		internal static string CatEinstellungen
		{
			get
			{
				return ResourceManager.GetString("CatEinstellungen", resourceCulture);
			}
		}
		
		internal static string EigenschaftenGeaendert
		{
			get
			{
				return ResourceManager.GetString("EigenschaftenGeaendert", resourceCulture);
			}
		}
		
		internal static string ErrErstelltMitPrereleaseVersion
		{
			get
			{
				return ResourceManager.GetString("ErrErstelltMitPrereleaseVersion", resourceCulture);
			}
		}
		
		/// <summary>
		/// Used in RecreateSelfUpdatingView as a format string whose single argument is the view's
		/// Caption.
		/// </summary>
		internal static string FmtErzeugenDerTabelle
		{
			get
			{
				return ResourceManager.GetString("FmtErzeugenDerTabelle", resourceCulture);
			}
		}
		
		internal static string NamenspaltenAnzeigen
		{
			get
			{
				return ResourceManager.GetString("NamenspaltenAnzeigen", resourceCulture);
			}
		}
		
		internal static string Tabelle_Distrikte_Xaml
		{
			get
			{
				return ResourceManager.GetString("Tabelle_Distrikte_Xaml", resourceCulture);
			}
		}
		
		internal static string Vorschau
		{
			get
			{
				return ResourceManager.GetString("Vorschau", resourceCulture);
			}
		}
	}

	/////////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Ersetzt Werte ohne Join-Partner durch definierte Werte, z.B. "****_MISMATCH_****"
	/// </summary>
	internal class JoinViewItemSpez : JoinViewItem
	{
		public JoinViewItemSpez() : base()
		{
		}

		public JoinViewItemSpez(IViewItem leftChild, IViewItem rightChild) : base(leftChild, rightChild) { }
		public JoinViewItemSpez(IViewItem leftChild, IViewItem rightChild, Type indexType) : base(leftChild, rightChild, indexType) { }

		/// <summary>
		/// The base join obtains its data source through this factory, so joins built by this item
		/// report the marker values below for rows without a partner.
		/// </summary>
		override protected JoinedDataSource CreateJoinedDataSource()
		{
			return new JoinedDataSourceSpez();
		}

	}

	internal class JoinedDataSourceSpez : JoinedDataSource
	{
		private const string s_string_mismatch = "****_MISMATCH_****";
		private const int s_int_mismatch = int.MaxValue;
		private const double s_dbl_mismatch = double.MaxValue;

		public JoinedDataSourceSpez() : base()
		{
		}

		/// <summary>
		/// Strings get the literal marker, doubles double.MaxValue and ints int.MaxValue; any other
		/// type falls back to the base behaviour.
		/// </summary>
		protected internal override Object GetMismatchValue(Type t)
		{
			if(t == typeof(string))
			{
				return s_string_mismatch;
			}
			else if(t == typeof(double))
			{
				return s_dbl_mismatch;
			}
			else if(t == typeof(int))
			{
				return s_int_mismatch;
			}
			else
			{
				return base.GetMismatchValue(t);
			}
		}
	}

	/// <summary>
	/// Perspektive auf den Karteninhalt.
	/// Spezialisiert auf Erzeugung mit einer Basiseinheit.
	/// </summary>
	public abstract class SelfUpdatingView : EMView
	{
		/// <summary>
		/// The structure this view was built for; change events are compared against it and its
		/// base layers to decide whether a rebuild is needed.
		/// </summary>
		protected abstract IGeographicStructure GetCreatedForStructure();

		public SelfUpdatingView() : base()
		{
		}

		public SelfUpdatingView(EMDocument doc) : base(doc)
		{
		}

		/// <summary>
		/// Detaches from the old document before attaching to the new one, so a view moved between
		/// managers listens to only one document.
		/// </summary>
		protected override void OnViewManagerChanged(ViewManager oldViewManager)
		{
			if(oldViewManager != null && oldViewManager.Document != null)
			{
				DetachDocument(oldViewManager.Document);
			}
			if(ViewManager != null && ViewManager.Document != null)
			{
				AttachDocument(ViewManager.Document);
			}
		}

		public EMDocument Document
		{
			get
			{
				if(ViewManager != null)
				{
					return ViewManager.Document;
				}
				else
				{
					return null;
				}
			}
		}
		/// <summary>
		/// Uses the same handler methods as AttachDocument; delegates compare equal by target and
		/// method, so the freshly created delegates still unsubscribe.
		/// </summary>
		virtual protected void DetachDocument(EMDocument doc)
		{
			if(doc == null || doc.AggregationStructureManager == null)
			{
				return;
			}

			// The manager is cast to LTContainer to reach its item list; a manager of another type
			// would throw here.
			doc.AggregationStructureManager.SomeItemChanged -= new LTComponentChangedEventHandler(AggregationStructureManager_SomeItemChanged);
			((LTContainer)doc.AggregationStructureManager).Items.ItemAdded -= new ItemAddedEventHandler(Items_ItemAdded);
			((LTContainer)doc.AggregationStructureManager).Items.ItemRemoved -= new ItemRemovedEventHandler(Items_ItemRemoved);
		}
		virtual protected void AttachDocument(EMDocument doc)
		{
			if(doc == null || doc.AggregationStructureManager == null)
			{
				return;
			}
			doc.AggregationStructureManager.SomeItemChanged += new LTComponentChangedEventHandler(AggregationStructureManager_SomeItemChanged);
			((LTContainer)doc.AggregationStructureManager).Items.ItemAdded += new ItemAddedEventHandler(Items_ItemAdded);
			((LTContainer)doc.AggregationStructureManager).Items.ItemRemoved += new ItemRemovedEventHandler(Items_ItemRemoved);
		}

		/// <summary>
		/// Neuberechnung
		/// </summary>
		public void RecreateDelayed()
		{
			// A missing document counts as true through ??, so nothing is queued without a
			// document or while the document is reading XML.
			if(Document?.IsInReadXml ?? true)
			{
				return;
			}
			// The rebuild is handed to the deferrer at normal priority instead of running inside
			// the event handler that reported the change.
			Deferrer.EnqueueDeferredAction(new Action(RecreateSelfUpdatingView), Deferrer.Priority.Normal);
		}

		void OnStructaralChange()
		{
			RecreateDelayed();
		}

		void OnPropertyStoreChange()
		{
			RecreateDelayed();
		}

		/// <summary>
		/// True only for a BaseLayer change that had a non-null old value, on an
		/// AggregationStructure that the comparer matches to the creating structure or one of its
		/// base layers. Setting a base layer for the first time is ignored.
		/// </summary>
		bool IsBaseLayerStructuralChange(Object sender, LTComponentChangedEventArgs e)
		{
			if(e.GetChangedProperty() != "BaseLayer")
			{
				return false;
			}
			// Direct cast: a BaseLayer change reported with another argument type would throw.
			LTComponentPropertyChangedEventArgs ce = (LTComponentPropertyChangedEventArgs)e;
			if(ce.OldValue == null)
			{
				return false;
			}

			var changedasl = sender as AggregationStructure;
			if(changedasl == null)
			{
				return false;
			}

			var createdby = GetCreatedForStructure() as AggregationStructure;
			if(createdby == null)
			{
				return false;
			}

			// Example: the view was made for C, C rests on B, and B rests on A. A base-layer
			// change on A, B or C triggers a rebuild, and one on an unrelated structure does not.
			foreach(IGeographicStructure str in StructuralTree.GetThisAndBaseLayersRecursive(createdby))
			{
				if(BaseLayerComparer.Instance.Equals(str, (IGeographicStructure)changedasl))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// True only when the creating structure itself got a new, non-null DistrictPropertyStore or
		/// Reference (the view joins their tables); clearing either does not trigger a rebuild.
		/// </summary>
		private bool IsPropertyStoreReplacement(Object sender, LTComponentChangedEventArgs e)
		{
			if(e.GetChangedProperty() != "DistrictPropertyStore" && e.GetChangedProperty() != "Reference")
			{
				return false;
			}
			LTComponentPropertyChangedEventArgs ce = (LTComponentPropertyChangedEventArgs)e;
			if(ce.NewValue == null)
			{
				return false;
			}

			var changedasl = sender as AggregationStructure;
			if (changedasl == null)
			{
				return false;
			}

			var createdby = GetCreatedForStructure() as AggregationStructure;
			return BaseLayerComparer.Instance.Equals((IGeographicStructure)createdby, (IGeographicStructure)changedasl);
		}
		/// <summary>
		/// Called before the rebuild is queued, so a subclass can adapt its settings to the new
		/// base layer first.
		/// </summary>
		virtual protected void OnBaseLayerStructuralChange(LTComponentPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// The base-layer test is checked first; either test that matches ends in RecreateDelayed.
		/// </summary>
		void AggregationStructureManager_SomeItemChanged(object sender, LTComponentChangedEventArgs e)
		{
			if(IsBaseLayerStructuralChange(sender, e))
			{
				OnBaseLayerStructuralChange((LTComponentPropertyChangedEventArgs)e);
				OnStructaralChange();
			}
			else if(IsPropertyStoreReplacement(sender, e))
			{
				OnPropertyStoreChange();
			}
		}

		/// <summary>
		/// Any structure added to or removed from the manager triggers a rebuild, whichever
		/// structure it is, unless the document is gone or disposed.
		/// </summary>
		void OnItemListChanged()
		{
			if(Document == null || Document.IsDisposed)
			{
				return;
			}

			OnStructaralChange();
		}

		void Items_ItemAdded(object sender, ItemAddedEventArgs e)
		{
			OnItemListChanged();
		}
		void Items_ItemRemoved(object sender, ItemRemovedEventArgs e)
		{
			OnItemListChanged();
		}

		/// <summary>
		/// Raised around DoRecreateView, so a call that reaches RecreateSelfUpdatingView during a
		/// rebuild returns at once.
		/// </summary>
		int m_nRecreating = 0;
		internal bool IsRecreating
		{
			get
			{
				return m_nRecreating > 0;
			}
		}
		/// <summary>
		/// Returning false makes RecreateSelfUpdatingView do nothing; the call is not queued again.
		/// </summary>
		protected virtual bool IsReadForCreate()
		{
			return true;
		}

		/// <summary>
		/// Runs the rebuild immediately once the document exists, the subclass is ready, and no
		/// rebuild or deletion is in the way.
		/// </summary>
		public void RecreateSelfUpdatingView()
		{
			if(Document == null || Document.IsDisposed)
			{
				return;
			}
			if(!IsReadForCreate())
			{
				return;
			}

			if(IsRecreating || Deleted)
			{
				return;
			}

			String strMessage = String.Format(DynamicBasisdatenView_Resources.FmtErzeugenDerTabelle,
				Caption);

			// With anonymous captions the monitor gets a fixed neutral text; progress events and
			// trace output still carry the caption.
			String strAnonymous = strMessage;
			BriveVik.Common.Logging.PerformanceMonitor pm = Document.PerformanceMonitor;
			if(pm != null)
			{
				if(pm.UseAnonymousCaptions)
				{
					strAnonymous = "Erzeugen einer Distriktarbeitstabelle";
				}
				pm.BeginAction(strAnonymous);
			}

			// The same argument object is raised before the rebuild and again with Finished set in
			// the finally block, so listeners see an end even when DoRecreateView throws.
			ProgressEventArgs arge = new ProgressEventArgs(this, strMessage);
			Document.SomeProgressChanged(this, arge);

			Trace.TraceInformation("Start:" + strMessage);

			m_nRecreating++;
			try
			{
				DoRecreateView();
			}
			finally
			{
				m_nRecreating--;

				Trace.TraceInformation("Ende:" + strMessage);

				arge.Finished = true;
				Document.SomeProgressChanged(this, arge);
				if(pm != null)
				{
					pm.EndAction(strAnonymous);
				}
			}
		}

		protected abstract void DoRecreateView();

		public bool IsPreview { get; set; }

		/// <summary>
		/// Only base-class elements are read and written; IsPreview is not persisted.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);
			rh.ReadElements(new XmlReaderDelegate(base.ReadXml));
		}
		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);
			wh.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
		}
	}

	/// <summary>
	/// Lets a view's rows be added, removed and edited by forwarding each operation to the
	/// innermost data source reached through IdentityColumnName. Its View must implement
	/// IViewManagerProperty and be an EMView.
	/// </summary>
	internal class WritableEMViewDataSource : ViewDataSource, IViewManagerProperty, IEMDocumentProperty, IBatchUpdate
	{
		public WritableEMViewDataSource() : base() { }
		public ViewManager ViewManager
		{
			get
			{
				return ((IViewManagerProperty)View).ViewManager;
			}
			set
			{
				throw new System.NotSupportedException();
			}
		}

		public EMDocument Document
		{
			get
			{
				return ViewManager.Document;
			}
			set
			{
				throw new NotSupportedException();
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
			get
			{
				return ((EMView)View).BatchUpdateInProgress;
			}
		}
		public void EndBatchUpdate()
		{
			((EMView)View).EndBatchUpdate();
		}
		public string IdentityColumnName
		{
			get;
			set;
		}

		/// <summary>
		/// Picks the first non-infrastructure column, in column order, whose inner chain passes
		/// IsIdentityColumn. If none qualifies, it returns false and leaves IdentityColumnName
		/// unchanged.
		/// </summary>
		public bool AutoDetectIdentityColumnName()
		{
			foreach(Column col in Columns)
			{
				if(!col.IsInfrastructureColumn && IsIdentityColumn(col.InnerColumn))
				{
					IdentityColumnName = col.Name;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Follows the identity column down to its innermost column and returns that column's data
		/// source, or null when no name is set or the chain breaks.
		/// </summary>
		internal DataSourceBase GetInnermostIdentityDataSource()
		{
			if(IdentityColumnName == null)
			{
				return null;
			}
			var main_column = Columns[IdentityColumnName];
			if (main_column == null || main_column.InnerColumn == null)
			{
				return null;
			}
			var c = main_column.InnerColumn.InnerMostColumn;
			if (c == null)
			{
				return null;
			}
			return c.DataSource;
		}

		/// <summary>
		/// Walks inward through the column chain. An aggregated column passes only when it groups
		/// by this column. A joined column fails unless the join is inner or the column is the left
		/// key. The walk succeeds at the first root-identity source and fails at the chain's end.
		/// </summary>
		private bool IsIdentityColumn(Column c)
		{
			if(c == null)
			{
				return false;
			}
			if(c is AggregatedColumn)
			{
				if(((AggregatedColumn)c).GroupByMode != GroupByMode.GroupBy)
				{
					return false;
				}
			}
			if(c.DataSource is JoinedDataSource)
			{
				if(((JoinedDataSource)c.DataSource).JoinMode != JoinMode.InnerJoin &&
					c.InnerColumnName != ((JoinedDataSource)c.DataSource).LeftKeyColumnName)
				{
					return false;
				}
			}

			if(c.DataSource.IsRootIdentity)
			{
				return true;
			}

			return IsIdentityColumn(c.InnerColumn);
		}

		/// <summary>
		/// Backs AllowNew, AllowRemove and AllowEdit: false whenever the identity chain cannot be
		/// followed, otherwise the predicate applied to the innermost source.
		/// </summary>
		bool CheckForInnermosIdentityDataSource(Predicate<DataSourceBase> test)
		{
			if (IdentityColumnName == null)
			{
				return false;
			}
			var main_column = Columns[IdentityColumnName];
			if(main_column?.InnerColumn == null)
			{
				return false;
			}
			var c = main_column.InnerColumn.InnerMostColumn;
			return c != null && c.DataSource != null && test(c.DataSource);
		}

		/// <summary>
		/// The identity column alone forms the key; without one the key is an empty array, and
		/// setting it throws.
		/// </summary>
		public override string[] PrimaryKey
		{
			get
			{
				if(IdentityColumnName != null)
				{
					return new string[] { IdentityColumnName };
				}
				else
				{
					return new string[0];
				}
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		public override bool AllowNew
		{
			get
			{
				return CheckForInnermosIdentityDataSource(ds => ds.AllowNew);
			}
		}
		public override bool AllowRemove
		{
			get
			{
				return CheckForInnermosIdentityDataSource(ds => ds.AllowRemove);
			}
		}
		public override bool AllowEdit
		{
			get
			{
				return CheckForInnermosIdentityDataSource(ds => ds.AllowEdit);
			}
		}

		/// <summary>
		/// Adds the row in the innermost source and finishes it at once with EndNew. It then
		/// returns the view's last row, throwing if the view gained more than one row.
		/// </summary>
		public override object AddNew()
		{
			DataSourceBase innerdatasource = GetInnermostIdentityDataSource();
			if (innerdatasource == null)
			{
				throw new InvalidOperationException("095005122011");
			}

			int nHadCount = Count;
			object objDatensatz = innerdatasource.AddNew();
			if (objDatensatz != null)
			{
				((ICancelAddNew)innerdatasource).EndNew(innerdatasource.Count);
			}
			if (Count > nHadCount + 1)
			{
				throw new InvalidOperationException("095105122011: Beim Hinzufügen einer Zeile in die innere Datenquelle wurde mehr als eine neue Zeile angelegt.");
			}
			object objData = Rows[Count - 1];
			return objData;
		}
		/// <summary>
		/// Reads the outer row's identity key and looks it up in the inner source. Only a single
		/// match is removed; a null key or zero or several matches leave the data untouched.
		/// InternalCommitRemove finalises the removal.
		/// </summary>
		protected override void InternalRemoveAt(int outerIndex)
		{
			var datum = this[outerIndex];

			DataSourceBase inner_DataSource = GetInnermostIdentityDataSource();
			if (inner_DataSource == null)
			{
				throw new System.InvalidOperationException("095005122011");
			}

			if (IdentityColumnName == null)
			{
				return;
			}

			var iCol = Columns[IdentityColumnName];

			var row_key_value = iCol.PropertyDescriptor.GetValue(datum);
			if (row_key_value == null)
			{
				return;
			}


			var ingredient = inner_DataSource.FindAny(Columns[IdentityColumnName].InnerMostColumn, row_key_value);
			if (ingredient == null || ingredient.Values == null || ingredient.Values.Count() != 1)
			{
				return;
			}

			var rowIndex = ingredient.Values.First();
			inner_DataSource.RemoveAt(rowIndex);

		}
		protected override void InternalCommitRemove()
		{
			DataSourceBase inner_DataSource = GetInnermostIdentityDataSource();
			if(inner_DataSource != null)
			{
				inner_DataSource.CommitRemove();
			}
		}
		public override void ReadXml(XmlReader reader)
		{

			LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);

			// The identity name is read from an attribute before the child elements, mirroring the
			// order WriteXml uses.
			IdentityColumnName = rh.GetAttribute("IdentityColumnName");
			rh.ReadElements(new XmlReaderDelegate(base.ReadXml));
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);
			wh.WriteAttributeString("IdentityColumnName", IdentityColumnName);
			wh.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
		}

		/// <summary>
		/// Only spatial indexes are delegated to the innermost identity source; every other index
		/// type uses the base implementation.
		/// </summary>
		public override bool SupportsIndex(PropertyDescriptor property, Type indexType)
		{
			var idds = GetInnermostIdentityDataSource();
			if (indexType == typeof(SpatialIndex) && idds != null)
			{
				return idds.SupportsIndex(property, indexType);
			}
			return base.SupportsIndex(property, indexType);
		}

		/// <summary>
		/// Translates a hit in the inner spatial index to an outer row: it reads the key at the
		/// inner row and looks it up in this view's identity column. It returns -1 if any step is
		/// missing or the key matches zero or several outer rows.
		/// </summary>
		private int InnerRowIndexToOuterRowIndexKeyColumn(int nInnerIndex)
		{
			var innerDataSource = GetInnermostIdentityDataSource();
			if (innerDataSource == null)
			{
				return -1;
			}

			if (IdentityColumnName == null)
			{
				return -1;
			}
			var outjercolumn = Columns[IdentityColumnName];
			var idcol = Columns[IdentityColumnName]?.InnerMostColumn;
			if (outjercolumn == null || idcol == null)
			{
				return -1;
			}

			var keyValue = idcol[nInnerIndex];
			if (keyValue == null)
			{
				return -1;
			}

			var i = FindAny(outjercolumn, keyValue);
			if (i == null || i.Values == null || i.Values.Count() != 1)
			{
				return -1;
			}
			var ret = i.Values.First();
			return ret;
		}
		/// <summary>
		/// An index already present is ignored. A spatial index is built on the inner source and
		/// wrapped so its hits pass through InnerRowIndexToOuterRowIndexKeyColumn. Otherwise, or
		/// when the inner index is not an ISimpleIndex, the base index is used.
		/// </summary>
		public override void AddIndex(PropertyDescriptor property, Type indexType)
		{
			if (property == null)
			{
				throw new ArgumentNullException();
			}
			if (Index.Contains(property.Name, indexType))
			{
				return;
			}

			var idds = GetInnermostIdentityDataSource();
			if (indexType == typeof(SpatialIndex) && idds != null && idds.SupportsIndex(property, typeof(SpatialIndex)))
			{
				idds.AddIndex(property, indexType);
				var indexIdds = idds.Index[property.Name, typeof(SpatialIndex)] as ISimpleIndex;
				if (indexIdds != null)
				{
					var myIndex =
						new SpatialIndex(new ViewDataSpatialIndex(property.Name, this, indexIdds, InnerRowIndexToOuterRowIndexKeyColumn));
					this.Index.Add(myIndex);
					return;
				}
			}
			base.AddIndex(property, indexType);
		}
	}

	/// <summary>
	/// Records which column of the innermost data source holds the key used to find rows on write,
	/// and which index type performs that lookup.
	/// </summary>
	internal class WritableEMViewColumn : Column
	{
		Type m_typeKeyMatchIndex = typeof(LTKeyComparerIndex);
		public WritableEMViewColumn() : base() { }
		public WritableEMViewColumn(PropertyDescriptor pd) : base(pd) { }
		public string InnermostIdentityColumnName
		{
			get; set;
		}
		public Type KeyMatchIndexType
		{
			get
			{
				return m_typeKeyMatchIndex;
			}
			set
			{
				if(value == null)
				{
					throw new ArgumentNullException();
				}
				m_typeKeyMatchIndex = value;
			}
		}

		public enum InnermostIdentityColumnSearch
		{
			LookForKeyColumn,
			LookForReferenceFrom,
			LookForReferenceTo
		};
		/// <summary>
		/// Looks in one of three places for the key column name. With LookForKeyColumn it takes the
		/// innermost source's key column. The reference modes take the reference's from or to
		/// column, but only for an AggInvariantReferenceDataSource whose structure's
		/// EMDataSourceReference wraps the same inner source without multi-assignment.
		/// </summary>
		public bool AutoDetectInnermostIdentityColumnName(InnermostIdentityColumnSearch iics)
		{
			if(DataSource == null)
			{
				throw new System.InvalidOperationException("DataSource == null");
			}
			Column innermost_column = InnerMostColumn;
			DataSourceBase innermost_DataSource = innermost_column.DataSource;

			if(iics == InnermostIdentityColumnSearch.LookForKeyColumn)
			{
				var innerest_datasource_keyname = innermost_DataSource.GetKeyColumnName();
				if (!string.IsNullOrEmpty(innerest_datasource_keyname))
				{
					InnermostIdentityColumnName = innerest_datasource_keyname;
					return InnermostIdentityColumnName != null;
				}

				return false;
			}
			else if(iics == InnermostIdentityColumnSearch.LookForReferenceFrom ||
				iics == InnermostIdentityColumnSearch.LookForReferenceTo)
			{
				var ids = innermost_DataSource as AggInvariantReferenceDataSource;
				if (ids != null)
				{
					if (ids.Struktur != null)
					{
						var r = ids.Struktur.Reference as EMDataSourceReference;
						if (r != null)
						{
							if (r.DataSource == ((global::BriveVik.Data.Common.DataSource)ids).InnerDataSource)
							{
								if (r.UseMultiAssignment == false)
								{
									if (iics == InnermostIdentityColumnSearch.LookForReferenceFrom)
									{
										InnermostIdentityColumnName = r.InvariantFromColumnName;
									}
									else
									{
										InnermostIdentityColumnName = r.InvariantToColumnName;
									}
									return InnermostIdentityColumnName != null;
								}
							}
						}
					}
				}
				return false;
			}

			return false;
		}


		/// <summary>
		/// The column is read-only when no innermost identity name is set or its chain is
		/// incomplete; otherwise it mirrors the innermost column's ReadOnly.
		/// </summary>
		public void CalcReadOnly()
		{
			if(InnermostIdentityColumnName == null || InnerMostColumn == null || InnerColumn == null)
			{
				ReadOnly = true;
				return;
			}
			ReadOnly = InnerColumn.InnerMostColumn.ReadOnly;
		}

		protected override ColumnPropertyDescriptor CreatePropertyDescriptor()
		{
			return new WritableEMViewDescriptor(this, RowType);
		}

		public override void ReadXml(XmlReader reader)
		{
			LTXmlReaderHelper rh = new LTXmlReaderHelper(reader);

			// Read as an attribute before the base elements, matching WriteXml.
			InnermostIdentityColumnName = rh.GetAttribute("InnermostIdentityColumnName");
			rh.ReadElements(new XmlReaderDelegate(base.ReadXml));
		}

		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper wh = new LTXmlWriterHelper(writer);
			wh.WriteAttributeString("InnermostIdentityColumnName", InnermostIdentityColumnName);
			wh.WriteBaseClass(new XmlWriterDelegate(base.WriteXml));
		}
	}

	/// <summary>
	/// Gives WritableEMViewColumn write access: a value set on an outer row is written into the
	/// matching rows of the innermost data source.
	/// </summary>
	internal class WritableEMViewDescriptor : ColumnPropertyDescriptor
	{
		internal WritableEMViewDescriptor(WritableEMViewColumn column, Type rowType)
			: base(column, rowType)
		{
		}

		WritableEMViewDataSource GetWritableEMViewDataSource()
		{
			if(Column == null)
			{
				return null;
			}
			return Column.DataSource as WritableEMViewDataSource;
		}

		/// <summary>
		/// Takes the outer row's identity key and finds all innermost rows whose
		/// InnermostIdentityColumnName matches it, using KeyMatchIndexType. Each of them receives
		/// the value, unlike removal, which needs exactly one match. Any missing piece returns
		/// silently without writing.
		/// </summary>
		public override void SetValue(object component, Object value)
		{
			var WEMDS = GetWritableEMViewDataSource();
			if (WEMDS == null)
			{
				return;
			}
			var WECol = Column as WritableEMViewColumn;
			if (WECol == null)
			{
				return;
			}

			Column prop_column = Column.InnerMostColumn;
			DataSourceBase prop_ds = prop_column.DataSource;

			if (WEMDS.IdentityColumnName == null)
			{
				return;
			}

			object orig_key_value = Column.DataSource.Columns[WEMDS.IdentityColumnName].PropertyDescriptor.GetValue(component);
			if (orig_key_value == null)
			{
				return;
			}

			var ingedienz = prop_ds.FindAny(prop_ds.Columns[WECol.InnermostIdentityColumnName], WECol.KeyMatchIndexType, orig_key_value);
			if (ingedienz == null || ingedienz.Values == null || ingedienz.Values.IsEmpty())
			{
				return;
			}

			ColumnPropertyDescriptor pd = prop_column.PropertyDescriptor;
			// The matched indices are copied first, so the loop does not enumerate the lookup
			// result while the rows it points to are being changed.
			foreach (int zeilenindex in ingedienz.Values.ToArray())
			{
				var ingredient_row = prop_ds[zeilenindex];
				pd.SetValue(ingredient_row, value);
			}
		}
	}
}
