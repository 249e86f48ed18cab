/*
 * Resets the main form's toolbar items after a Yes/No confirmation whose default button is No, so
 * pressing Enter keeps the current toolbar. With no main form the reset call does nothing.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.App.MainFormCommands.Extras.Toolbar;

internal class ExtrasToolbarResetCommand(IContainer c) : MainFormCommand(c, MainFormCommands_Resources.ExtrasToolbarResetCommand)
{
    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
    {
        if (CancelExecution(commandExecuteArgs))
            return;
        var parentWindow = commandExecuteArgs.GetParentWindow();
        // Without a parent window no question is asked and the reset runs straight away.
        if (parentWindow != null)
        {
            var result = MessageBox.Show(parentWindow, MainFormCommands_Resources.ToolbarResetQuestion,
                MainFormCommands_Resources.ToolbarResetQuestionHeader,
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            // Closing the box any way other than Yes leaves the toolbar as it is.
            if (result != DialogResult.Yes)
                return;
        }
        MainForm?.ResetToolbarItems();
    }
}
