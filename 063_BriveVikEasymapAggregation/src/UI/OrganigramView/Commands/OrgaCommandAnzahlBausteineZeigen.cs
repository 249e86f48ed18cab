/*
 * Menu toggle that shows or hides the Bausteine count in organigram nodes. It flips the
 * DrawAnzahlBausteine flag through the shared logic in OrgaCommandDrawOptions.
 */
using BriveVik.Common.CommandSupport;
namespace BriveVik.Easymap.Aggregation.UI.OrganigramView.Commands
{
    internal class OrgaCommandAnzahlBausteineZeigen : OrgaCommandDrawOptions
    {
        public OrgaCommandAnzahlBausteineZeigen(OrganigrammTreeView tv) : base(tv)
        {
        }

        protected override string GetText()
        {
            return OrganigramCommands_Resources.AnzahlBausteineZeigen;
        }

        protected override OrganigrammTreeView.DrawOptions GetDrawOption()
        {
            return OrganigrammTreeView.DrawOptions.DrawAnzahlBausteine;
        }
    }
}
