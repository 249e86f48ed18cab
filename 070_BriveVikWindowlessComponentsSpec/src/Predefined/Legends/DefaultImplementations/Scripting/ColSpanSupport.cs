using System;
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.WindowlessComponents.Special.Predefined.Legends.DefaultImplementations.Scripting
{
	/// <summary>
	/// Methoden zum Unterstützen der Tabellenspaltenüberlappung.
	/// </summary>
	/// <remarks>
	/// Idee ist, dass für injektierte Makros eine Stelle im Lookup reserviert ist, die diese Klasse
	/// identifiziert. Die Injektion hat dann für die Überlappung der Spaltenbreiten zu sorgen.
	/// </remarks>
	public static class ColSpanSupport
	{
		/// <summary>
		/// Reservierter Makrostring für die eigene Injektion.
		/// </summary>
		public static string PseudoSpanMacro { get; private set; } = "<spanned>";

		/// <summary>
		/// Prüft, ob der <see cref="String"/> <see cref="PseudoSpanMacro"/> ist.
		/// </summary>
		public static bool IsHiddenBySpan(string macroText) => macroText == PseudoSpanMacro;

		/// <summary>
		/// Gibt das Pseudomakro zur Injektion für die Überlappung.
		/// </summary>
		public static string GetHiddenBySpanMacro() => PseudoSpanMacro;

		/// <summary>
		/// Berechnet die Spaltenvereinigung, wenn die Spalten mit <see cref="PseudoSpanMacro"/> als überlappende Injektion belegt sein können.
		/// </summary>
		/// <param name="columnMacroList">Dieses Enumerable muss die Spaltenmakros enthalten. Wenn in einer Spalte der Text des letzten
		/// Makros zur Zeilenposition das Pseudomakro {<see cref="PseudoSpanMacro"/>} ist wird diese Spalte überlappt.</param>
		/// <returns>Die Anzahl der zu überlappenden Spalten, minimal 1, maximal <paramref name="columnMacroList"/>.</returns>
		public static int GetColSpan(this IEnumerable<string> columnMacroList)
		{
			// An empty list has no first column to span from, so it is rejected rather than
			// answered with 0.
			if (columnMacroList.IsEmpty())
				throw new ArgumentException();

			// The first column is the one that owns the span; only the columns after it can be
			// covered.
			columnMacroList = columnMacroList.Skip(1); // erstes überspringen

			if (columnMacroList.IsEmpty())
				return 1;

			// Only the unbroken run of pseudo macros right after the first column counts, e.g.
			// "A", "<spanned>", "<spanned>", "B" gives 2 + 1 = 3.
			int injectionFields = columnMacroList.TakeWhile(IsHiddenBySpan).Count(); // überlappte Injectionsspalten zählen

			return injectionFields + 1;
		}
	}
}
