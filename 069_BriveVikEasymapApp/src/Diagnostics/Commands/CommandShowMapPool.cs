/*
 * Gathers the dump text of the MELRANIA map pool and the SHP dataset and layer pools under
 * headings into one string. The text goes into a text box on a single wizard page, which is shown
 * modally and disposed once it closes.
 */
using System.Text;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Drawing;
using BriveVik.Maps.Providers.BasicImplementations;
using BriveVik.Maps.Providers.MELRANIA.Physical;
using BriveVik.Maps.Providers.SHP.Physical;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
  class CommandShowMapPool : Command
  {
    public CommandShowMapPool()
      : base("Geladene Karten und Projektionen anzeigen (Map-Pools)")
    {
    }


    /// <summary>
    /// Writes the contents of the MELRANIA pool and the SHP dataset and layer pools into one text and
    /// shows it in a read-only style wizard page.
    /// </summary>
    protected override void OnExecute(CommandExecuteArgs executeArgs)
    {
      IWin32Window parent = executeArgs.GetParentWindow();
      // Without a parent window, nothing is collected or shown.
      if (parent == null)
        return;

      StringBuilder sb = new StringBuilder();

      sb.AppendLine("MELRANIA-POOL:");
      MelraniaPool.Instance.Dump(sb);

      sb.AppendLine("SHP-Datasets");
      DatasetPool.Instance.Dump(sb);

      sb.AppendLine("SHP-Layers");
      LayerPool.Instance.Dump(sb);

      var wpList = new WizardPage();
      wpList.Caption = "Geladene Kartengrundlagen";
      wpList.Description = "Geladene Kartengrundlagen inklusiver abweichender Koordinatensysteme";

      TextBox tb = new TextBox();
      tb.Multiline = true;
      // Word wrap is off and both scroll bars are on, so long dump lines keep their layout and can
      // be scrolled sideways.
      tb.WordWrap = false;
      tb.ScrollBars = System.Windows.Forms.ScrollBars.Both;
      tb.Dock = DockStyle.Fill;
      wpList.Controls.Add(tb);

      WizardDialog dlg = new WizardDialog();
      dlg.WizardMode = WizardModes.Wizard97Contents;
      dlg.UsePageCaptionAsTitle = true;
      dlg.Pages.Add(wpList);

      // Bare line feeds written by the dumps are turned into CR LF, because a multiline TextBox
      // only starts a new line at CR LF.
      tb.Text = sb.ToString().Replace("\n", "\r\n");
      dlg.ShowDialog(parent);
      dlg.Dispose();
    }
  }
}
