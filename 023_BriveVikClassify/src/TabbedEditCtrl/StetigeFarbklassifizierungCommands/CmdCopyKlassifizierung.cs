/*
 * Copies the current continuous classification with the general-purpose copy command. That command
 * runs on a temporary EditCtrl from GetWrappingControl, which holds a copy regenerated into 50
 * equidistant classes with the current gradient. Nothing is written back, so the edited
 * classification stays unchanged.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Classify.UI.EditCtrlCommands;

namespace BriveVik.Classify.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{
    class CmdCopyKlassifizierung : StetigeFarbKlassifizierungCommand
    {
        public CmdCopyKlassifizierung(StetigeFarbKlassifizierung editCtrl)
            : base(editCtrl)
        {
        }

        public CmdCopyKlassifizierung(IContainer c)
            : base(c)
        {
        }

        #region Command
        protected override string CommandText
        {
            get
            {
                return Command_Resources.CmdNameKlassifizierungKopierenStetig;
            }
        }

        protected override System.Drawing.Image CommandImage
        {
            get
            {
                return Command_Resources.kopieren;
            }
        }
        #endregion

        protected override void DoCommand()
        {
            using (EditCtrl wrappingEditCtrl = GetWrappingControl())
            {
                // The fully qualified name picks the inner command of the same name rather than
                // this class; the using block disposes the wrapper once Execute returns.
                BriveVik.Classify.UI.EditCtrlCommands.CmdCopyKlassifizierung command = new BriveVik.Classify.UI.EditCtrlCommands.CmdCopyKlassifizierung(wrappingEditCtrl);
                command.Execute(EditCtrl);
            }
        }
    }

}
