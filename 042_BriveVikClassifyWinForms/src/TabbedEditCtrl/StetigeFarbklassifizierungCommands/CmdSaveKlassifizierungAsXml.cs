/*
 * Saves the classification to a file through the general save command, run on a temporary wrapping
 * control. What is written is the copy that GetWrappingControl builds: 50 equidistant classes over
 * the current data, colored by the current gradient. It is not the edited classification object
 * itself, and nothing is taken back afterwards.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Classify.WinForms.UI.EditCtrlCommands;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{
    internal class CmdSaveKlassifizierungAsXml : StetigeFarbKlassifizierungCommand
    {
        public CmdSaveKlassifizierungAsXml( StetigeFarbKlassifizierung editCtrl )
          : base( editCtrl )
        {
        }


        public CmdSaveKlassifizierungAsXml( IContainer c )
          : base( c )
        {
        }


        protected override string CommandText =>
            Command_Resources.CmdNameKlassifizierungInDateiSpeichernStetig;


        protected override string GetXamlImageContent() => Resources.speichern;


        protected override async Task OnExecuteAsync( IExecutionContext executionContext )
        {
            using (var dummy = GetWrappingControl())
            {
                var cmd = new UI.EditCtrlCommands.CmdSaveKlassifizierungAsXml( dummy );
                await cmd.ExecuteAsync( executionContext );
            }
        }
    }
}
