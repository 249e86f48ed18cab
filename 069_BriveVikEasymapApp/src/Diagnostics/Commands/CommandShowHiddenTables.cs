/*
 * Flips the global DocumentHelper.ShowHiddenDataSources flag and shows it as the command's check
 * mark. When a document is attached, it makes every Tabellenauswahl node in it reload, so hidden
 * tables appear or vanish at once.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
  class CommandShowHiddenTables : Command
  {
    public EMDocument Document {get; set; }

    public CommandShowHiddenTables()
      : base("Versteckte Tabellen anzeigen")
    {
      this.CheckOnClick = true;
      this.CheckState = DocumentHelper.ShowHiddenDataSources ? BriveVik.Common.UIElements.CheckState.Checked : BriveVik.Common.UIElements.CheckState.Unchecked;
    }

    protected override void OnExecute(CommandExecuteArgs executeArgs)
    {
      DocumentHelper.ShowHiddenDataSources = !DocumentHelper.ShowHiddenDataSources;
      this.CheckState = DocumentHelper.ShowHiddenDataSources ? BriveVik.Common.UIElements.CheckState.Checked : BriveVik.Common.UIElements.CheckState.Unchecked;
      // The global flag is already flipped at this point; without a document, only the refresh is
      // skipped.
      if (this.Document == null)
        return;

      foreach (Easymap.Controls.Tabellenauswahl.Tabellenauswahl ta in this.Document.NodeManager.FindByType<Easymap.Controls.Tabellenauswahl.Tabellenauswahl>())
      {
        ta.DataRefresh(true);
      }
    }
  }
}
