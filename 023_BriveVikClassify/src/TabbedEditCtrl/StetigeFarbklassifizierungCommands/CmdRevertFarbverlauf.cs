/*
 * Reverses the order of the colors of the current classification in place by calling ReverseColors
 * on it directly. Unlike the load and edit commands, it uses no wrapping control, removes no
 * explicit colors and does not reset the midpoint track bar.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Classify.UI.EditCtrlCommands;

namespace BriveVik.Classify.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{
    class CmdRevertFarbverlauf : StetigeFarbKlassifizierungCommand
    {
        public CmdRevertFarbverlauf(StetigeFarbKlassifizierung editCtrl)
            : base(editCtrl)
        {
        }

        public CmdRevertFarbverlauf(IContainer c)
            : base(c)
        {
        }

        #region Command
        protected override string CommandText
        {
            get
            {
                return Command_Resources.CmdNameFarbverlaufUmdrehen;
            }
        }

        protected override System.Drawing.Image CommandImage
        {
            get
            {
                return Command_Resources.FarbverlaufUmdrehen;
            }
        }
        #endregion

        protected override void DoCommand()
        {
            Klassifizierung.ReverseColors();
        }
    }

}
