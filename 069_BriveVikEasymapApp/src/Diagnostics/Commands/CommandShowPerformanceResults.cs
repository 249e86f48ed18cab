/*
 * Shows the entries of the document's performance monitor on a modeless close-only wizard page. It
 * first needs an attached document, then performance logging switched on in the global settings,
 * then at least one entry. A missing document ends the command silently; the other two failed
 * checks show a message box.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.Doc;
using System.Windows.Forms;
using System.Linq;
using BriveVik.Common.UIElements;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
  class CommandShowPerformanceResults : XamlCommand
  {
    public CommandShowPerformanceResults()
      : base("Performance-Ergebnisse...")
    {

    }

    protected override string GetXamlImageContent()
    {
      return BriveVik.Common.Resources.Info;
    }


    public EMDocument Document { get; set; }

    protected override void OnUpdate(CommandUpdateArgs updateArgs)
    {
      // Unlike the sibling commands, enabling is not tied to Document here, so OnExecute does the
      // null check itself.
      base.OnUpdate(updateArgs);
    }

    protected override void OnExecute(CommandExecuteArgs executeArgs)
    {
      if (this.Document == null)
        return;

      if (!GlobalSettings.Current.EnablePerformanceLogging)
      {
        MessageBox.Show("Performance-Logging ist nicht eingeschaltet.");
        return;
      }

      // FirstOrDefault returning null serves as the emptiness test for the monitor's entries.
      if (this.Document.PerformanceMonitor.Infos.FirstOrDefault() == null)
      {
        MessageBox.Show("Keine Einträge vorhanden.");
        return;
      }

      WizardDialog wd = new WizardDialog();
      PageShowPerformanceResults pp = new PageShowPerformanceResults();
      pp.PerformanceMonitor = this.Document.PerformanceMonitor;
      wd.Pages.Add(pp);
      wd.WizardMode = WizardModes.Wizard97Contents;
      wd.SetShowCloseOnly();
      wd.ApplyPageImage = false;
      wd.UsePageCaptionAsTitle = true;
      wd.Show(executeArgs.GetParentWindow());

    }
  }
}
