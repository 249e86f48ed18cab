/*
 * Toggle for showing area names in organigram nodes, bound to the DrawName flag. The check state
 * and the flipping come from OrgaCommandDrawOptions.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Aggregation.UI.OrganigramView;

namespace BriveVik.Easymap.Aggregation.UI.OrganigramView.Commands
{
    internal class OrgaCommandGebietsnamenZeigen : OrgaCommandDrawOptions
    {
        public OrgaCommandGebietsnamenZeigen(OrganigrammTreeView tv) : base(tv)
        {
        }

        protected override string GetText()
        {
            return OrganigramCommands_Resources.GebietsnamenZeigen;
        }

        protected override OrganigrammTreeView.DrawOptions GetDrawOption()
        {
            return OrganigrammTreeView.DrawOptions.DrawName;
        }
    }
}
