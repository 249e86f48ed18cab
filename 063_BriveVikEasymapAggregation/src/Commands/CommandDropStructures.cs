using System.Windows.Forms;

using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.Aggregation.Commands
{
	/// <summary>
	/// Kommando zum Einfügen von Ebenen die von anderer Datenbank stammen
	/// </summary>
	public class CommandDropStructures : CommandPasteStructures
	{
		/// <summary>
		/// Holds the dragged-in data object so the inherited paste logic reads from it instead of
		/// the clipboard.
		/// </summary>
		private IDataObject m_data;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="doc">Betroffenes Dokument</param>
		/// <param name="data">Eingefügte Struktur(en)</param>
		public CommandDropStructures(EMDocument doc, IDataObject data) : base(doc)
		{
			m_data = data;
		}

		/// <summary>
		/// Die eingefügte Struktur
		/// </summary>
		public override IDataObject SourceData
		{
			// Returns exactly the object passed to the constructor; it may be null if the caller
			// passed null.
			get
			{
				return m_data;
			}
		}
	}
}
