/*
 * Reverses the color order of the classification and mirrors the trackbar midpoint to match: a
 * midpoint of 30 becomes 70, and 50 stays 50.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Drawing;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{

  internal class CmdRevertFarbverlauf : StetigeFarbKlassifizierungCommand
  {
    public CmdRevertFarbverlauf( StetigeFarbKlassifizierung editCtrl )
      : base( editCtrl )
    {
    }


    public CmdRevertFarbverlauf( IContainer c )
      : base( c )
    {
    }


    protected override string CommandText =>
        UI.EditCtrlCommands.Command_Resources.CmdNameFarbverlaufUmdrehen;


    protected override string GetXamlImageContent() => Resources.Umdrehen;


    protected override Task OnExecuteAsync( IExecutionContext executionContext )
    {
      // Achtung! Links rechts Vertauschung UND alle Farben vertauschen
      var mpst = EditCtrl.TrackBarMittelpunktStuetzpunkt;
      // The midpoint is read before the colors are reversed. It is set afterwards, before the
      // control rebuilds its gradient from the classification.
      KlassifizierungHelper.ReverseColors( Klassifizierung );

      var mpstNeu = 100 - mpst;

      EditCtrl.TrackBarMittelpunktStuetzpunkt = mpstNeu;
      EditCtrl.SetVerlaufAusKlassifizierung( EditCtrl.Klassifizierung );
      return Task.CompletedTask;
    }
  }
}
