/*
 * Pro-menu command (ordinal 2580) that hands a link string stored in the project resources to the
 * shell for opening, and reports any failure to the user through TraceHelper instead of throwing.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.MainFormCommands.Pro
{
    [CommandOrdinal(2580), Category("Pro\\LastGroup")]
    class ProProductInfo : MainFormCommand
    {
        public ProProductInfo(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.ProProductInfoCommand)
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
                // The stored resource value is the only input, so changing what opens means
                // changing that resource, not this code.
                System.Diagnostics.Process.Start(Properties.Resources.LnkProProductInfo);
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(commandExecuteArgs.GetParentIWindow(), ex, true);
            }
        }
    }
}
