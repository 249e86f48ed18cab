using BriveVik.Data.Common;
using System;
using System.Collections.Generic;
using BriveVik.Easymap.App.Doc;
namespace BriveVik.Easymap.Aggregation.Factories.Internal

{	/// <summary>
	/// Exports find methods to find depending datasources or the gridcontrol for
	/// a given datasource
	/// </summary>
	public static class TableFinder
	{

		/// <summary>
		/// Searches for data sources, that is depending on a datasource spezified by the
		/// parameter <paramref name="quelle"/>
		/// </summary>
		/// <param name="doc">The document containing the datasources</param>
		/// <param name="quelle">The datasource for which data sources are required that is depending on this data source</param>
		/// <param name="rekursiv">True, if the search should conntiue with the data sources that have been found by the given criteria, else false</param>
		/// <returns>Datasources depending of the specified datasource</returns>
		public static IEnumerable<DataSource> FindDependentDataSources(EMDocument doc, DataSource quelle, Boolean rekursiv)
		{
			// Returns tables whose inner data source is exactly quelle; with rekursiv, each hit is
			// followed by its own dependents, depth first.
			foreach(DataSource ds in doc.DataManager.DataSources)
			{
				if (ds.InnerDataSource == quelle)
				{
					yield return ds;

					if (rekursiv)
					{
						foreach (var c in FindDependentDataSources(doc, ds, rekursiv))
							yield return c;
					}
				}
			}
		}

		/// <summary>
		/// Searches for grid controls, that is depending on a datasource spezified by the
		/// parameter <paramref name="ds"/>
		/// </summary>
		/// <param name="doc">The document containing the datasources</param>
		/// <param name="ds">The datasource for which grid controls are required that is depending on this data source</param>
		/// <param name="rekursiv">True, if the search should conntiue with the data sources that have been found by the given criteria, else false</param>
		/// <returns>Grid controls depending of the specified datasource</returns>
		public static IEnumerable<Controls.GridControl.GridControl> FindGridControls(EMDocument doc, DataSource ds, Boolean rekursiv)
		{
			foreach(Controls.GridControl.GridControl gc in doc.FindTypedObject(typeof(Easymap.Controls.GridControl.GridControl), false))
			{
				// Walks the grid's chain of wrapped data sources (only the direct one unless rekursiv)
				// and matches by name, so a grid is returned once even if several links match.
				for (DataSource iDS = gc.DataSource as DataSource; iDS != null; iDS = rekursiv ? iDS.InnerDataSource as DataSource : null)
				{
					if (iDS.Name == ds.Name)
					{
						yield return gc;
						break;
					}
				}
			}
		}

		/// <summary>
		/// True if dsTested is dsQueryBasedOn or wraps it at any depth through InnerDataSource;
		/// non-DataSource objects only match by identity.
		/// </summary>
		public static bool IsBasedOn(Object dsTested, Object dsQueryBasedOn)
		{
			if (dsTested == dsQueryBasedOn)
				return true;

			DataSource ds = dsTested as DataSource;
			
			if(ds == null)
				return false;
			
			if(ds.InnerDataSource == null)
				return false;

			return IsBasedOn(ds.InnerDataSource, dsQueryBasedOn);
		}
	}
}
