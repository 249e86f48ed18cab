using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.WindowlessComponents.Commands.GeographicLayerCommands;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.App.ControlUI.SpecialCommands.GeographicLayerCommands
{
	/// <summary>
	/// Exchanges the contents of a compound layer (all hosted maps) within the document: the
	/// per-layer replacements use the document's undo manager, so the whole exchange is one undo
	/// step of the document.
	/// </summary>
	public class EMCommandReplaceCompoundLogicalLayer : CommandReplaceCompoundLogicalLayer
	{
		public EMCommandReplaceCompoundLogicalLayer(CompoundLayer layer, EMDocument doc)
			: base(layer)
		{
			Document = doc;
		}

		public EMDocument Document { get; private set; }

		protected override CommandReplaceLogicalLayer CreateCommandReplaceLogicalLayer(GeographicLayer gl)
		{
			var command = new EMCommandReplaceLogicalLayer(gl, Document);
			return command;
		}
	}
}
