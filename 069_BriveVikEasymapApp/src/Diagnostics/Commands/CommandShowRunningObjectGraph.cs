/*
 * Opens a modeless, close-only wizard dialog that can be minimized and maximized, with one page
 * that receives the current document. The command is enabled only when a document is set and the
 * base update leaves it enabled.
 */
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Easymap.App.Doc;
using BriveVik.Common.UIElements;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
  class CommandShowRunningObjectGraph : XamlCommand
  {
    public CommandShowRunningObjectGraph()
      : base("Objektgraf...")
    {
    }

    protected override string GetXamlImageContent()
    {
      return BriveVik.Common.Resources.Info;
    }

    public EMDocument Document { get; set; }

    protected override void OnUpdate(CommandUpdateArgs updateArgs)
    {
      base.OnUpdate(updateArgs);
      this.Enabled = this.Enabled && (this.Document != null);
    }

    protected override void OnExecute(CommandExecuteArgs executeArgs)
    {
      WizardDialog wd = new WizardDialog();
      PageRunningObjectGraph pp = new PageRunningObjectGraph();
      pp.Document = this.Document;
      wd.Pages.Add(pp);
      wd.WizardMode = WizardModes.Wizard97Contents;
      wd.SetShowCloseOnly();
      wd.ApplyPageImage = false;
      wd.UsePageCaptionAsTitle = true;
      wd.MinimizeBox = true;
      wd.MaximizeBox = true;
      // The page lays out a whole object graph, so the dialog cannot be shrunk below 1200 by 900
      // pixels.
      wd.MinimumSize = new System.Drawing.Size(1200, 900);
      wd.Show(executeArgs.GetParentWindow());
    }
  }
}
