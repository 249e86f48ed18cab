/*
 * Toggles the map scale column of the node explorer, and the checked mark mirrors ShowMapScale.
 */
using BriveVik.Common.CommandSupport;
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer.Commands
{
    /// <summary>
    /// Command for showing/hiding map scale column on node explorer.
    /// </summary>
    public class CommandSwitchShowMapScale : NodeExplorerCommand
    {
        public CommandSwitchShowMapScale(System.ComponentModel.IContainer c) : base(c, TreeNodeExplorer_Commands_Resources.CommandSwitchShowMapScaleDescr)
        {
        }

        protected override bool CalcChecked()
        {
            if (NodeExplorer == null)
                return false;
            return NodeExplorer.ShowMapScale;
        }

        protected override void OnExecute(NodeExplorer nodeExplorer)
        {
            if (NodeExplorer == null)
                return;
            NodeExplorer.ShowMapScale = !NodeExplorer.ShowMapScale;
            // Update refreshes this command's own Visible, Enabled and Checked state from the new
            // value.
            this.Update(this.NodeExplorer);
            // The other commands must be refreshed too, because the sync-scale command's
            // visibility is computed from ShowMapScale.
            NodeExplorer.UpdateCommands();
        }

        protected override string GetXamlImageContent()
        {
            return TreeNodeExplorer_Commands_Resources.Massstabbereiche;
        }
    }
}
