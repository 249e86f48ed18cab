/*
 * Switches the node explorer between automatic and manual tree expansion. AutoCollapse is read as
 * the current state and also drives the checked mark, and on execution AutoCollapse, AutoExpand
 * and AutoShowExpand are all set to its negation before the command refreshes its own state.
 */
using System.Windows.Forms;

namespace BriveVik.Easymap.Controls.TreeNodeExplorer.Commands
{
    /// <summary>
    /// Command for autoexpanding/autocollapsing the tree of node explorer.
    /// </summary>
    public class CommandSwitchAutoExpand : NodeExplorerCommand
    {
        public CommandSwitchAutoExpand(System.ComponentModel.IContainer c) : base(c, TreeNodeExplorer_Commands_Resources.CommandSwitchAutoExpandDescr)
        {
        }

        protected override bool CalcChecked()
        {
            if (NodeExplorer == null)
                return false;
            return NodeExplorer.AutoCollapse;
        }

        protected override void OnExecute(NodeExplorer nodeExplorer)
        {
            if (NodeExplorer == null)
                return;
            bool autoCollapsed = NodeExplorer.AutoCollapse;
            // All three flags get the same inverted value: if AutoCollapse was true, each flag
            // ends up false, even if AutoExpand or AutoShowExpand differed from it before.
            bool autoComplete = !autoCollapsed;
            NodeExplorer.AutoCollapse = autoComplete;
            NodeExplorer.AutoExpand = autoComplete;
            NodeExplorer.AutoShowExpand = autoComplete;
            this.Update(NodeExplorer);
        }

        protected override string GetXamlImageContent()
        {
            return BriveVik.Common.Resources.SyncArrow;
        }
    }
}
