/*
 * Shows the add-in dialog modally over the parent window. Its type is loaded by assembly-qualified
 * name at run time and created through Activator with non-public constructors allowed.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.App.MainFormCommands.Extras;

[CommandOrdinal(1580)]
[Category("Extras\\LastGroup")]
internal class ExtrasShowAddInsDialogs(IContainer c) : MainFormCommand(c, MainFormCommands_Resources.ExtrasShowAddInsDialogs)
{
    protected override string? GetXamlImageContent() => MainFormCommands_Resources.AddInsVerwalten;

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
    {
        if (CancelExecution(commandExecuteArgs))
            return;
        // throwOnError set to true makes a missing type or assembly throw here instead of
        // returning null.
        Type? type = Type.GetType("Easymap.AddIn.AddInDialog, EasyMap.AddIn", true);
        // The using declaration disposes the dialog when the method ends.
        using var dlg = (Form)Activator.CreateInstance(type!, true)!;
        _ = dlg.ShowDialog(commandExecuteArgs.GetParentWindow());
    }
}
