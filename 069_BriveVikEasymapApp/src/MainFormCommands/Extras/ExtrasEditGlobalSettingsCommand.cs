/*
 * Shows AppSettingsWizard over the document's settings, after putting the global aggregation
 * settings into them. The finally block clears the links set up for the dialog and disposes the
 * wizard, both when the dialog closes normally and when it throws.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Easymap.App.ControlUI;
using BriveVik.Easymap.App.Dialogs.AppInfo;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Easymap.App.MainFormCommands.Extras;

[CommandOrdinal(1581)]
[Category("Extras\\LastGroup")]
internal class ExtrasEditGlobalSettingsCommand(IContainer c) : MainFormCommand(c, MainFormCommands_Resources.ExtrasEditGlobalSettingsCommand)
{
    protected override string? GetXamlImageContent() => Resources.Repair;

    protected override void OnExecute(CommandExecuteArgs commandExecuteArgs)
    {
        if (CancelExecution(commandExecuteArgs))
            return;
        var frm = new AppSettingsWizard();
        // The global aggregation settings are set on the document settings only for the dialog's
        // lifetime; finally sets aggregation settings to null afterwards.
        Document.DocumentSettings.AggregationSettings = GlobalSettings.Current.AggregationSettings;
        frm.GlobalSettings = Document.DocumentSettings;
        // The wizard caption uses the same image as this command.
        frm.CaptionXamlImageDefinition = GetXamlImageContent();
        try
        {
            _ = frm.ShowDialog(commandExecuteArgs.GetParentWindow());
        }
        finally
        {
            // The order matters: the wizard's settings must be read for this line before the next
            // line sets them to null.
            frm.GlobalSettings.AggregationSettings = null;
            frm.GlobalSettings = null;
            Document.DocumentSettings.ParentWindow = null;
            frm.Dispose();
        }
    }
}
