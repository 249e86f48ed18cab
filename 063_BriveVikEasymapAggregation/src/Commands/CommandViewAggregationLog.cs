/*
 * Shows the document's aggregation log as read-only rich text in a list-mode wizard dialog.
 * Visibility follows planning mode. The command is enabled only when there is a document, plugin
 * state and at least one log entry. The dialog's toolbar gets a button that clears the log and the
 * text box and then refreshes this command's state.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls.Wizard.Special;
using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.UI.Logging;
using BriveVik.Easymap.App.Doc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace BriveVik.Easymap.Aggregation.Commands
{
    class CommandViewAggregationLog : XamlCommand
    {
        private EMDocument m_doc;

        public CommandViewAggregationLog(EMDocument doc) : base(DefaultDescription)
        {
            Name = DefaultName;
            m_doc = doc;                
        }

        protected override string GetXamlImageContent()
        {
            return BriveVik.Common.Resources.Log;
        }


        public static string DefaultName
        {
            get { return "EMAggregation.ShowLog"; }
        }

        public static string DefaultDescription
        {
            get { return Command_Resources.ShowLog; }
        }

        public EMDocument Document
        {
            get { return m_doc; }
        }

        protected override void OnUpdate(CommandUpdateArgs updateArgs)
        {
            base.OnUpdate(updateArgs);
            
            // Enabled starts true and each failed check switches it off; no later check turns it
            // back on.
            Enabled = true;
            if (this.Document == null)
                Enabled = false;

            if (AggregationPluginState.GetAggregationPluginState(this.Document) == null)
                Enabled = false;

            // The null-conditional is needed because the plugin-state check above does not return
            // early.
            AggregationLog al = AggregationPluginState.GetAggregationPluginState(this.Document)?.AggregationLog;
            if (al == null || al.Entries.Count() == 0)
                Enabled = false;

            AggregationPluginState aggregationPluginState = AggregationPluginState.GetAggregationPluginState(this.Document);
            this.Visible = aggregationPluginState != null && aggregationPluginState.DocumentWideProperties.UsePlanungsmodus;
        }

        private string StartRtf
        {
            get
            {
                // The header opens the RTF group that EndRtf closes and declares the single font
                // f0 that category headings select.
                return
                    @"{\rtf1\ansi\ansicpg1252\deff0\deflang1031{\fonttbl{\f0\fnil\fcharset0 Calibri;}}\viewkind4\uc1\pard\sa200\sl276\slmult1\lang7";
            }
        }

        private string EndRtf
        {
            get { return @"}"; }
        }

        private static string EscapeRtf(string text)
        {
            if (text == null)
                return null;
            // Backslashes must be doubled first; otherwise the backslashes added before braces
            // would be doubled again. For example, "a{b" becomes "a\{b".
            return text.Replace(@"\", @"\\").Replace("{", @"\{").Replace("}", @"\}");
        }

        private string RtfMsgs
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                AggregationLog al = AggregationPluginState.GetAggregationPluginState(this.Document).AggregationLog;
                if (al == null)
                    return Command_Resources.txtError;

                sb.Append(StartRtf);

                string lastCategory = null;
                foreach (AggregationLog.AggregationLogEntry logEntry in al.Entries)
                {
                    // A heading is written only when the category differs from the previous
                    // entry's. For example, categories A, A, B, A yield headings A, B, A.
                    if (!object.Equals(lastCategory, logEntry.MessageCategory))
                    {
                        sb.Append(@"\b\f0\fs28 ");
                        sb.Append(EscapeRtf(logEntry.MessageCategory));
                        sb.Append(@"\par");
                        lastCategory = logEntry.MessageCategory;
                    }

                    // Turns bold off and sets the size to fs22, which is 11 points because RTF
                    // sizes are half-points. This way each message follows its heading in plain
                    // text.
                    sb.Append(@"\b0\fs22 ");

                    // Messages are appended with backslashes and braces escaped for RTF.
                    sb.Append(EscapeRtf(logEntry.Message));
                    sb.Append(@"\line ");
                }

                sb.Append(EndRtf);

                return sb.ToString();
            }
        }

        private void DeleteLog(object sender, EventArgs args)
        {
            AggregationLog all = AggregationPluginState.GetAggregationPluginState(this.Document).AggregationLog;
            all.Clear();

            // The log is already cleared before this block. Any failure in finding the wizard or
            // its first page is swallowed, so the log stays empty even if the text box is not
            // cleared.
            try
            {
                ToolStripButton tb = sender as ToolStripButton;

                Control ow = tb.Owner;
                WizardDialog wd = ow.TopLevelControl as WizardDialog;

                PageRtfContent pp = wd.Pages[0] as PageRtfContent;
                pp.RichTextBox.Clear();

                // Re-evaluates the command state; with the log now empty, OnUpdate disables it.
                this.Update(tb);
            }
            catch { }
        }

        protected override void OnExecute(CommandExecuteArgs executeArgs)
        {
            if (this.Document == null)
                throw new InvalidOperationException();

            WizardDialog wiza = new WizardDialog();
            wiza.ConstantHeader = true;
            wiza.WizardMode = WizardModes.List;
            PageRtfContent dataPage = new PageRtfContent();

            wiza.Title = "Protokoll";
            wiza.Caption = wiza.Title;
            wiza.Description = Command_Resources.txtListChanges;

            dataPage.RichTextBox.Rtf = this.RtfMsgs;
                dataPage.RichTextBox.ReadOnly = true;

            wiza.Pages.Add(dataPage);
            wiza.ShowCancelButton = false;

            wiza.OkButtonText = Command_Resources.txtCloseButton;

            XamlToolStripButton bDelete = new XamlToolStripButton();
            bDelete.XamlImageDefinition = BriveVik.Common.Resources.Log_Leeren;
            bDelete.ToolTipText = Command_Resources.toolTipEmptyLog;
            // The handler reaches the dialog through the button's owner, so it works only while
            // the button sits on this dialog's toolstrip.
            bDelete.Click += DeleteLog;
           
            dataPage.Toolstrip.Items.Add(bDelete);

            wiza.Show(executeArgs.GetParentWindow());
        }



    }
}
