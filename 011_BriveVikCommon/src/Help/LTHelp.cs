using System.Windows.Forms;

namespace BriveVik.Common.Help
{
  /// <summary>
  /// Shows the program's help.
  /// </summary>
  public static class LTHelp
  {
    /// <summary>
    /// Shows the help page of a topic (or an absolute address), see LTHelpProvider.
    /// </summary>
    public static void ShowHelp(Control parent, string topic)
    {
      LTHelpProvider.ShowHelp(parent, topic);
    }
  }
}
