using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BriveVik.Data.Common;
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Matching
{
	/// <summary>
	/// Sucht in einer Tabelle die Spalten, die am wahrscheinlichsten Breiten- und Längengrade
	/// enthalten: je Spalte wird gezählt, wie viele Werte (höchstens etwa 100 Zeilen werden
	/// betrachtet) im Breiten- bzw. Längenbereich des Kartengebiets liegen.
	/// </summary>
	public static class LatLonMatchCalculatorHelper
	{
		/// <param name="ds">Tabelle</param>
		/// <param name="candidateColumns">Namen der zu prüfenden Spalten; null prüft alle.</param>
		/// <param name="latLonArea">Kartengebiet in Länge (X) und Breite (Y).</param>
		/// <param name="numericColumnsOnly">Textspalten werden nicht geprüft.</param>
		/// <param name="latColumn">Spalte der Breitengrade oder null.</param>
		/// <param name="lonColumn">Spalte der Längengrade oder null.</param>
		public static void GetPredefLatLonCols(IDataSource ds, IEnumerable<string> candidateColumns, RectangleF latLonArea, bool numericColumnsOnly, out string latColumn, out string lonColumn)
		{
			latColumn = null;
			lonColumn = null;
			if (ds == null || ds.Columns == null || ds.Count == 0 || latLonArea.Width <= 0 || latLonArea.Height <= 0)
				return;

			HashSet<string> candidates = candidateColumns == null ? null : new HashSet<string>(candidateColumns);
			float bestLat = 0f, bestLon = 0f;
			foreach (Column col in ds.Columns)
			{
				if (col == null || (candidates != null && !candidates.Contains(col.Name)))
					continue;
				bool isText = col.DataType == typeof(string);
				if (isText ? numericColumnsOnly : !IsNumeric(col.DataType))
					continue;

				float quoteLat, quoteLon;
				CheckLatLon(ds, col, latLonArea, out quoteLat, out quoteLon);
				if (quoteLat > bestLat)
				{
					bestLat = quoteLat;
					latColumn = col.Name;
				}
				if (quoteLon > bestLon)
				{
					bestLon = quoteLon;
					lonColumn = col.Name;
				}
			}
		}

		private static bool IsNumeric(Type t)
		{
			t = Nullable.GetUnderlyingType(t) ?? t;
			return t == typeof(double) || t == typeof(float) || t == typeof(decimal)
				|| t == typeof(int) || t == typeof(long) || t == typeof(short);
		}

		private static void CheckLatLon(IDataSource ds, Column col, RectangleF latLonArea, out float quoteLat, out float quoteLon)
		{
			int step = Math.Max(1, ds.Count / 100);
			int values = 0, inLat = 0, inLon = 0;
			bool onlyWholeNumbers = true;
			for (int i = 0; i < ds.Count; i += step)
			{
				object value = col[i];
				values++;
				double d;
				if (value == null || value is DBNull)
					continue;
				if (value is string)
				{
					if (!double.TryParse((string)value, NumberStyles.Float, CultureInfo.CurrentCulture, out d)
						&& !double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
						continue;
				}
				else if (value is IConvertible)
				{
					try
					{
						d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
					}
					catch (Exception)
					{
						continue;
					}
				}
				else
				{
					continue;
				}
				onlyWholeNumbers &= Math.Round(d) == d;
				if (d >= latLonArea.Left && d <= latLonArea.Right)
					inLon++;
				if (d >= latLonArea.Top && d <= latLonArea.Bottom)
					inLat++;
			}
			quoteLat = values == 0 ? 0f : (float)inLat / values;
			quoteLon = values == 0 ? 0f : (float)inLon / values;
			// Whole numbers are unlikely to be coordinates.
			if (onlyWholeNumbers)
			{
				quoteLat /= 4;
				quoteLon /= 4;
			}
		}
	}
}
