/*
 * Opens the gradient dialog on the classification's current color gradient. Unless the dialog is
 * cancelled, it recolors the classification from the chosen gradient. Explicit colors are removed
 * before the gradient is applied. The trackbar midpoint is then reset to 50, and the control
 * rebuilds its gradient from the classification.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Drawing;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{
  internal class CmdEditFarbverlauf : StetigeFarbKlassifizierungCommand
  {
    public CmdEditFarbverlauf( StetigeFarbKlassifizierung editCtrl )
      : base( editCtrl )
    {
    }


    public CmdEditFarbverlauf( IContainer c )
      : base( c )
    {
    }


    protected override string CommandText =>
        UI.EditCtrlCommands.Command_Resources.CmdNameFarbverlaufBearbeiten;


    protected override string GetXamlImageContent() => Resources.Properties;


    protected override Task OnExecuteAsync( IExecutionContext executionContext )
    {
      using var dlg = new DlgFarbverlauf();
      dlg.Farbverlauf = Klassifizierung.Farbverlauf;
      // 50 colors, the same count GetWrappingControl uses for its equidistant classes.
      dlg.AnzahlFarben = 50;
      if (dlg.ShowDialog( EditCtrl ) == System.Windows.Forms.DialogResult.Cancel)
        return Task.CompletedTask;
      Klassifizierung.RemoveExplicitColors();

      Klassifizierung.ApplyColors( dlg.Farbverlauf );

      EditCtrl.TrackBarMittelpunktStuetzpunkt = 50;
      EditCtrl.SetVerlaufAusKlassifizierung( Klassifizierung );
      return Task.CompletedTask;
    }
  }
}
