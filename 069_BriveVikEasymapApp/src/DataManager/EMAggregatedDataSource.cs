using System;
using BriveVik.Common.ComponentModel;
using BriveVik.Data.Common;
using BriveVik.Data.Common.Specialized;

namespace BriveVik.Easymap.App.DataManager
{
	/// <summary>
	/// Berechnete Datenquelle ohne Berechnung von Spalten über Objektmodell
	/// </summary>
	public class EMAggregatedDataSource : AggregatedDataSource, IDataManagerProperty, IDataManagerPropertyEx, ICanSetInnerDataSource
	{
		/// <summary>
		/// Konstruktor für den Easymap-Aggregator.
		/// </summary>
		public EMAggregatedDataSource()
			: base()
		{
		}

		/// <summary>
		/// Konstruktor für den Easymap-Aggregator.
		/// </summary>
		/// <param name="innerSource">Die innere Datenquelle.</param>
		/// <param name="autoGenerateColumns">Ein Boolean, der angibt ob die Daten automatisch erzeugt werden sollen.</param>
		public EMAggregatedDataSource(DataSource innerSource, bool autoGenerateColumns)
			: base(innerSource, autoGenerateColumns)
		{
		}

		/// <summary>
		/// Konstruktor für den Easymap-Aggregator.
		/// </summary>
		/// <param name="dataManager">Der Datenquellenmanager.</param>
		/// <param name="innerSource">Die innere Datenquelle.</param>
		/// <param name="autoGenerateColumns">Ein Boolean, der angibt ob die Spalten automatisch erzeugt werden sollen.</param>
		public EMAggregatedDataSource(DataManager dataManager, object innerSource, bool autoGenerateColumns)
			: base(innerSource, autoGenerateColumns)
		{
			this.DataManager = dataManager;
		}

		/// <summary>
		/// Nachträgliche Zuweisung und ggf. Löschung der Spalten
		/// </summary>
		public void SetInnerDataSource(object innerDataSource, bool removeExistingColumns)
		{
			// Existing columns are cleared before the new inner source is set, so they are removed
			// before it takes effect.
			if (removeExistingColumns)
				Columns.Clear();

			this.InnerDataSource = innerDataSource;
		}

		/// <summary>
		/// Easymap-Zuordnung des Datenquellenmanagers.
		/// </summary>
		public DataManager DataManager { get; set; }
	}
}
