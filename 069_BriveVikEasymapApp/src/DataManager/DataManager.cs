using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Properties;
using BriveVik.Undo;

namespace BriveVik.Easymap.App.DataManager
{
	/// <summary>
	/// Verwaltung von Datenquellen.
	/// </summary>
	public sealed class DataManager : LTContainer, IXmlSerializable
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

		/// <summary>
		/// Das übergeordnete Easymap-Document.
		/// </summary>
		private EMDocument doc;

		/// <summary>
		/// Erstellt den Datenquellenmanager.
		/// </summary>
		/// <param name="Document">Document in dem die Datenquellen verwaltet werden.</param>
		public DataManager(EMDocument Document)
		{
			doc = Document;

			// The handlers attach and detach each data source's Changed handler, so only sources
			// held in the collection report changes here.
			this.Items.ItemAdded += Items_ItemAdded;
			this.Items.ItemRemoved += Items_ItemRemoved;
		}

		/// <summary>
		/// Liefert den Tabellenadapter für den Datenquellenmanager.
		/// </summary>
		protected override LTComponentCollection CreateLTComponentCollection()
		{
			return new EMDataSourceCollection(this);
		}

		/// <summary>
		/// Liste der Datenquellen.
		/// </summary>
		public EMDataSourceCollection DataSources => (EMDataSourceCollection)this.m_Items;

		/// <summary>
		/// Ein Element wurde entfernt.
		/// </summary>
		void Items_ItemRemoved(object sender, ItemRemovedEventArgs e)
		{
			DataSource ds = sender as DataSource;
			ds.Changed -= new LTComponentChangedEventHandler(dataSources_ItemChanged);
		}

		/// <summary>
		/// Ein Element wurde hinzugefügt.
		/// </summary>
		void Items_ItemAdded(object sender, ItemAddedEventArgs e)
		{
			DataSource ds = sender as DataSource;
			ds.Changed += new LTComponentChangedEventHandler(dataSources_ItemChanged);

			// Sources implementing IDataManagerProperty receive this manager as owner when added.
			if (ds is IDataManagerProperty)
				((IDataManagerPropertyEx)ds).DataManager = this;
		}

		/// <summary>
		/// Enthält eine Datenquelle Veränderungen.
		/// </summary>
		void dataSources_ItemChanged(object sender, LTComponentChangedEventArgs e)
		{
			if (!(sender is DataSource))
				return;

			DataSource ds = (DataSource)sender;

			// Data changes rebind every binding that refers to the source by name.
			if (e.Category == ChangeCategory.Data)
				UpdateDatabindings(sender as DataSource);

			// Property changes are recorded as undo steps, with the old and new value taken from
			// the event.
			if (e.Category == ChangeCategory.Property)
			{
				LTComponentPropertyChangedEventArgs pc = e as LTComponentPropertyChangedEventArgs;
				object propertyOwner = pc.GetPropertyOwner(sender);
				PropertyChangeUndo undo = new PropertyChangeUndo(propertyOwner, pc.PropertyName, pc.OldValue, pc.NewValue);
				Document.UndoManager.AddUndo(string.Format(Resources.UndoTextDatasourceChanged, ds.Caption), undo);
			}

			// Subscribers are informed after rebinding and undo recording.
			if (DataSourceChanged != null)
				DataSourceChanged(sender, e);
		}

		/// <summary>
		/// Ein Datenquelle hat sich beziehungsweise eine ihrer Spalten hat sich geändert.
		/// </summary>
		public event EventHandler<LTComponentChangedEventArgs> DataSourceChanged;

		/// <summary>
		/// Liefert das übergeordnete Easymap-Document.
		/// </summary>
		public EMDocument Document => doc;

		/// <summary>
		/// Tabellenbeschriftungen als Liste.
		/// </summary>
		public List<string> GetTableCaptions()
		{
			List<string> strArray = new List<string>();

			foreach (ILTComponent source in this.Items)
				strArray.Add(source.Caption);

			return strArray;
		}

		/// <summary>
		/// Liefert die Bindungen einer Datenquelle.
		/// </summary>
		internal IDataBinding[] GetDatabindings(DataSource source)
		{
			// A null source yields null, not an empty array; UpdateDatabindings handles both.
			if (source == null)
				return null;

			else
				return doc.DataBindingManager.Find(source.Name);
		}

		/// <summary>
		/// Aktualisiert eine Datenbindung.
		/// </summary>
		internal void UpdateDatabindings(DataSource source)
		{
			if (source == null)
				return;

			IDataBinding[] list = GetDatabindings(source);

			if (list != null)
			{
				foreach (IDataBinding databinding in list)
					databinding.Bind();
			}
		}

		/// <summary>
		/// Ereignis, dass kurz vor der Aktualisierung der Daten ausgelößt wird.
		/// </summary>
		public event EventHandler BeforeBeginRefresh;

		/// <summary>
		/// Ereignis, dass nach der Aktualisierung der Daten ausgelößt wird.
		/// </summary>
		public event EventHandler AfterBeginRefresh;

		/// <summary>
		/// Ereignis, dass nach dem kompletten Aktualisieren der Daten ausgelößt wird.
		/// </summary>
		public event EventHandler AfterEndRefresh;

		/// <summary>
		/// Führt für alle Datenquellen die Datenaktualisierung durch.
		/// </summary>
		public void Refresh(bool handleErrors)
		{
			// Only sources that are neither null nor deleted are refreshed.
			this.Refresh(DataSources.Cast<DataSource>().Where(d => !d.IsNullOrDeleted()), handleErrors);
		}

		/// <summary>
		/// Führt für angegebenen Datenquellen die Datenaktualisierung durch.
		/// </summary>
		public void Refresh(IEnumerable<DataSource> sources, bool handleErrors)
		{
			int tickCount = Environment.TickCount;
			
			// The undo container wraps the whole refresh and is cancelled in the finally block, so
			// changes raised while refreshing leave no undo entry.
			Document.UndoManager.BeginContainer(Resources.DatenAktualisieren, null);
			
			try
			{
				doc.XmlStatusInfoList.Clear();

				// Initializing stays true for the whole refresh and is reset in the finally block,
				// even when a source throws.
				doc.Initializing = true;
				if (BeforeBeginRefresh != null)
					BeforeBeginRefresh(this, EventArgs.Empty);

				List<EMDataSource> initializeObjects =
					new List<EMDataSource>();

				try
				{
					// Only EMDataSource instances take part; other sources in the sequence are
					// skipped.
					foreach (EMDataSource ds in sources.OfType<EMDataSource>())
					{
						// Objekt muß mindestens gestartet worden sein,
						// weil in diesem Fall evt. noch EndRefresh aufgerufen werden
						// muß.
						initializeObjects.Add(ds);

						ds.BeginRefresh();
					}

					if (AfterBeginRefresh != null)
						AfterBeginRefresh(this, EventArgs.Empty);
				}
				finally
				{
					// EndRefresh runs for every source whose BeginRefresh was attempted, even when
					// a later BeginRefresh or an AfterBeginRefresh handler throws.
					foreach (EMDataSource ds in initializeObjects)
						ds.EndRefresh();
				}

				// AfterEndRefresh and the structural change are raised only when the refresh
				// completed without an exception.
				if (AfterEndRefresh != null)
					AfterEndRefresh(this, EventArgs.Empty);

				FireChanged();

				// The logged value is a difference of Environment.TickCount values, i.e.
				// milliseconds, although the text says seconds.
				Trace.TraceInformation("DataRefresh completed in {0} s", Environment.TickCount - tickCount);
			}
			finally
			{
				Document.UndoManager.CancelContainer();

				doc.Initializing = false;

				if (handleErrors)
					doc.HandleErrors(false);
			}
		}

		/// <summary>
		/// Führt für angegebene Datenquelle die Datenaktualisierung durch.
		/// </summary>
		public void Refresh(DataSource source, bool handleErrors)
		{
			var sources = new List<DataSource>();
			sources.Add(source);
			Refresh(sources, handleErrors);
		}

		/// <summary>
		/// Ereignis, dass am Schluß (FinalProcess) ausgelößt wird.
		/// </summary>
		public event EventHandler OnFinalInit;

		/// <summary>
		/// Durchlauft alle DataSource im DataManager und wertet das OnFinalInit-Ereignis aus.  
		/// </summary>
		internal void FinalInit()
		{
			// A status line is set for each source before OnFinalInit runs.
			foreach (DataSource ds in this.DataSources)
				doc.SetStatus(string.Format(Resources.Datenbindung0, ds.Caption));

			try
			{
				if (OnFinalInit != null)
					OnFinalInit(this, EventArgs.Empty);
			}
			catch (Exception e)
			{
				BriveVik.Common.Logging.TraceHelper.TraceError(e, true);
			}
		}

		/// <summary>
		/// Liefert die Datenquellen, die fehlerbehaftet sind.
		/// </summary>
		public List<DataSource> GetTablesInError()
		{
			List<DataSource> listTablesInError =
				new List<DataSource>();

			foreach (DataSource ds in Items)
			{
			}

			return listTablesInError;
		}

		/// <summary>
		/// Liest die Datenquellenliste aus einer XML-Datei.
		/// </summary>
		public override void ReadXml(XmlReader reader)
		{
			XmlStatus.SetStatus(reader, Resources.StatusTextLoadData);

			LTXmlReaderHelper helper =
				new LTXmlReaderHelper(reader);

			helper.ReadElements(base.ReadXml);
		}

		/// <summary>
		/// Speichert die Datenquellenliste in eine XML-Datei.
		/// </summary>
		public override void WriteXml(XmlWriter writer)
		{
			LTXmlWriterHelper helper =
				new LTXmlWriterHelper(writer);

			helper.WriteBaseClass(base.WriteXml);
		}

		/// <summary>
		/// Dispose
		/// </summary>
		public override void Dispose()
		{
			// Handler lists are cleared so disposed managers keep no subscribers alive.
			doc = null;

			BeforeBeginRefresh = null;
			AfterBeginRefresh = null;
			AfterEndRefresh = null;

			DataSourceChanged = null;

			OnFinalInit = null;

			base.Dispose();
		}

		private void FireChanged()
		{
			this.RaiseChanged(ChangeCategory.Structural);
		}
	}
}
