using BriveVik.Undo.Special;

namespace BriveVik.Easymap.Aggregation.Sperrung
{
	/// <summary>
	/// Diese Klasse ist eine spezielle Undo-Klasse, die dafür zuständig ist, während eines Undo-Vorgangs die automatische Ausführung
	/// des <see cref="EMSperrungManager"/> anzuhalten.
	/// </summary>
	class DisableSperrungManagerUndo : AutoSyncUndo
	{
		EMSperrungManager m_sm;

		/// <summary>
		/// Konstruktor.
		/// </summary>
		public DisableSperrungManagerUndo(EMSperrungManager sm, AutoSyncUndo.Mode mode, string actionID)
			: base(mode, actionID)
		{
			m_sm = sm;
		}

		/// <summary>
		/// Sorgt für den Start des Abschaltens der Sperrungsmanagerweiterleitung.
		/// </summary>
		protected override void DiasableAutoSync()
		{
			m_sm.BeginDisable();
		}

		/// <summary>
		/// Sorgt für des Beenden des Abschaltens der Sperrungsmanagerweiterleitung.
		/// </summary>
		protected override void EnableAutoSync()
		{
			m_sm.EndDisable();
		}

		/// <summary>
		/// Gibt den Name der Undo-Aktion zurück.
		/// </summary>
		protected override string GetUndoName()
		{
			return "Abschalten der Sperrungsweiterleitung während eines Undos";
		}

		/// <summary>
		/// Diese Implementierung löscht die Referenz zum Sperrungsmanager.
		/// </summary>
		public override void Dispose()
		{
			// Dispose only drops the reference; a Disable that is still open is not ended here.
			m_sm = null;
		}
	}
}
