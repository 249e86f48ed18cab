/*
 * Loads a color gradient from a palette file through the inner load command, then moves only that
 * gradient into the edited classification. The inner command runs on a temporary wrapping control.
 * Its gradient is read out before the wrapper is disposed, then applied to the edited
 * classification after explicit colors are removed, and the midpoint track bar is reset to 50.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Classify.UI.EditCtrlCommands;

namespace BriveVik.Classify.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{
    class CmdLoadFarbverlaufFromPal : StetigeFarbKlassifizierungCommand
    {
        public CmdLoadFarbverlaufFromPal(StetigeFarbKlassifizierung editCtrl)
            : base(editCtrl)
        {
        }

        public CmdLoadFarbverlaufFromPal(IContainer c)
            : base(c)
        {
        }

        #region Command
        protected override string CommandText
        {
            get
            {
                return Command_Resources.CmdNameFarbverlaufLaden;
            }
        }

        protected override System.Drawing.Image CommandImage
        {
            get
            {
                return Command_Resources.Oeffnen;
            }
        }
        #endregion

        protected override void DoCommand()
        {
            Verlauf<System.Drawing.Color> loadedFarbverlauf = null;
            using (EditCtrl wrappingEditCtrl = GetWrappingControl())
            {
                BriveVik.Classify.UI.EditCtrlCommands.CmdLoadFarbverlaufFromPal command = new BriveVik.Classify.UI.EditCtrlCommands.CmdLoadFarbverlaufFromPal(wrappingEditCtrl);
                command.Execute(EditCtrl);
                // Read inside the using block, while the wrapper still exists; the gradient is
                // taken whether or not the inner command loaded anything, so the steps below
                // always run.
                loadedFarbverlauf = wrappingEditCtrl.Klassifizierung.Farbverlauf;
            }

            Klassifizierung.RemoveExplicitColors();
            Klassifizierung.ApplyColors(loadedFarbverlauf);

            EditCtrl.TrackBarMittelpunktStuetzpunkt = 50;
        }

    }
}
