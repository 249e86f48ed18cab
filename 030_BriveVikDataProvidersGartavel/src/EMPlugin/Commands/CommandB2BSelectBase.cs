/*
 * Shared base for both B2BSelect commands: it exposes the target document and recomputes the UI
 * state on each update. A command is enabled only when the configuration state is NotPro and the
 * update came from a calling window, and it stays visible in every state except Contradiction.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.App;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Factories;
using BriveVik.Easymap.Controls.Commands;
using BriveVik.Easymap.Controls.MapView_.Commands.Pro;

namespace BriveVik.Data.Providers.Gartavel.EMPlugin.Commands
{
    internal class CommandB2BSelectBase : EMPredefinedCommand, IEMDocumentProperty
    {
        protected CommandB2BSelectBase(string text) : base(text)
        {
        }

        public EMDocument Document { get; set; }
        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            EMProCommandStates state = EMProConfiguration.Instance.EMProCommandState;

            // Null-conditional access lets a missing updateArgs or execution context simply
            // disable the command instead of throwing.
            var executionContext = updateArgs?.ExecutionContext;
            IWindow callingWindow = executionContext?.GetCallingWindow();

            bool Enabled = state == EMProCommandStates.NotPro;
            Enabled &= callingWindow != null;
            this.Enabled = Enabled;
            this.Visible = state != EMProCommandStates.Contradiction;
        }
    }
}
