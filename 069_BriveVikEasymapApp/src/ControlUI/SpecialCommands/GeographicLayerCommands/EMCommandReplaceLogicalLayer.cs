using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.WindowlessComponents.Commands.GeographicLayerCommands;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.ControlUI.SpecialCommands.GeographicLayerCommands
{
	/// <summary>
	/// Exchanges the logical layer of a layer within the document: the replace operations can
	/// reach the document, and the exchange uses the document's undo manager.
	/// </summary>
	public class EMCommandReplaceLogicalLayer : CommandReplaceLogicalLayer
	{
		public EMCommandReplaceLogicalLayer(GeographicLayer layer, EMDocument doc)
			: base(layer)
		{
			Document = doc;
			UndoManager = doc?.UndoManager;
		}

		public EMDocument Document { get; private set; }
	}
}
