/*
 * Copies the continuous color classification by handing a temporary EditCtrl from
 * GetWrappingControl to the general copy command. The temporary control is disposed after the
 * awaited copy, and the edited classification is not changed.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using BriveVik.Classify.WinForms.UI.EditCtrlCommands;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{
  internal class CmdCopyKlassifizierung : StetigeFarbKlassifizierungCommand
  {
    public CmdCopyKlassifizierung( StetigeFarbKlassifizierung editCtrl )
      : base( editCtrl )
    {
    }


    public CmdCopyKlassifizierung( IContainer c )
      : base( c )
    {
    }


    protected override string CommandText =>
        Command_Resources.CmdNameKlassifizierungKopierenStetig;


    protected override string GetXamlImageContent() => Resources.Copy;


    protected override async Task OnExecuteAsync( IExecutionContext executionContext )
    {
      using (var dummy = GetWrappingControl())
      {
        var cmd = new UI.EditCtrlCommands.CmdCopyKlassifizierung( dummy );
        await cmd.ExecuteAsync( executionContext );
      }
    }
  }
}
