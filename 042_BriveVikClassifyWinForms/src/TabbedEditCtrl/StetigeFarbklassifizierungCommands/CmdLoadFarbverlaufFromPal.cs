/*
 * Loads a color gradient from a palette file by running the general load command on a temporary
 * wrapping control. The loaded gradient is then carried over to the real classification. A load is
 * detected by reference: if the temporary classification still holds the same gradient object as
 * before, nothing changes. Otherwise explicit colors are dropped, the new gradient is applied and
 * the midpoint is reset to 50 before the control's gradient is rebuilt.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Classify.WinForms.UI.EditCtrlCommands;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Drawing;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{
  internal class CmdLoadFarbverlaufFromPal : StetigeFarbKlassifizierungCommand
  {
    public CmdLoadFarbverlaufFromPal( StetigeFarbKlassifizierung editCtrl )
      : base( editCtrl )
    {
    }


    public CmdLoadFarbverlaufFromPal( IContainer c )
      : base( c )
    {
    }


    protected override string CommandText =>
        Command_Resources.CmdNameFarbverlaufLaden;


    protected override string GetXamlImageContent() => Resources.OpenFile;


    protected override async Task OnExecuteAsync( IExecutionContext executionContext )
    {
      Verlauf<Color> verlauf = null;
      Verlauf<Color> vorher = null;
      using (var dummy = GetWrappingControl())
      {
        vorher = dummy.Klassifizierung.Farbverlauf;
        var cmd = new UI.EditCtrlCommands.CmdLoadFarbverlaufFromPal( dummy );
        await cmd.ExecuteAsync( executionContext );
        // Read inside the using block, before the temporary control is disposed.
        verlauf = dummy.Klassifizierung.Farbverlauf;
      }
      if (ReferenceEquals( verlauf, vorher ))
        return;
      Klassifizierung.RemoveExplicitColors();
      Klassifizierung.ApplyColors( verlauf );
      EditCtrl.TrackBarMittelpunktStuetzpunkt = 50;
      EditCtrl.SetVerlaufAusKlassifizierung( Klassifizierung );
    }
  }
}
