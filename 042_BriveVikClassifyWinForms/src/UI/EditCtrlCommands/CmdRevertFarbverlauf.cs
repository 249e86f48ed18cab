/*
 * Reverses the color gradient of the edit control's classification through KlassifizierungHelper
 * and then calls UpdateKlassen. The command is visible only while the control edits a color
 * gradient.
 */
using BriveVik.Common.CommandSupport;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
    class CmdRevertFarbverlauf : EditCtrlCommand
    {
        public CmdRevertFarbverlauf(EditCtrl editCtrl) : base(editCtrl) { }
        public CmdRevertFarbverlauf(IContainer c) : base(c) { }

        protected override string CommandText => Command_Resources.CmdNameFarbverlaufUmdrehen;

        protected override string GetXamlImageContent() =>
            Common.Resources.Umdrehen;

        protected override Task OnExecuteAsync(IExecutionContext executionContext)
        {
            KlassifizierungHelper.ReverseColors(EditCtrl.Klassifizierung);
            EditCtrl.UpdateKlassen();
            return Task.CompletedTask;
        }

        protected override bool CalcVisible()
        {
            if (!base.CalcVisible())
                return false;

            // Hidden unless the ColorGradient flag is set in EditedFeature.
            return (EditCtrl.EditedFeature & EditedFeature.ColorGradient) != 0;
        }
    }
}
