using BriveVik.Common.CommandSupport;
using BriveVik.Common.Logging;
using BriveVik.Common.UIServices;
using BriveVik.Data.Common.Scripting.UI;
using BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.Surrogates;
using System;

namespace BriveVik.Maps.Layout.Styles.StyleSet.StyleTemplates.EditCommands
{
    /// <summary>
    /// Umschaltung Einfach/Erweitert
    /// </summary>
    internal class SwitchShowFriendlyCommand : Command
    {
        /// <summary>
        /// The command id ends in the target value, so the Simple and Advanced commands have
        /// separate ids ("ShowFriendly_True" and "ShowFriendly_False").
        /// </summary>
        public SwitchShowFriendlyCommand(string text, bool showFriendlyValue)
            : base("ShowFriendly_" + showFriendlyValue.ToString(), text)
        {
            this.ShowFriendly = showFriendlyValue;
        }

        /// <summary>
        /// Die StyleTemplate-Instanz
        /// </summary>
        public BaseStyleTemplateSurrogate StyleTemplateSurrogate { get; set; }

        public bool ShowFriendly { get; private set; }

        /// <summary>
        /// Updated the Command, the command is that currently in a Menu or toolbar. Enables or disables it.
        /// </summary>
        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            this.Enabled = this.StyleTemplateSurrogate != null;
            // The command is visible only while the surrogate is in the other mode. Without a
            // surrogate the command stays visible but disabled.
            this.Visible = this.ShowFriendly != this.StyleTemplateSurrogate?.ShowFriendly;
        }
        /// <summary>
        /// Executes the Command
        /// </summary>
        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            base.OnExecute(executeArgs);
            if (this.StyleTemplateSurrogate != null)
            {
                this.StyleTemplateSurrogate.ShowFriendly = this.ShowFriendly;
            }
            // The grid is refreshed even when no surrogate was set, so the properties shown match
            // the new mode.
            RefreshProperties(executeArgs?.ExecutionContext);
        }

        private void RefreshProperties(IServiceProvider serviceProvider)
        {
            var ps = serviceProvider?.GetService<IPropertyGrid>();
            // A missing property grid only triggers the assertion; the refresh is then skipped.
            TraceHelper.Assert(ps != null, false);
            if (ps != null)
            {
                ps.RefreshProperties();
            }
        }
    }
}
