using System;
using System.Runtime.CompilerServices;

using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.Assignment.ComplexActions
{
	/// <summary>
	/// Zählt je Dokument, wie tief Befehle gerade ineinander geschachtelt laufen. Ein Befehl, der bei Tiefe 0
	/// beginnt, öffnet die Hauptaktion; geschachtelte Befehle schließen sich ihr an, so dass alles ein Undo-Schritt
	/// bleibt.
	/// </summary>
	public static class NestedComplexActions
	{
		private sealed class Counter
		{
			public int Value;
		}

		private static readonly ConditionalWeakTable<EMDocument, Counter> s_counters = new ConditionalWeakTable<EMDocument, Counter>();

		/// <summary>Aktuelle Schachtelungstiefe; 0 ohne Dokument.</summary>
		public static int GetCurrent(EMDocument doc)
		{
			if (doc == null)
				return 0;
			Counter c;
			return s_counters.TryGetValue(doc, out c) ? c.Value : 0;
		}

		internal static void Enter(EMDocument doc)
		{
			if (doc == null)
				return;
			s_counters.GetOrCreateValue(doc).Value++;
		}

		internal static void Leave(EMDocument doc)
		{
			if (doc == null)
				return;
			Counter c;
			if (s_counters.TryGetValue(doc, out c) && c.Value > 0)
				c.Value--;
		}
	}

	/// <summary>
	/// Erhöht die Schachtelungstiefe von <see cref="NestedComplexActions"/> für die Dauer eines using-Blocks.
	/// </summary>
	public sealed class NestedComplexActionsAutoWrapper : IDisposable
	{
		private EMDocument m_doc;

		public NestedComplexActionsAutoWrapper(EMDocument doc)
		{
			m_doc = doc;
			NestedComplexActions.Enter(doc);
		}

		public void Dispose()
		{
			if (m_doc == null)
				return;
			NestedComplexActions.Leave(m_doc);
			m_doc = null;
		}
	}
}
