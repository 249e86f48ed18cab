using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.Drawing;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting
{
	/// <summary>
	/// Methoden zum Aufteilen einer Klassenbeschriftung in Tabellenspalten.
	/// </summary>
	public static class ColumnSplitter
	{
		private static string MusterMacroDe = "{Muster}";
		private static string MusterMacroEn = "{Patch}";

		/// <summary>
		/// Teilt den Text an '|' und Tabulatoren in Spalten auf.
		/// </summary>
		public static IEnumerable<string> SplitToColumns(string s)
		{
			if (s == null)
				return null;

			// Pipe and tab are equivalent separators, so "a|b\tc" yields three columns.
			return s.Split('|', '\t');
		}

		/// <summary>
		/// Prüft, ob die Spalte mit dem Mustermakro beginnt.
		/// </summary>
		public static bool IsFarbmusterfeld(this string split)
		{
			if (split == null)
				return false;

			split = split.Trim();

			return split.StartsWith(MusterMacroDe, StringComparison.CurrentCultureIgnoreCase)
				|| split.StartsWith(MusterMacroEn, StringComparison.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Stellt das Mustermakro in eine eigene Spalte, wenn es zusammen mit weiterem Text in einer Spalte steht.
		/// </summary>
		public static string SetzeFarbmusterfeldInEigeneSpalte(string classLabel)
		{
			if (classLabel == null)
				return null;

			List<string> columns = new List<string>();
			bool separated = false;

			foreach (string column in SplitToColumns(classLabel))
			{
				// Only the German macro is split out; a column that is already just "{Muster}"
				// (after trimming) stays as it is.
				if (!column.Contains(MusterMacroDe) || column.Trim() == MusterMacroDe)
				{
					columns.Add(column);
				}
				else
				{
					// Surrounding the macro with pipes and then trimming outer pipes turns
					// "{Muster} Wald" into "{Muster}| Wald" without creating empty columns at the
					// edges.
					string newColumns = column.Replace(MusterMacroDe, "|" + MusterMacroDe + "|");
					newColumns = newColumns.Trim('|');
					columns.Add(newColumns);
					separated = true;
				}
			}

			// Returning the input unchanged keeps tabs as separators; the join below would replace
			// every tab with '|'.
			if (!separated)
				return classLabel;

			return string.Join("|", columns);
		}

		/// <summary>
		/// Setzt für jede Spalte einen Tabstopp in Höhe der fünffachen Schriftgröße.
		/// </summary>
		public static void SetTabStops(string classLabel, Font f, StringFormat sf)
		{
			// An empty label needs no tab stops, so the null checks on font and format are skipped
			// for it.
			if (string.IsNullOrEmpty(classLabel))
				return;

			if (f == null)
				throw new ArgumentNullException(nameof(f));

			if (sf == null)
				throw new ArgumentNullException(nameof(sf));

			// Every column gets the same stop width, e.g. a 10 pt font gives stops 50 units apart.
			float defaultTabStopSize = f.Size * 5f;
			float[] tabStops = SplitToColumns(classLabel).Select(column => defaultTabStopSize).ToArray();

			sf.SetTabStops(0f, tabStops);
		}
	}
}
