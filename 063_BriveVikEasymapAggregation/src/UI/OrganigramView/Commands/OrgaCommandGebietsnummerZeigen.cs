/*
 * Toggle for showing area numbers in organigram nodes, bound to the DrawKey flag through
 * OrgaCommandDrawOptions.
 */
using BriveVik.Common.CommandSupport;
namespace BriveVik.Easymap.Aggregation.UI.OrganigramView.Commands
{
    internal class OrgaCommandGebietsnummerZeigen : OrgaCommandDrawOptions
    {
        public OrgaCommandGebietsnummerZeigen(OrganigrammTreeView tv) : base(tv)
        {
        }

        protected override string GetText()
        {
            return OrganigramCommands_Resources.GebietsnummernZeigen;
        }

        protected override OrganigrammTreeView.DrawOptions GetDrawOption()
        {
            return OrganigrammTreeView.DrawOptions.DrawKey;
        }
    }
}
