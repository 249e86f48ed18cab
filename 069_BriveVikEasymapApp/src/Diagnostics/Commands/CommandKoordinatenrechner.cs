/*
 * Opens the coordinate calculator as a non-modal wizard dialog with a single page. A static flag,
 * shared by all instances, allows only one open dialog; it is set before Show and cleared by the
 * FormClosed handler.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;

using BriveVik.Easymap.App.Doc;
using BriveVik.Common.Controls.Wizard;


using System.Windows.Forms;

namespace BriveVik.Easymap.App.Diagnostics.Commands {
	internal class CommandKoordinatenrechner : Command {
        #region Custom Code

        public CommandKoordinatenrechner() : base("Koordinatenrechner...") {
            Visible = true;
            Enabled = true;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs) {
            // A second execution while the dialog is open does nothing.
            if(s_isOpen) { return; }
            WizardDialog dlg = new WizardDialog();
            dlg.Pages.Add(new PageKoordinatenrechner());
            dlg.Caption = "Koordinatenrechner";
            dlg.ApplyPageCaption = false;
            dlg.Description = "Sie können hier Koordinaten von Lat/Lon in eine Projektion umwandeln und umgekehrt.";
            dlg.ApplyPageDescription = false;
            dlg.FormClosed += dlg_FormClosed;
            s_isOpen = true;
            // Show is non-modal, so OnExecute returns while the dialog stays open.
            dlg.Show(executeArgs.GetParentWindow());
        }

        private void dlg_FormClosed(object sender, FormClosedEventArgs e) {
            s_isOpen = false;
        }

        /// <summary>
        /// Static, so the single-dialog rule holds across all command instances.
        /// </summary>
        private static bool s_isOpen = false;

        #endregion
    }
}
