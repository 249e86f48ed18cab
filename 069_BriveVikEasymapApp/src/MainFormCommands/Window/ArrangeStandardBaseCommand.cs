/*
 * Base for the commands that apply one of the document's standard window arrangements, where each
 * subclass names its arrangement through GetAnordnung.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.GlobalSettingsClasses;

namespace BriveVik.Easymap.App.MainFormCommands.Window
{
    internal abstract class ArrangeStandardBaseCommand : MainFormCommand
    {
        protected abstract EMStandardAnordnung GetAnordnung();

        public ArrangeStandardBaseCommand(System.ComponentModel.IContainer c, string text) : base(c, text)
        {
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);

            // Without a document the base update has already disabled the command, and Checked
            // keeps its last value.
            if (this.Document == null)
                return;

            // Checked needs the document to be in a standard arrangement and that arrangement to
            // be this command's own, so a custom layout unchecks every arrangement command.
            this.Checked = (this.Document.IsInStandardAnordnung && this.Document.StandardAnordnung == this.GetAnordnung());
        }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (this.CancelExecution(commandExecuteArgs))
                return;
            // DockingHelper applies the arrangement to the form and document, and a hidden or
            // disabled command has already been stopped by CancelExecution.
            DockingHelper.ArrangeStandard(this.MainForm, this.Document, this.GetAnordnung());
        }
    }
}
