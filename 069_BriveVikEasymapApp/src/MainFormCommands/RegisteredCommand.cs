using System;
using System.ComponentModel;
using BriveVik.Common.CommandSupport;
using BriveVik.Drawing;
using BriveVik.Common.Graphics;

namespace BriveVik.Easymap.App.MainFormCommands
{
    /// <summary>
    /// Menu command wrapping a plugin-registered command; the plugin supplies the icon, update and
    /// execution.
    /// </summary>
    internal class RegisteredCommand : MainFormCommand
    {
        public RegisteredCommand(IContainer c, EMRegisteredCommand regCmd) : base(c, RegisteredCommand.ToCommandText(regCmd))
        {
            // The name is built from the raw text, so registered commands with equal text get
            // equal names.
            this.Name = RegisteredCommand.GetCommandName(regCmd);
            this.InnerCommand = regCmd;
        }

        public static string GetCommandName(EMRegisteredCommand regCmd)
        {
            return "RegCmd_" + regCmd.Text;
        }

        /// <summary>
        /// Never returns null; a null text becomes empty.
        /// </summary>
        private static string ToCommandText(EMRegisteredCommand regCmd)
        {
            return (regCmd.Text ?? string.Empty);
        }

        public EMRegisteredCommand InnerCommand { get; private set; }

        protected override IImage InternalGetIconImage(IconProviderArgs args)
        {
            return (this.InnerCommand == null) ? base.InternalGetIconImage(args) : this.InnerCommand.GetIcon(args);
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            // With nothing wrapped or no document, the command is hidden and disabled and the
            // plugin is not asked.
            if (this.InnerCommand == null || this.Document == null)
            {
                this.Visible = false;
                this.Enabled = false;
            }
            else
            {
                // The base update comes first, so the plugin's Enabled and Visible (e.g. without its licence) are the
                // ones that stay. The plugin refreshes its own state before Enabled, Visible and Text are read from it.
                base.OnUpdate(updateArgs);
                this.InnerCommand.FireUpdateCommand(this.MainForm, this.Document);

                this.Enabled = this.InnerCommand.Enabled;
                this.Visible = this.InnerCommand.Visible;
                // A command the plug-in hides (without its licence or host) is not available: the toolbar dialog does
                // not offer it, and a button of it is hidden as its menu item is.
                this.Available = this.InnerCommand.Visible;
                // A check command's item shows the state its Update sets (the panel open).
                this.Checked = this.InnerCommand.Checked;

                this.Text = ToCommandText(this.InnerCommand);
            }
        }

        protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
        {
            if (this.CancelExecution(commandExecuteArgs))
                return;
            if (this.InnerCommand == null)
                return;

            this.InnerCommand.FireCommand(this.MainForm, this.Document);
        }

        /// <summary>
        /// Export sorts at 20 and File at 30. Panel commands sort at 1950, after the built-in panel
        /// commands (1930–1936). Unknown types and a missing inner command sort last.
        /// </summary>
        protected override int GetSortIndex()
        {
            if (this.InnerCommand == null) return int.MaxValue;

            switch(this.InnerCommand.Type)
            {
                case EMRegisteredCommandType.Export:
                    return 20;
                case EMRegisteredCommandType.Steuerungsfenster:
                    return 1950;
                case EMRegisteredCommandType.File:
                    return 30;
                default: return int.MaxValue;
            }
        }

        /// <summary>
        /// Every wrapped command lands in "Plugin-Command"; without one there is no category.
        /// </summary>
        protected override string GetCategory()
        {
            if (this.InnerCommand != null)
                return "Plugin-Command";
            return null;
        }


    }
}
