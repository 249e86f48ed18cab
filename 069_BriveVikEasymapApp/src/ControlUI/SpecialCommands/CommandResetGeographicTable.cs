/*
 * Removes the table grids bound to a geographic layer and resets the layer's list. The command is
 * visible only when an update runs while Shift is held. Execution deletes each component that
 * FindBoundComponents returns for the layer, the binder type and the grid control type, all inside
 * one undo container named after the command text. It then calls ResetList.
 */
#region usings

using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.Easymap.App.DataBinding;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.Controls.GridControl;
using BriveVik.Maps.Providers;
using BriveVik.WindowlessComponents.Special.Predefined;

#endregion

namespace BriveVik.Easymap.App.ControlUI.SpecialCommands
{
    [CommandOrdinal(22)]
    internal class CommandResetGeographicTable : Command
    {
        public CommandResetGeographicTable(GeographicLayer layer, EMDocument doc)
            : base(CommandName, ControlUI_Resources.ResetTable)
        {
            Name = CommandName;
            Document = doc;

            Layer = layer;
        }

        #region Properties

        public EMDocument Document { get; set; }

        public GeographicLayer Layer { get; set; }

        #endregion

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            // Visibility is read from the keyboard state at update time, so the item only appears
            // if the menu is updated while Shift is pressed.
            Visible = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;
        }

        // Command ausführen

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            // Grouping the deletions lets a single undo step restore every removed grid together.
            Document.UndoManager.BeginContainer(Text, null);
            foreach (ILTComponent c in Document.FindBoundComponents(Layer, typeof (BriveVik.Easymap.App.DataBinding.LayerBoundGridControlBinder),
                                                                    typeof (GridControl)))
            {
                DocumentHelper.DeleteComponent(Document, c);
            }
            Document.UndoManager.EndContainer();

            // Called after EndContainer, so the list reset is not part of the undo group recorded
            // above.
            Layer.ResetList();
        }

        public static string CommandName = typeof (CommandResetGeographicTable).FullName;
    }
}
