using System;
using BriveVik.Data.Common;
using BriveVik.Maps.Analysis.Data.ResultTables;
using BriveVik.Maps.Analysis.Mapbased;

namespace BriveVik.Maps.Analysis
{
	/// <summary>
	/// Ergebnistabelle einer kartenbasierten Analyse: eine Zeile je Gebiet der aggregierten
	/// Tabelle (GeoSelectedTable), mit Schlüssel-, Gebietsnamen- und Ergebnisspalten.
	/// Die Analyse setzt die Datenquelle und legt die Spalten an (MapBasedAnalysis.GetResultTable).
	/// </summary>
	public class MapBasedAnalysisTable : ResultTable
	{
		/// <summary>Name der Schlüsselspalte (Gebietsschlüssel).</summary>
		public const string DefaultKeyColumnName = "Key";

		/// <summary>Name der Spalte mit dem Gebietsnamen.</summary>
		public const string DefaultNameColumnName = "Name";

		protected MapBasedAnalysis m_mba;

		public MapBasedAnalysisTable()
		{
		}

		public MapBasedAnalysisTable(MapBasedAnalysis mba)
			: base(mba)
		{
			m_mba = mba;
		}

		/// <summary>Die Analyse, zu der die Tabelle gehört.</summary>
		public MapBasedAnalysis MapBasedAnalyse
		{
			get { return (Analyse as MapBasedAnalysis) ?? m_mba; }
		}

		/// <summary>Wie <see cref="MapBasedAnalyse"/>.</summary>
		public MapBasedAnalysis Analysis
		{
			get { return MapBasedAnalyse; }
		}

		public string KeyColumnName
		{
			get { return DefaultKeyColumnName; }
		}

		public string NameColumnName
		{
			get { return DefaultNameColumnName; }
		}

		/// <summary>
		/// Der Gebietsschlüssel ist der Primärschlüssel; er wird von der Analyse festgelegt und
		/// kann nicht geändert werden.
		/// </summary>
		public override string[] PrimaryKey
		{
			get { return new string[] { KeyColumnName }; }
			set { }
		}

		/// <summary>
		/// Blendet eigene Spalten aus, die in keiner Zeile einen Wert haben (etwa Spalten für
		/// verschobene Symbole, solange nichts verschoben wurde).
		/// </summary>
		public void MakeEmptyColumnsInivisible()
		{
			int nRows = Count;
			foreach (Column c in Columns)
			{
				if (c == null || !c.HasSettings || !c.Visible)
					continue;
				if (c.Name == KeyColumnName || c.Name == NameColumnName)
					continue;

				bool empty = true;
				for (int r = 0; r < nRows && empty; r++)
				{
					object v;
					try
					{
						v = c[r];
					}
					catch (Exception)
					{
						// A value that cannot be read counts as present, so the column stays.
						empty = false;
						break;
					}
					if (v != null && !(v is DBNull) && !(v is string && ((string)v).Length == 0))
						empty = false;
				}
				if (empty && nRows > 0)
					c.Visible = false;
			}
		}
	}
}
