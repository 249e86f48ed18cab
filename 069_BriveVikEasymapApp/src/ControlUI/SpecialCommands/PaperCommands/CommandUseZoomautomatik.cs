/*
 * A check command that switches a Paper's scale calculation mode between Optimized and Simple. The
 * check mark mirrors the mode: it is checked when the mode is Optimized. Execution flips the mode
 * and requests a UI update so the check mark follows the change. The constructor calls Update
 * once, so the initial check state is set before the item is first shown.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.WindowlessComponents.Special.Predefined;
using BriveVik.Easymap.App.ControlUI.WindowlessComponents;
using BriveVik.WindowlessComponents.Special.Special;
using Zoomautomatik = BriveVik.WindowlessComponents.Special.Special.Zoomautomatik;


namespace BriveVik.Easymap.App.ControlUI.SpecialCommands.PaperCommands
{
    [ShowForChildsAttribute(ParentCommandModes.AllParents)]
    internal class CommandUseZoomautomatik : Command
    {
        public CommandUseZoomautomatik(Paper p)
            : base(CommandName, ControlUI_Resources.Zoomautomatik)
        {
            CheckOnClick = true;
            Paper = p;
            Update();
        }

        public Paper Paper { get; set; }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);

            Enabled = Paper != null;

            CheckState oldCheckState = CheckState;

            // A null Paper also yields Checked, while Enabled is false, so the item then shows as
            // checked but disabled.
            CheckState = Paper == null || Paper.ScaleCalculationMode == Zoomautomatik.ScaleCalculationModes.Optimized
                             ? CheckState.Checked
                             : CheckState.Unchecked;
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            if (Paper == null)
                return;

            // Any mode other than Optimized, not only Simple, is switched to Optimized.
            if (Paper.ScaleCalculationMode == Zoomautomatik.ScaleCalculationModes.Optimized)
            {
                Paper.ScaleCalculationMode = Zoomautomatik.ScaleCalculationModes.Simple;
            }
            else
            {
                Paper.ScaleCalculationMode = Zoomautomatik.ScaleCalculationModes.Optimized;
            }
            // Without this request the check state would keep showing the previous mode until the
            // next regular update.
            FireUpdateUIRequired();
        }

        public static string CommandName = typeof (CommandUseZoomautomatik).FullName;
    }
}
