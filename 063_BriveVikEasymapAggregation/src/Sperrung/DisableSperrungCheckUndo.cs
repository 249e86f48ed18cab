using BriveVik.Maps.Aggregation;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Undo.Special;

namespace BriveVik.Easymap.Aggregation.Sperrung
{
	/// <summary>
	/// Diese Klasse ist eine spezielle Undo-Klasse, die dafür zuständig ist, während eines Undo-Vorgangs einer Struktur
	/// die Ausführung der Sperrungsprüfungen zu untersagen.
	/// </summary>
	internal class DisableSperrungCheckUndo : AutoSyncUndo
	{
		AggregationStructure m_ast;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		public DisableSperrungCheckUndo(AggregationStructure ast, AutoSyncUndo.Mode mode, string actionID)
			: base(mode, actionID)
		{
			m_ast = ast;
		}

		/// <summary>
		/// Sorgt für den Start des Abschaltens der Sperrungsprüfung der Struktur.
		/// </summary>
		protected override void DiasableAutoSync()
		{
			m_ast.SuspendCheckLocks();
		}

		/// <summary>
		/// Sorgt für des Beenden des Abschaltens der Sperrungsprüfung der Struktur.
		/// </summary>
		protected override void EnableAutoSync()
		{
			m_ast.ResumeCheckLocks();
		}

		/// <summary>
		/// Gibt den Name der Undo-Aktion zurück.
		/// </summary>
		protected override string GetUndoName()
		{
			return "Abschalten der Sperrungsüberprüfung durch die Struktur während eines Undos";
		}

		/// <summary>
		/// Diese Implementierung löscht die Referenz zur Struktur.
		/// </summary>
		public override void Dispose()
		{
			// After Dispose, any further Suspend/Resume call on this undo would dereference null.
			m_ast = null;
		}
	}
}
