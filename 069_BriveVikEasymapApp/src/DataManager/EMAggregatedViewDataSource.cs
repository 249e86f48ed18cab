using System.ComponentModel;
using BriveVik.Common.Interfaces;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Views;
using BriveVik.Easymap.App.CalculatedData;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;

namespace BriveVik.Easymap.App.DataManager
{
	/// <summary>
	/// Berechnete Datenquelle ohne Berechnung von Spalten über Objektmodell
	/// </summary>
	public class EMAggregatedViewDataSource : AggregatedViewDataSource, IViewManagerProperty, IEMDocumentProperty, IBatchUpdate
	{
		/// <summary>
		/// Konstruktor für den Easymap-Aggregator.
		/// </summary>
		public EMAggregatedViewDataSource()
			: base()
		{
			// The source starts read-only, and the ReadOnly setter below ignores every assignment,
			// so it cannot be made writable.
			m_ReadOnly = true;
		}

		/// <summary>
		/// Liefert/Setzt den ViewManager.
		/// </summary>
		public ViewManager ViewManager
		{
			// The view manager comes from the view; assigning it is not supported.
			get { return ((IViewManagerProperty)base.View).ViewManager; }
			set
			{
				throw new System.NotSupportedException();
			}
		}

		/// <summary>
		/// Liefert/Setzt das Document.
		/// </summary>
		public EMDocument Document
		{
			// The document is reached through the view manager, so it depends on View being set.
			get { return ViewManager.Document; }
			set
			{
				throw new System.NotSupportedException();
			}
		}

		/// <summary>
		/// Erzeugt eine FilterRow-Klasse als Client-spezifische Klasse in einer Abgeleiteten....
		/// Überschreibt in der Regel: Dim d as new EMDataSource(...): d.FilterRow = d.FilterRow.Create()
		/// </summary>
		public override FilterRow CreateFilterRow()
		{
			return new EMFilterRow(Document, this);
		}

		/// <summary>
		/// Fängt einen Batchupdate an und unterdrückt den Redraw.
		/// </summary>
		public void BeginBatchUpdate()
		{
			((EMView)View).BeginBatchUpdate();
		}

		/// <summary>
		/// Liefert True, wenn gerade ein BatchUpdate ausgeführt wird, ansonsten liefert die Methode False.
		/// </summary>
		public bool BatchUpdateInProgress
		{
			get { return ((EMView)View).BatchUpdateInProgress; }
		}

		/// <summary>
		/// Beendet einen Batchupdate und führt ein Redraw aus.
		/// </summary>
		public void EndBatchUpdate()
		{
			((EMView)View).EndBatchUpdate();
		}

		/// <summary>
		/// Liefert welche schreiben geschützt ist oder nicht.
		/// </summary>
		public override bool ReadOnly
		{
			get { return base.ReadOnly; }
			set
			{
			}
		}

		/// <summary>
		/// Liefert, ob neue Datensätze hinzugefügt werden können.
		/// </summary>
		public override bool AllowNew
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Liefert, ob Datensätze gelöscht werden dürfen.
		/// </summary>
		public override bool AllowRemove
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Liefert/Setzt, ob ein bestehender Datensatz editiert werden kann.
		/// </summary>
		public override bool AllowEdit
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Erzeugt einen neuen Datensatz in der Tabelle unabhängig von der Eigenschaft AutoGenerateColumns
		/// </summary>
		public override object AddNew()
		{
			// AllowNew is always false, so this throws NotSupportedException once the inner list
			// check passes.
			ThrowOnInvalidInnerList();

			if (!AllowNew)
				throw new System.NotSupportedException("Adding new rows to this table is not supported");

			object newRow = ((IBindingList)InnerList).AddNew();

			return newRow;
		}
	}
}
