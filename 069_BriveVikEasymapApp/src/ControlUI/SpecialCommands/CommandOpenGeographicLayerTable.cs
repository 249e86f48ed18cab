/*
 * Opens a table view for a geographic layer inside the document and hides itself for border layers
 * unless a setting allows it. OnUpdate always makes the command visible and enables it while the
 * layer exists. It then hides the command when the layer's logical layer is a dead or topo border
 * layer and AllowForBorderLayers is false. Execution shows a wait indicator, creates the layer's
 * table view and then awaits the table-selection display. Both steps run inside one undo
 * container, which is closed even when either step throws.
 */
#region

using System;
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
    [CommandOrdinal(20)]
    internal class CommandOpenGeographicLayerTable : Command
    {
        public CommandOpenGeographicLayerTable(GeographicLayer layer, EMDocument doc)
            : base(CommandName, ControlUI_Resources.TabelleANzeigen)
        {
            Document = doc;

            Layer = layer;
        }

        #region Properties

        public EMDocument Document { get; set; }

        public GeographicLayer Layer { get; set; }

        /// <summary>
        /// True at once when extended editing is allowed; otherwise reads
        /// "EnableTableForBorderLayers" under "Settings" with default 0, so 1 gives true while 0 or
        /// -1 give false.
        /// </summary>
        public static bool AllowForBorderLayers
        {
            get
            {
                if (Maps.Providers.AssemblyGlobalProperties.AllowExtendedEditing())
                {
                    return true;
                }

                int allowBoundaries =
                    BriveVik.Common.Registry.Registry.Default.ReadValue("Settings", "EnableTableForBorderLayers", 0);
                return allowBoundaries > 0;
            }
        }

        /// <summary>
        /// A null Layer yields a null logical layer, which fails both type tests, so the result is
        /// false.
        /// </summary>
        private bool IsBorderLayer
        {
            get
            {
                ILogicalLayer ll = (Layer != null ? Layer.LogicalLayer : null);

                return ll is ILogicalDeadBorderLayer || ll is ILogicalTopoBorderLayer;
            }
        }

        #endregion

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            Visible = true;
            Enabled = !Layer.IsNullOrDeleted();

            // Runs after Enabled is set, so a hidden border-layer command can still report Enabled
            // as true.
            if (IsBorderLayer && AllowForBorderLayers == false)
            {
                Visible = false;
            }
        }

        // Command ausführen

        protected override async System.Threading.Tasks.Task OnExecuteAsync(CommandExecuteArgs executeArgs)
        {
            if (Layer == null) return;

            // The using block encloses the try/finally, so the wait indicator is disposed only
            // after EndContainer has run.
            using (new PleaseWait(Document.Form))
            {
                Document.UndoManager.BeginContainer(ControlUI_WindowlessComponents_Resources.Open, null);
                try
                {
                    DocumentHelper.CreateLayerTableView(Document, Layer);
                    await DocumentHelper.ShowTabellenauswahlAsync(Document, false);

                    return;
                }
                finally
                {
                    Document.UndoManager.EndContainer();
                }
            }
        }

        /// <summary>
        /// Static field holding the full type name, passed as the first base constructor argument.
        /// </summary>
        public static string CommandName = typeof (CommandOpenGeographicLayerTable).FullName;
    }
}
