/*
 * Loads a whole classification from a file through the general load command, run on a temporary
 * wrapping control. The result is taken over with ApplyFromEditCtrl. A load counts as done only
 * when the gradient object has changed. A forced maximum in the loaded classification that equals
 * its own class-free maximum is cleared first, because ApplyFromEditCtrl copies ForcedMax across.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Classify.WinForms.UI.EditCtrlCommands;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{

  internal class CmdLoadKlassifizierungFromXml : StetigeFarbKlassifizierungCommand
  {
    public CmdLoadKlassifizierungFromXml( StetigeFarbKlassifizierung editCtrl )
      : base( editCtrl )
    {
    }


    public CmdLoadKlassifizierungFromXml( IContainer c )
      : base( c )
    {
    }


    protected override string CommandText =>
        Command_Resources.CmdNameKlassifizierungAusDateiLadenStetig;


    protected override string GetXamlImageContent() => Resources.OpenFile;


    protected override async Task OnExecuteAsync( IExecutionContext executionContext )
    {
      var clone = new Klassifizierung();
      Klassifizierung.CopyInto( EditCtrl.Klassifizierung, clone );

      using (var dummy = GetWrappingControl())
      {
        var vorher = dummy.Klassifizierung.Farbverlauf;
        var cmd = new UI.EditCtrlCommands.CmdLoadKlassifizierungFromXml( dummy );
        await cmd.ExecuteAsync( executionContext );
        // A cancelled or failed load leaves the copy untouched, so nothing is taken over.
        if (ReferenceEquals( dummy.Klassifizierung.Farbverlauf, vorher ))
          return;

        // Die Max-Bedingungen auf dem MainEditCtrl überlagern die des dummy
        if (dummy.Klassifizierung.ForcedMax != null)
          if (dummy.Klassifizierung.KlassenlosMax == NumericSimulation.ForceToDouble( dummy.Klassifizierung.ForcedMax, dummy.Klassifizierung.DataType ))
            dummy.Klassifizierung.ForcedMax = null;

        // Must run inside the using block, as it reads the temporary control's classification.
        ApplyFromEditCtrl( dummy );
      }
      // Rebuilds the control's gradient from the classification that ApplyFromEditCtrl just
      // replaced.
      EditCtrl.SetVerlaufAusKlassifizierung( EditCtrl.Klassifizierung );
    }
  }
}
