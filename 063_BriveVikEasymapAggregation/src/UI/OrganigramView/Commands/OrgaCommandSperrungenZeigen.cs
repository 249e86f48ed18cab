/*
 * Toggle for showing Sperrungen in organigram nodes, bound to the DrawSperrung flag through
 * OrgaCommandDrawOptions.
 */
using BriveVik.Common.CommandSupport;
namespace BriveVik.Easymap.Aggregation.UI.OrganigramView.Commands
{
    internal class OrgaCommandSperrungenZeigen : OrgaCommandDrawOptions
    {
        public OrgaCommandSperrungenZeigen(OrganigrammTreeView tv) : base(tv)
        {
        }

        protected override string GetText()
        {
            return OrganigramCommands_Resources.SperrungenZeigen;
        }

        protected override OrganigrammTreeView.DrawOptions GetDrawOption()
        {
            return OrganigrammTreeView.DrawOptions.DrawSperrung;
        }
    }
}
