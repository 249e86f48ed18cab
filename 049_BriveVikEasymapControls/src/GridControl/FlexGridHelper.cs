using System.Data.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using C1.Win.C1FlexGrid;

namespace BriveVik.Easymap.Controls.GridControl;
	/// <summary>
	/// Statische Klasse mit nützlichen Funktionen und Methoden für das FlexGrid
	/// </summary>
	public static class FlexGridHelper
		{
		/// <summary>
		/// Ermittelt die selektierten Zeilen des Grids; gibt sie in einem Array von int zurück.
		/// </summary>
		/// <param name="grid">The grid.</param>
		public static int[] GetSelectedRowIndizies(this C1.Win.C1FlexGrid.C1FlexGrid grid)
			{
			List<int> list = new List<int>();
			foreach (Row row in grid.Rows)
				{
				if (row.Selected)
					list.Add(row.Index);
				}
			int cur = (int)(grid.CursorCell.r1);
			// curRowID ist ans Ende zu bringen, damit sie unten in SelectedItems das AktivatedRow trifft
			if (list.Contains(cur))
				{
				list.Remove(cur);
				list.Add(cur);
				}
			return list.ToArray();
			}

		/// <summary>
		/// Ermittelt die selektierten Zeilen von Daten der Anzeige des Grids; gibt sie in einem Array von int zurück.
		/// </summary>
		/// <param name="grid">The grid.</param>
		public static int[] GetSelectedDataRowIndizies(this C1.Win.C1FlexGrid.C1FlexGrid grid)
			{
			List<int> list = new List<int>();
			foreach (Row row in grid.Rows)
				{
				if (row.Selected && row.DataIndex>-1)
					list.Add(row.DataIndex);
				}
			if (grid.CursorCell.r1 >= 0)
				{
				int cur = grid.Rows[grid.CursorCell.r1].DataIndex;
				// curRowID ist ans Ende zu bringen, damit sie unten in SelectedItems das AktivatedRow trifft
				if (list.Contains(cur))
					{
					list.Remove(cur);
					list.Add(cur);
					}
				}
			return list.ToArray();
			}

		/// <summary>
		/// Ergänzt die Zeilen-Indizes, um die Zeilen des Grids unterzubringen.
		/// </summary>
		/// <param name="grid">The grid.</param>
		/// <param name="dataRowIndizies">The data row indizies.</param>
		public static int[] GetRowIndiziesFromDataRowIndizies(this C1.Win.C1FlexGrid.C1FlexGrid grid, int[] dataRowIndizies)
			{
			if (dataRowIndizies == null)
				return null;

			int[] rowIndizies = new int[dataRowIndizies.GetLength(0)];

			for (int i=0; i<dataRowIndizies.GetLength(0); i++)
				{
				rowIndizies[i] = dataRowIndizies[i] + grid.Rows.Fixed;
				}

			return rowIndizies;
			}

		/// <summary>
		/// Ermittelt den Spaltennamen der fokussierten Spalte
		/// </summary>
		/// <param name="grid">The grid.</param>
		public static string GetSelectedColumnName(C1.Win.C1FlexGrid.C1FlexGrid grid)
			{
			// Column 0 and a missing cursor (-1) both give null.
			if (grid.Col <= 0) return null;

			return grid.Cols[grid.Col].Name;
			} // public static string GetSelectedColumnName(C1.Win.C1FlexGrid.C1FlexGrid grid)
		} // Class
