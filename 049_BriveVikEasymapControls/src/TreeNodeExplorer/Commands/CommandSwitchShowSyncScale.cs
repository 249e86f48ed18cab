/*
 * Toggles SyncMapScale on the node explorer, and the checked mark mirrors that flag. The command
 * is visible only while ShowMapScale is on, so it depends on the map scale column command having
 * switched the column on.
 */
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer.Commands
{
    /// <summary>
    /// Command for showing/hiding scale slider on node explorer.
    /// </summary>
    public class CommandSwitchShowSyncScale : NodeExplorerCommand
    {
        public CommandSwitchShowSyncScale(System.ComponentModel.IContainer c) : base(c, TreeNodeExplorer_Commands_Resources.CommandSwitchShowSyncScaleDescr)
        {
        }

        protected override bool CalcChecked()
        {
            if (NodeExplorer == null)
                return false;
            return NodeExplorer.SyncMapScale;
        }

        /// <summary>
        /// The base OnUpdate sets Enabled to Visible &amp;&amp; CalcEnabled, so hiding the scale
        /// column also disables this command.
        /// </summary>
        protected override bool CalcVisible()
        {
            if (NodeExplorer == null)
                return false;
            return NodeExplorer.ShowMapScale;
        }

        protected override void OnExecute(NodeExplorer nodeExplorer)
        {
            if (NodeExplorer == null)
                return;
            NodeExplorer.SyncMapScale = !NodeExplorer.SyncMapScale;
            this.Update(this.NodeExplorer);
        }

        protected override string GetXamlImageContent()
        {
            return TreeNodeExplorer_Commands_Resources.Sichtbarkeitsschwelle;
        }
    }
}
