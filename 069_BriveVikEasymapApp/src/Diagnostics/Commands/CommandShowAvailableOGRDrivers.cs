using System.Linq;
using System.Text;
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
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
    /// Lists the vector drivers known to the OGR wrapper, sorted by name, one per line.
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

      MessageBox.Show(parent, sb.ToString(), "Verfügbare OGR-Treiber");
    }
  }
}
