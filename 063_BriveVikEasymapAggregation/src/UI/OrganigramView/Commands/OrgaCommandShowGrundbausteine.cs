/*
 * Toggle for the tree view's ShowBausteine setting. The check mark mirrors the property on each
 * update, and executing inverts it.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
namespace BriveVik.Easymap.Aggregation.UI.OrganigramView.Commands
{
    internal class OrgaCommandShowGrundbausteine : Command
    {
        public OrgaCommandShowGrundbausteine(OrganigrammTreeView tv)
        {
            base.Text = OrganigramCommands_Resources.GrundbausteineAnzeigen;
            this.m_tv = tv;
            base.CheckOnClick = true;
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            base.CheckState = (this.m_tv.ShowBausteine ? CheckState.Checked : CheckState.Unchecked);
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            base.OnExecute(executeArgs);
            // Inverts the view's current value rather than the menu check state. The result
            // therefore follows the view even if the check mark has not been refreshed.
            this.m_tv.ShowBausteine = !this.m_tv.ShowBausteine;
        }

        private OrganigrammTreeView m_tv;
    }
}
