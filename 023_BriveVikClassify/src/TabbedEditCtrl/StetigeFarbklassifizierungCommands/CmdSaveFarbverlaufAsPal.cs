/*
 * Saves the color gradient to a palette file by running the inner save command on a wrapping
 * control. The wrapper holds a copy of the classification, regenerated into 50 equidistant classes
 * over the current data with the current gradient applied, so the inner command sees that view
 * rather than the edited classification itself. Nothing is read back, and the wrapper is discarded
 * when the using block ends.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Classify.UI.EditCtrlCommands;

namespace BriveVik.Classify.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{
    class CmdSaveFarbverlaufAsPal : StetigeFarbKlassifizierungCommand
    {
        public CmdSaveFarbverlaufAsPal(StetigeFarbKlassifizierung editCtrl)
            : base(editCtrl)
        {
        }

        public CmdSaveFarbverlaufAsPal(IContainer c)
            : base(c)
        {
        }

        #region Command
        protected override string CommandText
        {
            get
            {
                return Command_Resources.CmdNameFarbverlaufSpeichern;
            }
        }

        protected override System.Drawing.Image CommandImage
        {
            get
            {
                return Command_Resources.Speichern;
            }
        }
        #endregion

        protected override void DoCommand()
        {
            //Instanziieren eines Wrappers und übergeben an die Command-Klasse
            using (EditCtrl wrappingEditCtrl = GetWrappingControl())
            {
                BriveVik.Classify.UI.EditCtrlCommands.CmdSaveFarbverlaufAsPal command = new BriveVik.Classify.UI.EditCtrlCommands.CmdSaveFarbverlaufAsPal(wrappingEditCtrl);
                command.Execute(EditCtrl);
            }
        }
    }
}
