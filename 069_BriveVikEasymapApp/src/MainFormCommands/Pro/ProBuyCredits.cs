/*
 * Pro-menu command (ordinal 2579) that opens the help topic found under the lookup key
 * "ProBuyCredits" through the help provider, and reports to the user any exception from the lookup
 * or the help call.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Help;
using BriveVik.Common.Logging;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.MainFormCommands.Pro
{
    [CommandOrdinal(2579), Category("Pro\\LastGroup")]
    class ProBuyCredits : MainFormCommand
    {
        public ProBuyCredits(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.ProBuyCreditsCommand)
        {
        }
        protected override string GetXamlImageContent()
        {
            return Resources.Internet;
        }
        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return;
            try
            {
                // The as-cast yields null when the parent window is not a Windows Forms Control,
                // and that null is passed on to ShowHelp as is.
                LTHelpProvider.ShowHelp(commandExecuteArgs.GetParentWindow() as System.Windows.Forms.Control, LTHelpLookupTable.LookupTopic("ProBuyCredits"));
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(commandExecuteArgs.GetParentIWindow(), ex, true);
            }
        }
    }
}
