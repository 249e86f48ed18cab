/*
 * Flips a global EMMapObjectWrapper flag that makes internal context menu commands visible, and
 * mirrors the flag in the command's check mark.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.Controls.WindowlessComponents;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
  class CommandShowHiddenCommands : Command
  {
    public CommandShowHiddenCommands()
      : base("Versteckte Kontextmenübefehle anzeigen")
    {
      this.CheckOnClick = true;
      this.CheckState = EMMapObjectWrapper.ShowInternalCommands ? BriveVik.Common.UIElements.CheckState.Checked : BriveVik.Common.UIElements.CheckState.Unchecked;
    }


    protected override void OnExecute(CommandExecuteArgs executeArgs)
    {
      EMMapObjectWrapper.ShowInternalCommands = !EMMapObjectWrapper.ShowInternalCommands;
      // The check state is read back from the flag after flipping, so the check mark and the flag
      // stay in step.
      this.CheckState = EMMapObjectWrapper.ShowInternalCommands ? BriveVik.Common.UIElements.CheckState.Checked : BriveVik.Common.UIElements.CheckState.Unchecked;
    }
  }
}
