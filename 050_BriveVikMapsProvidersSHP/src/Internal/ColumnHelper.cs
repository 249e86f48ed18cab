/*
 * Picks DataTable columns usable as a key or name column. Key detection pulls sample values
 * through the caller's SampleDataDelegate and rejects float or double columns whose values are not
 * all IsGanzzahl. It also requires IsUnique to find no null or duplicate, and column 0 is the
 * fallback key. Each returned sequence is enumerated several times, so it must be re-iterable.
 * Name detection only scores column names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BriveVik.Maps.Providers.SHP.Internal
{
	internal static class ColumnHelper
	{
		#region Inner Classes
		private class WirbelComparer : IComparer
		{
			#region IComparer Member

			public int Compare(object? x, object? y)
			{
				if (x == null && y == null)
					return 0;
				if (x == null)
					return -1;
				if (y == null)
					return 1;

				if (x is string && y is string)
					return x.GetHashCode().CompareTo(y.GetHashCode());

				if (x is IComparable && y is IComparable)
				{
					// Nur Zahlen; first we convert them all to double...
					double dx = Convert.ToDouble(x);
					double dy = Convert.ToDouble(y);

					// ...and then try to make a wirbel-sorting...
					return Math.Sin(dx).CompareTo(Math.Sin(dy));
				}

				return x.GetHashCode().CompareTo(y.GetHashCode());
			}

			#endregion

			public static WirbelComparer Instance = new WirbelComparer();
		}
		#endregion
		#region Public Functions
		/// <summary>
		/// True only when every element is a float or double with no fractional part: 4.0 passes
		/// and 4.5 fails. Any other element type, integers included, returns false, and an empty
		/// sequence returns true.
		/// </summary>
		public static bool IsGanzzahl(IEnumerable columnData)
		{
			foreach (object o in columnData)
			{
				if (o is not float && o is not double)
					return false;
				double d = Convert.ToDouble(o);
				if (d != Math.Floor(d))
					return false;
			}
			return true;
		}
		/// <summary>
		/// Streams the data once and returns false on the first null or DBNull, or on a value equal
		/// to its predecessor; elements must be IComparable or the cast throws. It then enumerates
		/// the data again into an array and, if any step went down, sorts it before checking
		/// neighbours with Equals. The threshold uses integer division: 250 values with one descent
		/// give 1 &lt; 2, so WirbelComparer sorts first, but the default Array.Sort after it sets
		/// the final order. Empty input counts as unique.
		/// </summary>
		public static bool IsUnique(IEnumerable columnData)
		{
			bool bIsSorted = true;
			int nErrorCount = 0;
			object? oLast = null;
			int nCount = 0;
			foreach (object o in columnData)
			{
				if (o == null || o is DBNull)
					return false;
				nCount++;
				if (oLast != null)
				{
					int nComp = ((IComparable)o).CompareTo(oLast);
					oLast = o;
					if (nComp == 0)
						return false; // Duplicate found!
					if (nComp < 0)
					{
						// unsortiert
						bIsSorted = false;
						nErrorCount++;
					}
				}
				oLast = o;
			}
			bool bIsSorted2 = nErrorCount < nCount / 100;
			object[] oValues = columnData.Cast<object>().ToArray();
			if (bIsSorted2 && !bIsSorted)
				Array.Sort(oValues, WirbelComparer.Instance);
			if (!bIsSorted)
				Array.Sort(oValues);
			for (int i = 1; i < oValues.Length; i++)
			{
				if (oValues[i] != null)
				{
					if (oValues[i].Equals(oValues[i - 1]))
					{
						return false;
					}
				}
			}
			return true;
		}
		public delegate IEnumerable SampleDataDelegate(DataColumn dc, bool allowExcerpt);
		/// <summary>
		/// Null arguments give null. A proposed column that exists is returned when its excerpt is
		/// unique and, for float or double columns, IsGanzzahl. Otherwise, columns from index 1
		/// that are not float or double are scanned and the first with a unique excerpt wins.
		/// Column 0 is returned untested when none qualifies, and an empty collection throws at
		/// dcc[0].
		/// </summary>
		public static DataColumn? DetectKeyColumn(DataColumnCollection? dcc, string? proposedColumnName, SampleDataDelegate sampleDataFunction)
		{
			if (dcc == null)
				return null;
			if (sampleDataFunction == null)
				return null;

			if (proposedColumnName != null && dcc.Contains(proposedColumnName))
			{
				DataColumn dc = dcc[proposedColumnName];
				bool bOk = true;
				IEnumerable columnDataEx = sampleDataFunction(dc, true);
				if (dc.DataType == typeof(float) || dc.DataType == typeof(double))
				{
					if (!IsGanzzahl(columnDataEx))
						bOk = false;
				}
				if (bOk && IsUnique(columnDataEx))
				{
					if (dc.Ordinal >= dcc.Count)
						throw new InvalidOperationException("67586934: dc.Ordinal >= dcc.Count");
					return dc;
				}
			}
			// Dann normale Spalten.
			DataColumn dcFirst = dcc[0]; // Die sollen wir laut Dokumentation wenigstens finden - sie muss auf jeden Fall genoppen werden.
			for (int i = 1; i < dcc.Count; i++)
			{
				DataColumn dc = dcc[i];
				if (dc.DataType == typeof(float) || dc.DataType == typeof(double))
					continue;
				if (dc.Ordinal >= dcc.Count)
					throw new InvalidOperationException("67586935: dc.Ordinal >= dcc.Count");
				IEnumerable columnDataEx = sampleDataFunction(dc, true);
				if (!IsUnique(columnDataEx))
					continue;
				if (IsUnique(columnDataEx))
				{
					dcFirst = dc;
					break;
				}
			}
			return dcFirst;
		}
		/// <summary>
		/// Lazily yields column 0 unconditionally. It then yields each later column that passes the
		/// checks on its excerpt and, only after that, IsUnique on its full data (allowExcerpt
		/// false).
		/// </summary>
		public static IEnumerable<DataColumn> GetAvalailableKeyColumns(DataColumnCollection? dcc, SampleDataDelegate sampleDataFunction)
		{
			if (dcc == null || sampleDataFunction == null)
				yield break;
			yield return dcc[0];
			for (int i = 1; i < dcc.Count; i++)
			{
				IEnumerable columnDataEx = sampleDataFunction(dcc[i], true);
				if ((dcc[i].DataType == typeof(float) || dcc[i].DataType == typeof(double)) && !IsGanzzahl(columnDataEx))
					continue;
				if (!IsUnique(columnDataEx))
					continue;
				columnDataEx = sampleDataFunction(dcc[i], false);
				if (!IsUnique(columnDataEx))
					continue;

				yield return dcc[i];
			}
		}
		private static int GetScoreForNameColumn(DataColumn dc)
		{
			if (dc.ColumnName.Equals("ON", StringComparison.InvariantCultureIgnoreCase))
				return 20;
			if (dc.ColumnName.Equals("name", StringComparison.InvariantCultureIgnoreCase))
				return 10;
			if (dc.ColumnName.Equals("nummer", StringComparison.InvariantCultureIgnoreCase))
				return 5;
			return 0;
		}
		/// <summary>
		/// Picks a column via WhereMax over the name scores (ON 20, name 10, nummer 5,
		/// case-insensitive) and returns null when the chosen column scores 0.
		/// </summary>
		public static DataColumn? DetectNameColumn(System.Data.DataColumnCollection dcc)
		{
			DataColumn dc = dcc.Cast<DataColumn>().WhereMax(_col => GetScoreForNameColumn(_col), null, null!);
			if (GetScoreForNameColumn(dc) == 0)
				return null;
			return dc;
		}

		#endregion

	}
}
