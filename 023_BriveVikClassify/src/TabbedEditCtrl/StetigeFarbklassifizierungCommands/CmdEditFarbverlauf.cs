/*
 * Lets the user edit the gradient of the continuous classification in a dialog and applies the
 * result directly to the edited control, without a wrapping control. The dialog starts from the
 * current gradient, and only a result other than Cancel changes anything.
 */
using System.Windows.Forms;
using System.ComponentModel;
using BriveVik.Classify.UI.EditCtrlCommands;

namespace BriveVik.Classify.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{
    class CmdEditFarbverlauf : StetigeFarbKlassifizierungCommand
    {
        public CmdEditFarbverlauf(StetigeFarbKlassifizierung editCtrl)
            : base(editCtrl)
        {
        }

        public CmdEditFarbverlauf(IContainer c)
            : base(c)
        {
        }

        #region Command
        protected override string CommandText
        {
            get
            {
                return Command_Resources.CmdNameFarbverlaufBearbeiten;
            }
        }

        protected override System.Drawing.Image CommandImage
        {
            get
            {
                return Command_Resources.EditFarbverlauf;
            }
        }
        #endregion

        protected override void DoCommand()
        {
            using (DlgFarbverlauf form = new DlgFarbverlauf())
            {
                form.Farbverlauf = Klassifizierung.Farbverlauf;
                form.AnzahlFarben = 50;
                // Any result other than Cancel, not only OK, falls through and applies the
                // dialog's gradient.
                if (form.ShowDialog(EditCtrl) == DialogResult.Cancel) return;
                // Explicit colors are cleared first so that the new gradient alone decides every
                // class color.
                Klassifizierung.RemoveExplicitColors();
                Klassifizierung.ApplyColors(form.Farbverlauf);
                // Resets the midpoint track bar to 50, as ApplyFromEditCtrl does.
                EditCtrl.TrackBarMittelpunktStuetzpunkt = 50;
            }
        }

    }
}
