/*
 * One sort choice for the organigram. Each instance is bound to one SortOptions value, is checked
 * while the view uses that value, and makes it the view's sort order when executed. Because only
 * the instance matching the current value shows checked, several instances behave like a radio
 * group.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.UI.OrganigramView;
using BriveVik.Common.UIElements;
using System.ComponentModel;
namespace BriveVik.Easymap.Aggregation.UI.OrganigramView.Commands
{
    internal class OrgaCommandOrgaSortieren : Command
    {
        public OrgaCommandOrgaSortieren(OrganigrammTreeView tv, OrganigrammTreeView.SortOptions so)
        {
            this.m_tv = tv;
            this.m_so = so;
            // The caption is the converter's text for the sort value. All instances share the
            // static converter.
            base.Text = OrgaCommandOrgaSortieren.m_conv.ConvertToString(this.m_so);
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            base.CheckState = ((this.m_tv.SortOption == this.m_so) ? CheckState.Checked : CheckState.Unchecked);
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            base.OnExecute(executeArgs);
            System.Windows.Forms.ToolStripMenuItem toolStripMenuItem = (System.Windows.Forms.ToolStripMenuItem)executeArgs?.ExecutionContext?.GetCallingWindow();
            this.m_tv.SortOption = this.m_so;
        }

        private OrganigrammTreeView.SortOptions m_so;

        private OrganigrammTreeView m_tv;

        private static TypeConverter m_conv = new OrganigrammTreeView.SortOptionsConverter();
    }
}
