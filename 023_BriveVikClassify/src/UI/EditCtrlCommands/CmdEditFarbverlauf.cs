/*
 * Replaces the class colours with a colour gradient that the user edits in a dialog. The dialog is
 * preloaded with the current gradient and the number of classes. After OK, explicit colours are
 * removed and the gradient is applied to every class. Holding Shift when confirming keeps existing
 * colour effects.
 */
using System.Windows.Forms;
using BriveVik.Common;

namespace BriveVik.Classify.UI.EditCtrlCommands
{
    class CmdEditFarbverlauf : EditCtrlCommand
    {

        public CmdEditFarbverlauf(EditCtrl editCtrl) : base(editCtrl) { }
        public CmdEditFarbverlauf( System.ComponentModel.IContainer c) : base(c) { }



        protected override string CommandText
        {
            get { return Command_Resources.CmdNameFarbverlaufBearbeiten; }
        }

        protected override System.Drawing.Image CommandImage
        {
            get { return Command_Resources.EditFarbverlauf; }
        }

        #region CanDoCommand
        protected override bool CanDoCommand()
        {
            // The command is available only when the control's edited-feature flags include Color.
            return (EditCtrl.EditedFeature & EditedFeature.Color) != 0;

        }
        #endregion

        protected override void DoCommand()
        {
           


            using (DlgFarbverlauf dlg = new DlgFarbverlauf())
            {
                dlg.Farbverlauf = EditCtrl.Klassifizierung.Farbverlauf;
                dlg.AnzahlFarben = EditCtrl.Klassifizierung.Count;
                dlg.UngueltigeStuetzpunktanzahlAusblenden();
                // Cancel leaves the classification untouched, while any other result applies the
                // dialog's gradient.
                if (dlg.ShowDialog(EditCtrl) == DialogResult.Cancel)
                    return;

                // Explicit colours are cleared first so that ApplyColors recolours every class
                // from the gradient. The Shift check is read at the moment the dialog closes.
                EditCtrl.Klassifizierung.RemoveExplicitColors();
                if( (Control.ModifierKeys&Keys.Shift) != Keys.Shift)
                    EditCtrl.Klassifizierung.RemoveColorEffects();
                EditCtrl.Klassifizierung.ApplyColors(dlg.Farbverlauf);

                EditCtrl.UpdateKlassen();      
            }
        }
    }
}
