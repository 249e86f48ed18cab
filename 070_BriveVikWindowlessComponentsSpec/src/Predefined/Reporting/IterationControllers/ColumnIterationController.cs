using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using BriveVik.Common.ComponentModel;
using BriveVik.Common.Serialization;
using BriveVik.Common.Xml;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Columns.Expression;
using BriveVik.Common.Graphics;
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Reporting.IterationControllers
{
	/// <summary>
	/// Ein <see cref="IIterationController"/> zum Iterieren von Spalten einer einzigen Datenquelle.
	/// </summary>
	public class ColumnIterationController : IIterationController, IExportsTables, IXmlSerializable, INotifyPropertyChanging, 
		INotifyPropertyChanged, IIconProvider
	{
		string _CurrentColumnName;
		Column _CurrentColumn;

		/// <summary>
		/// Erstellt einen neuen <c>ColumnIterationController</c>.
		/// </summary>
		public ColumnIterationController()
		{
		}

		/// <summary>
		/// Ruft die Namen der Spalten ab, die iteriert werden.
		/// </summary>
		public IEnumerable<string> IteratedColumnNames { get { return m_iteratedColumnNames; } }

		/// <summary>
		/// Ruft die Spalten ab, die iteriert werden.
		/// </summary>
		public IEnumerable<Column> IteratedColumns { get { return IteratedColumnNames.Select(colName => {
			// The data source is looked up again for each name; names that no longer resolve to a
			// column are dropped by OfType, so the result can be shorter than Count.
			var ds = DataSource.ToDataSource();
			return ds?.Columns?[colName]; }).OfType<Column>(); } }


		/// <summary>
		/// Ändert die zu iterierenden Spalten.
		/// </summary>
		/// <param name="iteratedColumnNames">Die zu iterierenden Spalten.</param>
		protected void SetIteratedColumnNames(IEnumerable<string> iteratedColumnNames)
		{
			m_iteratedColumnNames.Clear();
			m_iteratedColumnNames.AddRange(iteratedColumnNames);
		}

		/// <summary>
		/// Fügt eine Spalte hinzu.
		/// </summary>
		/// <param name="name">Der Name der hinzuzufügenden Spalte.</param>
		public void AddColumn(string name)
		{
			m_iteratedColumnNames.Add(name);
		}

		/// <summary>
		/// Entfernt eine Spalte.
		/// </summary>
		/// <param name="name">Der Name der zu entfernenden Spalte.</param>
		public void RemoveColumn(string name)
		{
			m_iteratedColumnNames.Remove(name);
		}

		/// <summary>
		/// Entfernt alle Spalten.
		/// </summary>
		public void ClearColumns()
		{
			m_iteratedColumnNames.Clear();
		}


		/// <summary>
		/// Ruft den Namen der aktuellen Spalte ab oder legt diesen fest. Die aktuelle Spalte ist jene, 
		/// die in einer <see cref="BriveVik.Data.Common.Columns.Expression.ExpressionColumnBase"/> angezeigt wird, deren Namen durch 
		/// <see cref="IterationColumnName"/> angegeben wird.
		/// </summary>
		public string CurrentColumnName
		{
			get { return _CurrentColumnName; }
			set
			{
				// Setting the same name does nothing, which avoids a needless reset of the data
				// source.
				if (CurrentColumnName == value)
					return;
				_CurrentColumnName = value;
				// Clears the cached column so CurrentColumn looks it up again by the new name.
				_CurrentColumn = null;
				RaiseColumnChanged();
			}
		}

		/// <summary>
		/// Ruft die aktuelle Column ab. Die aktuelle Spalte ist jene, 
		/// die in einer <see cref="BriveVik.Data.Common.Columns.Expression.ExpressionColumnBase"/> angezeigt wird, deren Namen durch 
		/// <see cref="IterationColumnName"/> angegeben wird.
		/// </summary>
		[Browsable(false)]
		public Column CurrentColumn {
			// Caches the first successful lookup; a null result is not cached and is looked up
			// again on the next read.
			get  { return _CurrentColumn ??= DataSource.ToDataSource()?.Columns[CurrentColumnName]; }  } 


		string m_iteratedColumnName;

		/// <summary>
		/// Ruft den Namen der Spalte ab, in der der aktuell anzuzeigende Inhalt der iterierten Spalte gerendert wird, 
		/// oder legt diesen fest.
		/// </summary>
		public string IterationColumnName
		{
			get { return m_iteratedColumnName; }
			set { m_iteratedColumnName = value; }
		}

		/// <summary>
		/// Ruft die aktuell anzuzeigende <see  cref="BriveVik.Data.Common.Columns.Expression.ExpressionColumnBase"/> aus der <see cref="DataSource"/> ab.
		/// </summary>
		[Browsable(false)]
		public ExpressionColumnBase ItColumn
		{
			get { var col  =DataSource.ToDataSource()?.Columns[IterationColumnName] as ExpressionColumnBase;
				// A column marked as deleted counts as absent, so page preparation changes
				// nothing.
				return col is not null && !col.Deleted ? col: null; }
		}

		void RaiseColumnChanged()
		{
			DataSource.ToDataSource()?.Reset();
		}


		/// <summary>
		/// Wie viele Spalten es gibt.
		/// </summary>
		public int Count { get { return m_iteratedColumnNames.Count; } }

		ILTComponent m_dataSource;

		/// <summary>
		/// Ruft die Datentabelle ab, die die zu iterierenden Spalten enthält, oder legt diese fest.
		/// </summary>
		public ILTComponent DataSource
		{
			get { return m_dataSource; }
			set
			{
				RaisePropertyChanging("DataSource");
				m_dataSource = value;
				_CurrentColumn = null;
				RaisePropertyChanged("DataSource");
			}
		}

		IEnumerable<ILTComponent> IExportsTables.GetExportedTables()
		{
			if (DataSource != null)
				yield return DataSource;
		}



		/// <summary>
		/// Gibt an, ob der Iterationscontroller gültig ist.
		/// </summary>
		public bool IsValid { get { return DataSource != null; } }

		/// <summary>
		/// Tritt ein, wenn sich eine Eigenschaft geändert hat.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Tritt ein, wenn sich eine Eigenschaft ändert.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;

		#region Helpers
		/// <summary>
		/// Ein Helfer, der das <see cref="PropertyChanged"/>-Ereignis auslöst.
		/// </summary>
		/// <param name="propertyName">Der Name der Eigenschaft, die sich geändert hat.</param>
		protected void RaisePropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Ein Helfer, der das <see cref="PropertyChanging"/>-Ereignis auslöst.
		/// </summary>
		/// <param name="propertyName">Der Name der Eigenschaft, die sich ändert.</param>
		protected void RaisePropertyChanging(string propertyName)
		{
			PropertyChanging?.Invoke(this, new PropertyChangingEventArgs(propertyName));
		}
		#endregion
		#region IIterationController (subset)

		/// <summary>
		/// Ruft den Seitentitel ab, der für die Seite an der bestimmten Position angezeigt werden soll.
		/// </summary>
		/// <param name="n">Die Position (beginnend bei 0).</param>
		/// <returns>Den Seitentitel.</returns>
		public string GetPageCaption(int n)
		{
			// Throws if n is outside 0..Count-1; the result is null if there is no data source or
			// no such column.
			return DataSource.ToDataSource()?.Columns[m_iteratedColumnNames[n]]?.Caption;
		}

		/// <summary>
		/// Ruft das Tag bzw. den Behälter für irgendwelche sonstigen Daten für die Seite an der 
		/// betreffenden Position ab.
		/// </summary>
		/// <param name="n">Die Position der Seite (beginnend bei 0).</param>
		/// <returns>Das Tag.</returns>
		public string GetPageTag(int n)
		{
			return m_iteratedColumnNames[n];
		}

		/// <summary>
		/// Ruft <see cref="IIterationController.GetPageTag"/>, das zur gerade wirksamen Seite gehört.
		/// </summary>
		/// <returns>Das gewünschte Tag.</returns>
		public string GetCurrentLinkedColumnTag()
		{
			return CurrentColumnName;
		}

		/// <summary>
		/// Gibt an, ob eine Seite angezeigt werden kann.
		/// </summary>
		/// <param name="n">Die Position der Seite (beginnen bei 0).</param>
		/// <returns><c>true</c> wenn die Seite angezeigt werden kann, andernfalls <c>false</c>.</returns>
		public bool IsPageDisplayable(int n)
		{
			return DataSource.ToDataSource()?.Columns[m_iteratedColumnNames[n]] is not null;
		}

		/// <summary>
		/// Hilfsvariable, die angibt, wie viele Seiten derzeit aufbereitet und noch nicht 
		/// freigegeben sind.
		/// </summary>
		int m_nActivePreparations;

		bool HasActivePreparation { get { return m_nActivePreparations > 0; } }

		/// <summary>
		/// Ruft die Nummer der Seite ab, die zuletzt aufbereitet wurde.
		/// </summary>
		public int LastPreparedPageIndex { get { return m_nLastPreparedPageIndex; } }
		int m_nLastPreparedPageIndex = -1;

		/// <summary>
		/// Bereitet die singuläre Seite vor.
		/// </summary>
		/// <param name="args">Die Menge der Argumente zur Bereitstellung der Seite.</param>
		/// <returns>Das Arbeitsergebnis.</returns>
		/// <exception cref="InvalidOperationException">
		///		Falls die Seite momentan noch bereitgestellt ist und durch den Prozess der 
		///		Bereitstellung nach einer Seite noch nicht freigegeben wurde.
		/// </exception>
		public IOuputState PreparePage(PreparePageArgs args)
		{
			// Only one page may be prepared at a time; it must be restored before the next
			// PreparePage.
			if (m_nActivePreparations > 0)
				throw new InvalidOperationException("6565848960: Es wurde bereits eine aufbereitete Seite geliefert. Diese muss zunächst freigegeben werden.");

			// The counter is raised before any change is made, so the RestorePage call in the
			// catch block passes its own check and the count goes back to zero.
			m_nActivePreparations += 1;
			var v = new Internal.Veränderungen();
			try
			{
				// Every change made here first records its undo action in v, so a failure partway
				// through still undoes exactly the changes already made.
				InternalPreparePage(args, v);
			}
			catch (Exception)
			{
				// Restore state
				RestorePage(new RestorePageArgs(v));
				m_nLastPreparedPageIndex = -1;
				throw;
			}

			// Set only on success; a failed preparation leaves it at -1.
			m_nLastPreparedPageIndex = args.PageIndex;
			return v;
		}

		/// <summary>
		/// Bereitet die Seite vor.
		/// </summary>
		/// <param name="args">Die Argumente.</param>
		/// <param name="v">Der Ergebnisbehälter für die durchgeführten Veränderungen, die beim 
		/// Zurücksetzen der Seite rückgängig gemacht werden.</param>
		protected virtual void InternalPreparePage(PreparePageArgs args, Internal.Veränderungen v)
		{
			// Without a usable display column nothing is changed and the returned state holds no
			// actions, so restoring it is a no-op.
			var col = ItColumn;
			if (col == null)
				return;
			var currentLinkedColumnName = CurrentColumnName;
			// The old name is captured before the switch, so a restore goes back to whatever
			// column was current before this page.
			v.Aktionen.Add(() => { CurrentColumnName = currentLinkedColumnName; });
			// Throws if PageIndex is outside 0..Count-1; the catch in PreparePage then undoes the
			// actions recorded so far.
			CurrentColumnName = m_iteratedColumnNames[args.PageIndex];
			var currentLinkedColumnCaption = col.Caption;
			v.Aktionen.Add(() => { col.Caption = currentLinkedColumnCaption; });
			// Hides every iterated column that is visible and records how to show it again;
			// columns that are already hidden get no action, so a restore leaves them hidden.
			foreach (Column c in DataSource.ToDataSource().Columns) {
				if (m_iteratedColumnNames.Contains(c.Name) && c.Visible) {
					v.Aktionen.Add(() => { c.Visible = true; });
					c.Visible = false;
				}
				// This check sits inside the loop, but once the column is made visible it stays
				// true, so at most one undo action is recorded.
				if (!col.Visible) {
					v.Aktionen.Add(() => { col.Visible = false; });
					col.Visible = true;
				}

			}

			//Dirty
			col.Caption = CurrentColumn?.Caption ?? col.Caption;
		}


		/// <summary>
		/// Setzt den letzten Vorbereitungsvorgang zurück.
		/// </summary>
		/// <param name="args">Die Argumente zur Rücksetzung.</param>
		/// <exception cref="InvalidOperationException">
		///		Falls keine aktuelle Aufbereitung angefordert wurde, die zurückgesetzt werden könnte.
		/// </exception>
		public void RestorePage(RestorePageArgs args)
		{
			if (m_nActivePreparations <= 0)
				throw new InvalidOperationException("6565848961: Es wurde keine aufbereitete Seite angefordert. Daher kann nichst freigegeben werden.");
			// The counter is lowered before the state is checked, so a null or foreign state still
			// counts as released, yet none of its changes are undone.
			m_nActivePreparations -= 1;
			m_nLastPreparedPageIndex = -1;
			var v = args?.OuputState as Internal.Veränderungen;
			if (v == null)
				throw new ArgumentException();
			// Undo runs in reverse order of recording, so the caption and the current column name
			// end at their values from before PreparePage.
			foreach (var act in v.Aktionen.AsEnumerable().Reverse())
				act();

		}

		#endregion

		#region IXmlSerializable Members

		/// <summary>
		/// Ein <see cref="IXmlSerializable"/>, das für diese Klasse irrelevant ist. Siehe hierzu 
		/// die Dokumentation der Methode
		/// und die von <see cref="ReadXml"/>.
		/// </summary>
		/// <returns>Nichts.</returns>
		public XmlSchema GetSchema()
		{
			return null;
		}

		/// <summary>
		/// Ein <see cref="IXmlSerializable"/> zur Nutzung von persistierten Projekten.
		/// </summary>
		/// <param name="reader">Der <see cref="XmlReader"/>.</param>
		public virtual void ReadXml(XmlReader reader)
		{
			var r = new LTXmlReaderHelper(reader);

			var list = StringCollectionHelper.FromAttribute(r.GetAttribute("IteratedColumnNames"));
			// The attribute spelled "IteratedColumnName" is still read when "IterationColumnName"
			// is missing.
			IterationColumnName = r.GetAttribute("IterationColumnName") ?? r.GetAttribute("IteratedColumnName");
			// Written to the field directly, so loading neither resets the data source nor clears
			// the cached column.
			_CurrentColumnName = r.GetAttribute("CurrentColumnName");

			// The attributes are read before the child elements are consumed; the column list is
			// replaced only after that.
			r.ReadElements(null);

			m_iteratedColumnNames.Clear();
			m_iteratedColumnNames.AddRange(list);
		}

		/// <summary>
		/// Ein <see cref="IXmlSerializable"/> zur Nutzung von persistierten Projekten.
		/// </summary>
		/// <param name="writer">Der <see cref="XmlWriter"/>.</param>
		public virtual void WriteXml(XmlWriter writer)
		{
			var w = new LTXmlWriterHelper(writer);

			string csLayers = StringCollectionHelper.ToAttribute(IteratedColumnNames);

			w.WriteAttributeString("IteratedColumnNames", csLayers);
			w.WriteAttributeString("IterationColumnName", IterationColumnName);
			w.WriteAttributeString("CurrentColumnName", CurrentColumnName);
			w.WriteBaseClass(null);

		}

		List<string> m_iteratedColumnNames = new List<string>();
		#endregion

		#region IIconProvider
		/// <summary>
		/// Das Symbol zur Anzeige im <see cref="LTTreeView"/>.
		/// </summary>
		/// <param name="args">Die Zusatzparameter zur Ermittlung des Icons.</param>
		/// <returns>Das Symbol.</returns>
		public IImage GetIcon(IconProviderArgs args)
		{
			return XamlImageCache.Instance.GetBitmap(GetType().FullName, Properties.Resources.SpaltenreportXaml, args.Size, args.BackColor);
		}
		#endregion
	}


}
