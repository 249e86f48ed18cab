/*
 * Describes where external values come from: a table, its key column, a value column and a
 * constraint column, and the geographic structure the keys match. InsertValueData and
 * InsertConstraintData both go through InsertData. InsertData loads this table into the document's
 * data store, looks up the requested column and sets that column's aggregation mode. The value
 * column uses the configured mode, and the constraint column always uses Sum. Callers receive the
 * column's index, or -1 when a required setting is missing.
 */
using System;
using System.ComponentModel;
using BriveVik.Maps.Providers;

namespace BriveVik.Maps.Aggregation.Algorithms {
	/// <summary>
	/// Adapter-Objekt zum Einlesen von Daten aus externen Tabellen.
	/// </summary>
	public class DataSourceAdapter
	{
		public DataSourceAdapter()
		{
			this.m_dataTable = null;
			this.m_optColName = null;
			this.m_keyColumnName = null;
			this.m_constraintColName = null;
			this.m_matchingStructure = null;
			this.m_optColAggMode = DataSourceAdapterAggregationModes.Sum;
		}

		private ITypedList m_dataTable;
		private string m_optColName;
		private DataSourceAdapterAggregationModes m_optColAggMode;
		private string m_constraintColName;
		private string m_keyColumnName;
		private IGeographicStructure m_matchingStructure;

		[Description( "Legt die Tabelle fest, aus der die Daten stammen." )]
		public ITypedList DataTable { get { return m_dataTable; } set { m_dataTable = value; } }
		[Description( "Legt den Namen der Spalte fest, nach der optimiert werden soll." )]
		public string ValueColumnName { get { return m_optColName; } set { m_optColName = value; } }
		[Description( "Legt fest, nach welcher Aggregationsvorschrift Werte für höhere Ebenen berechnet werden sollen. Default: Summe" )]
		public DataSourceAdapterAggregationModes ValueColumnAggregationMode { get { return m_optColAggMode; } set { m_optColAggMode = value; } }
		[Description( "Legt den Namen der Spalte fest, aus der die Gebietsnummern bezogen werden." )]
		public string KeyColumnName { get { return m_keyColumnName; } set { m_keyColumnName = value; } }
		[Description( "Legt den Namen der Spalte fest, aus der die einschränkenden Werte bezogen werden." )]
		public string ConstraintColumnName { get { return m_constraintColName; } set { m_constraintColName = value; } }
		[Description( "Legt die Ebene fest, zu der die Schlüssel der Schlüsselspalte passen." )]
		public IGeographicStructure MatchingStructure { get { return m_matchingStructure; } set { m_matchingStructure = value; } }

		/// <summary>
		/// Returns -1 without touching the document when the table, key column, requested column
		/// name or document is null; a column still not found after Initialize throws instead.
		/// </summary>
		private int InsertData(CDistManDoc pDistManDoc, string ColumnName, DataSourceAdapterAggregationModes AggregationMode)
	{
			if( DataTable == null 
				|| KeyColumnName == null 
				|| ColumnName == null
				|| pDistManDoc == null )
				return -1;

			// Zusätzliche Datenelement im CDistManDoc einfügen
			pDistManDoc.m_Daten.Initialize( 
				KeyColumnName,
				pDistManDoc,
				DataTable,
				MatchingStructure );

			// ReihenfolgeAttr
			CDatenspalte pSpalteReihenfolge = pDistManDoc.m_Daten.FindSpalte( ColumnName );
			if( pSpalteReihenfolge == null )
				throw new InvalidOperationException( "CDatenspalte nicht gefunden" );

			// The cast carries the mode over by its numeric value.
			pSpalteReihenfolge.SetAggregationMode( (AGGMODES) AggregationMode );
			
			return pSpalteReihenfolge.GetIndex();
		}

		internal int InsertValueData(CDistManDoc pDistManDoc)
	{
			return InsertData(pDistManDoc, ValueColumnName, ValueColumnAggregationMode);
		}

		/// <summary>
		/// A null ConstraintColumnName makes this return -1.
		/// </summary>
		internal int InsertConstraintData(CDistManDoc pDistManDoc) {
			return InsertData( pDistManDoc, this.ConstraintColumnName, DataSourceAdapterAggregationModes.Sum );
		}
	};
}
