/*
 * Base class for the commands that are offered on geographic layers; the registry recognizes all
 * of its subclasses by this type when it removes and rebuilds a layer's command list.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Providers;
using BriveVik.Projection;
using BriveVik.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Predefined;

namespace BriveVik.Easymap.Aggregation.Commands.GeographicLayerCommands
{
    /// <summary>
    /// Basisklasse für alle Kartenhintergrund-Befehle
    /// </summary>
    [CommandOrdinalAttribute(700)]
	[ShowForChildsAttribute]
    public class GeographicLayerCommand : XamlCommand
    {
		public GeographicLayerCommand()
            : base(string.Empty)
		{
			
		}

		public GeographicLayerCommand(string name, string Text)
            : base(Text)
		{
			this.Name = name;
		}

        /// <summary>
        /// Soll der letzte Undo-Eintrag durch Undo und Löschung im RedoContainers entfernt werden.
        /// </summary>
        protected void RollbackByLastUndo(EMDocument doc)
        {
            // Does nothing without a document or an undo manager. Otherwise it undoes the last
            // step and then empties the redo containers, so the rolled-back step cannot be brought
            // back with Redo.
            if ((doc == null) || (doc.UndoManager == null))
                return;
            
            doc.UndoManager.Undo();
            doc.UndoManager.RedoContainers.Clear();
        }
    }
}
