/*
 * Reverses the size gradient of the edit control's classification through KlassifizierungHelper
 * and then calls UpdateKlassen. The command is visible only while the control edits a size
 * gradient, and it otherwise mirrors the color reversal command.
 */
using BriveVik.Common.CommandSupport;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
    class CmdRevertGroessenverlauf : EditCtrlCommand
    {
        /// <inheritdoc cref="CmdSaveAsPal(EditCtrl)" />
        public CmdRevertGroessenverlauf(EditCtrl editCtrl) :
            base(editCtrl)
        { }

        /// <inheritdoc cref="CmdSaveAsPal(IContainer)" />
        public CmdRevertGroessenverlauf(IContainer c) :
            base(c)
        { }

        /// <inheritdoc />
        protected override string CommandText => Command_Resources.CmdNameGroessenverlaufUmdrehen;

        protected override string GetXamlImageContent() =>
            Common.Resources.Umdrehen;

        protected override Task OnExecuteAsync(IExecutionContext executionContext)
        {
            KlassifizierungHelper.ReverseSizes(EditCtrl.Klassifizierung);
            EditCtrl.UpdateKlassen();
            return Task.CompletedTask;
        }

        protected override bool CalcVisible()
        {
            if (!base.CalcVisible())
                return false;

            // Hidden unless the SizeGradient flag is set in EditedFeature.
            return (EditCtrl.EditedFeature & EditedFeature.SizeGradient) != 0;
        }
    }
}
