/*
 * A check-on-click toggle for whether color changes adjust the gradient (VerlaufAnpassen) or are
 * set explicitly (ExplizitSetzen). The check state follows EditCtrl.ColorChangeMode on each
 * update. Each execute flips the mode and stores it as text in the classification's
 * ExtendedProperties.
 */
using BriveVik.Common.CommandSupport;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
    class CmdSwitchAnderungenInVerlaufUebernehmen:
        EditCtrlCommand
    {
        public CmdSwitchAnderungenInVerlaufUebernehmen(EditCtrl editCtrl) :
            base(editCtrl) => CheckOnClick = true;
        public CmdSwitchAnderungenInVerlaufUebernehmen(IContainer c) :
            base(c) => CheckOnClick = true;

        protected override string CommandText => Command_Resources.CmdSwitchAnderungenInVerlaufUebernehmen;

        protected override string GetXamlImageContent() =>
           null;

        protected override void OnUpdate(Common.CommandSupport.CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            if (EditCtrl == null)
            {
                Checked = false;
                return;
            }
            // Checked only for VerlaufAnpassen. With no control, the toggle shows unchecked.
            Checked = EditCtrl.ColorChangeMode == ColorChangeModes.VerlaufAnpassen;

        }
        protected override Task OnExecuteAsync(IExecutionContext executionContext)
        {
            if (EditCtrl == null)
                return Task.CompletedTask;

            // Flips by comparing with the enum default. Any mode other than the default becomes
            // ExplizitSetzen, and the default becomes VerlaufAnpassen.
            if (EditCtrl.ColorChangeMode == default(ColorChangeModes))
                EditCtrl.ColorChangeMode = ColorChangeModes.VerlaufAnpassen;
            else
                EditCtrl.ColorChangeMode = ColorChangeModes.ExplizitSetzen;

            // Stored under "ColorChangeMode" as the enum name, so the setting is kept with the
            // classification.
            EditCtrl.Klassifizierung.ExtendedProperties["ColorChangeMode"] = EditCtrl.ColorChangeMode.ToString();
            return Task.CompletedTask;
        }

        protected override bool CalcVisible()
        {
            if (!base.CalcVisible())
                return false;

            // Visible when either gradient flag, color or size, is set.
            return (EditCtrl.EditedFeature & (EditedFeature.ColorGradient | EditedFeature.SizeGradient)) != 0;
        }
    }
}
