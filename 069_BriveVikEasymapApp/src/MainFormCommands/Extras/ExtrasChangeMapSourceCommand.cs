/*
 * Wraps a CommandAlleKartengrundlagenWechseln built lazily for the current document and forwards
 * icon, state and execution to it. OnUpdate disables the command when there is no document.
 * Otherwise it narrows the base state by the inner command's Enabled and Visible. Execution awaits
 * the inner command with the same execution context.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using BriveVik.Easymap.Controls.MapViewHelper.MapChange;
using BriveVik.Easymap.App.ControlUI.MapChange;
using BriveVik.Drawing;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Graphics;

namespace BriveVik.Easymap.App.MainFormCommands.Extras;

[CommandOrdinal(1501)]
[Category("Extras\\FirstGroup")]
internal class ExtrasChangeMapSourceCommand(IContainer c) : MainFormCommand(c, MainFormCommands_Resources.ExtrasChangeMapSourceCommand)
{
    private CommandKartengrundlagenWechseln? _innerCommand;

    private CommandKartengrundlagenWechseln? GetInnerCommand()
    {
        if (Document == null)
            return null;

        // Built on first use and then kept; ??= assigns only while the field is null, so later
        // calls reuse the same inner command whatever Document is then.
        _innerCommand ??= new CommandAlleKartengrundlagenWechseln(Document);
        return _innerCommand;
    }

    protected override IImage? InternalGetIconImage(IconProviderArgs args) => CommandKartengrundlagenWechseln.GetStaticIconImage(args);

    protected override void OnUpdate(CommandUpdateArgs updateArgs)
    {
        var innerCommand = GetInnerCommand();
        if (innerCommand == null)
        {
            Enabled = false;
            return;
        }
        // The base update runs first so that the &= below can only narrow what the base decided,
        // never widen it.
        base.OnUpdate(updateArgs);
        Enabled &= innerCommand.Enabled;
        Visible &= innerCommand.Visible;
    }

    protected override async Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
    {
        if (CancelExecution(commandExecuteArgs))
            return;
        var innerCommand = GetInnerCommand();
        if (innerCommand == null)
            return;
        // The execution context is passed through unchanged to the inner command.
        await innerCommand.ExecuteAsync(commandExecuteArgs.ExecutionContext!);
    }
}
