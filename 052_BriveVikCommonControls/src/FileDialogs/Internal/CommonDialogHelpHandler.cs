/*
 * Shows the help topic mapped from a keyword; ShowHelpHandler has the EventHandler signature, so
 * it can be attached to a help-request event.
 */
using System;
using BriveVik.Common.Help;

namespace BriveVik.Common.Controls.FileDialogs.Internal
{
    internal class CommonDialogHelpHandler
    {
        public CommonDialogHelpHandler(string helpKeyword)
        {
            HelpKeyword = helpKeyword;
        }

        public string HelpKeyword { get; private set; }

        public void ShowHelpHandler(object sender, EventArgs e)
        {
            using (var hp = new LTHelpProvider())
            {
                string topic = LTHelpLookupTable.LookupTopic(HelpKeyword);
                // A keyword with no mapped topic shows nothing.
                if (topic != null)
                    LTHelpProvider.ShowHelp(null, hp.HelpNamespace, topic);
            }
        }
    }
}
