/*
 * A toggle command for the document setting that turns automatic insertion of content legends on
 * or off. OnUpdate keeps the command visible and enabled and shows its checked state from that
 * setting. OnExecute inverts the setting.
 */
using System;
using System.Windows.Forms;

using BriveVik.Easymap.App.Doc;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.App.ControlUI.ContentLegends
{
    [CommandOrdinal(19)]
    class CommandAutomatischLegendenEinfuegen : XamlCommand
    {
        public CommandAutomatischLegendenEinfuegen(EMDocument document)
            : base(ContentLegends_Resources.CommandAutomatischLegendenEinfuegenText)
        {
            // A document is required; the exception is thrown without a parameter name.
            if (document == null)
                throw new ArgumentNullException();

            this.Document = document;
        }

        public EMDocument Document { get; private set; }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            this.Visible = true;
            this.Enabled = true;
            // If the document settings are missing, the command is shown as unchecked.
            this.Checked = this.Document?.DocumentSettings?.AutoInsertContentLegends ?? default(Boolean);
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            var ds = this.Document?.DocumentSettings;
            // When settings are missing, executing does nothing instead of throwing.
            if (ds != null)
                ds.AutoInsertContentLegends = !ds.AutoInsertContentLegends;
        }
    }
}
