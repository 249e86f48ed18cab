/*
 * A map command that opens the overview of the map's masks as a modal dialog. It hands the
 * command's Map to the dialog's page before showing it, disposes the dialog afterwards and reports
 * success whatever the dialog result.
 */
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.WindowlessComponents.Special.Predefined.Inseldarstellung.Commands.MapBased;

namespace BriveVik.Easymap.Controls.Dialogs.InseldarstellungOverview
{
    /// <summary>
    /// Zeigt die Übersicht der Inseldarstellungen einer Karte.
    /// </summary>
    [CommandOrdinal(550)]
    public class CommandShowInseldarstellungOverview : MapBasedInDstCommand
    {
        public CommandShowInseldarstellungOverview(GeographicArea ga)
            : base(ga, MapView_.Commands.MapView_Command_Resources.CommandMVShowInseldarstellungOverview_Text)
        {
        }

        protected override bool OnDoCommand(CommandExecuteArgs executeArgs)
        {
            using (var dlg = new DlgInseldarstellungOverview())
            {
                // Setting Map fills the page's list at once, so this must come before ShowDialog.
                dlg.PageInseldarstellungOverview.Map = Map;
                dlg.ShowDialog(executeArgs.GetParentWindow());
            }
            return true;
        }
    }
}
