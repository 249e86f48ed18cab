using BriveVik.Common.Registry;
using EMDocument = BriveVik.Easymap.App.Doc.EMDocument;

namespace BriveVik.Easymap.Aggregation.Assignment.DragDrop
{
	/// <summary>
	/// Zuordnung per Drag &amp; Drop für das aktive Dokument (je Plugin-Zustand eine Instanz, die beim
	/// Anhängen und Lösen des Dokuments gesetzt wird).
	/// </summary>
	public class DragDropZuordnungsmanager
	{
		private EMDocument m_doc;

		/// <summary>
		/// Ob Zuordnungen auch aus Tabellen (über die Maske der gezogenen Zeilen) gezogen werden dürfen;
		/// Startwert aus den Einstellungen, geändert über die globalen Einstellungen.
		/// </summary>
		public static bool AllowDragFromTableByMaskTransfer { get; set; } =
			Registry.Default.ReadValue("Settings", "DragDropAssignmentFromAllTables", false);

		public DragDropZuordnungsmanager()
		{
		}

		/// <summary>
		/// Dokument, in dem zugeordnet wird; null löst den Manager vom Dokument.
		/// </summary>
		public EMDocument Document
		{
			get { return m_doc; }
			set { m_doc = value; }
		}
	}
}
