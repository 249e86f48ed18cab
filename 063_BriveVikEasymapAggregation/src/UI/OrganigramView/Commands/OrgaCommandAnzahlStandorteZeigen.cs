/*
 * Menu toggle that shows or hides the Standorte count in organigram nodes. It flips the
 * DrawAnzahlStandorte flag through the shared logic in OrgaCommandDrawOptions.
 */
using BriveVik.Common.CommandSupport;
namespace BriveVik.Easymap.Aggregation.UI.OrganigramView.Commands
{
    internal class OrgaCommandAnzahlStandorteZeigen : OrgaCommandDrawOptions
    {
        public OrgaCommandAnzahlStandorteZeigen(OrganigrammTreeView tv) : base(tv)
        {
        }

        protected override string GetText()
        {
            return OrganigramCommands_Resources.AnzahlStandorteZeigen;
        }

        protected override OrganigrammTreeView.DrawOptions GetDrawOption()
        {
            return OrganigrammTreeView.DrawOptions.DrawAnzahlStandorte;
        }
    }
}
