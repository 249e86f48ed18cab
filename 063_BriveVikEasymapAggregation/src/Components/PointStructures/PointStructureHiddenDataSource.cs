/*
 * An EM data source marked with HideNode and tagged as an aggregation structural data source; it
 * adds no members, so all of its behaviour comes from EMDataSource.
 */
using BriveVik.Easymap.App.DataManager;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Maps.Aggregation.AggregateData;
using BriveVik.Maps.Aggregation.Physical.Data;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Common.Hierarchy;
using BriveVik.Common.ComponentModel;

namespace BriveVik.Easymap.Aggregation.Components.PointStructures
{
	///<summary>
	/// Verborgene EM-Datenquelle für die Daten unterhalb einer Struktur.
	///</summary>
	[HideNode]
	class PointStructureHiddenDataSource:EMDataSource,IAggregationStructuralDataSource
	{
		/// <summary>
		/// Only a parameterless constructor exists; no structure is passed in.
		/// </summary>
		public PointStructureHiddenDataSource():base()
		{
		}
	}
}
