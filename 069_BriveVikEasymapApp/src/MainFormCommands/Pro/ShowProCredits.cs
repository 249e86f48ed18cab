/*
 * Pro-menu command (ordinal 2578) that wraps a private HelpShowAppInfosCommand and forwards
 * execution to it, so it shows the same info dialog; it is enabled only in Pro installations.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using BriveVik.Easymap.App.MainFormCommands.Help;
using System.ComponentModel;
using System.Threading.Tasks;

namespace BriveVik.Easymap.App.MainFormCommands.Pro
{
    [CommandOrdinal(2578), Category("Pro\\LastGroup")]
    class ShowProCredits : MainFormCommand
    {
        HelpShowAppInfosCommand _innerCommand;

        public ShowProCredits(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.ShowProCreditsCommand)
        {
            // The inner command is built with a null container, so it is held only by this
            // wrapper, and it receives its Form only from OnUpdate.
            _innerCommand = new HelpShowAppInfosCommand(null);
        }
        protected override string GetXamlImageContent()
        {
            return Resources.Info;
        }
        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);

            _innerCommand.Form = this.Form;
            _innerCommand.Update(updateArgs.ExecutionContext);

            // Enabled is assigned last, so the IsPro check decides the state no matter what
            // base.OnUpdate set before.
            this.Enabled = EMApplication.Current.IsPro;
        }
        protected override async Task OnExecuteAsync(CommandExecuteArgs executeArgs)
        {
            await _innerCommand.ExecuteAsync(executeArgs.ExecutionContext);
        }
    }
}
