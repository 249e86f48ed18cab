/*
 * Saves the color gradient as a palette file by running the general save command on a temporary
 * wrapping control. The gradient written is the one on that copy, with 50 equidistant classes
 * colored from the current gradient. The edited classification is only read. The temporary control
 * is disposed once the awaited save finishes.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Classify.WinForms.UI.EditCtrlCommands;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{
  internal class CmdSaveFarbverlaufAsPal : StetigeFarbKlassifizierungCommand
  {
    public CmdSaveFarbverlaufAsPal( StetigeFarbKlassifizierung editCtrl )
      : base( editCtrl )
    {
    }


    public CmdSaveFarbverlaufAsPal( IContainer c )
      : base( c )
    {
    }


    protected override string CommandText =>
        Command_Resources.CmdNameFarbverlaufSpeichern;


    protected override string GetXamlImageContent() => Resources.speichern;


    protected override async Task OnExecuteAsync( IExecutionContext executionContext )
    {
      using (var dummy = GetWrappingControl())
      {
        var cmd = new UI.EditCtrlCommands.CmdSaveFarbverlaufAsPal( dummy );

        await cmd.ExecuteAsync( executionContext );
      }
    }
  }
}
