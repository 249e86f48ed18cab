using System.Linq;
using System.Text;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.Wizard;
using BriveVik.OGRWrapper;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
  class CommandShowAvailableOGRDrivers : Command
  {
    public CommandShowAvailableOGRDrivers()
      : base("Verfügbare OGR-Treiber anzeigen")
    {
    }

    /// <summary>
    /// Lists the vector drivers known to the OGR wrapper, sorted by name, one per line, in a
    /// close-only dialog as the other diagnostic lists (a message box grows taller than the screen).
    /// </summary>
    protected override void OnExecute(CommandExecuteArgs executeArgs)
    {
      IWin32Window parent = executeArgs.GetParentWindow();
      // Without a parent window no message box is shown.
      if (parent == null)
        return;

      StringBuilder sb = new StringBuilder();
      foreach (string d in Dataset.AvailableDrivers.OrderBy(_d => _d)) 
      {
        sb.AppendLine(d);
      }

      var wpList = new WizardPage();
      wpList.Caption = "Verfügbare OGR-Treiber";
      TextBox tb = new TextBox();
      tb.Multiline = true;
      tb.ReadOnly = true;
      tb.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      tb.Dock = DockStyle.Fill;
      tb.Text = sb.ToString();
      wpList.Controls.Add(tb);

      WizardDialog dlg = new WizardDialog();
      dlg.WizardMode = WizardModes.Wizard97Contents;
      dlg.SetShowCloseOnly();
      dlg.UsePageCaptionAsTitle = true;
      dlg.Pages.Add(wpList);
      dlg.ShowDialog(parent);
      dlg.Dispose();
    }
  }
}
