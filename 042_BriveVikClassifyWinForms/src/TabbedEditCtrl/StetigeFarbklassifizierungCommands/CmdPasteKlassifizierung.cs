/*
 * Pastes a continuous classification by running the general paste command on a temporary wrapping
 * control, then applies the pasted result to the real classification. The enabled state comes from
 * the general command run on a throwaway EditCtrl that carries only an empty classification and
 * the current data, after this class's own checks. At execution the general command is updated
 * first. If it is not enabled or not visible, there is a beep when a calling window exists, and
 * nothing is pasted.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using BriveVik.Classify.WinForms.UI;
using BriveVik.Classify.WinForms.UI.EditCtrlCommands;
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.WinApi;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{
    internal class CmdPasteKlassifizierung : StetigeFarbKlassifizierungCommand
    {
        public CmdPasteKlassifizierung( StetigeFarbKlassifizierung editCtrl )
          : base( editCtrl )
        {
        }


        public CmdPasteKlassifizierung( IContainer c )
          : base( c )
        {
        }


        protected override string CommandText =>
            Command_Resources.CmdNameKlassifizierungEinfuegenStetig;


        protected override string GetXamlImageContent() => Resources.Paste;


        protected override bool CalcEnabled()
        {
            if (!base.CalcEnabled())
                return false;
            // The throwaway control and its command are both disposed right after Enabled is read.
            using (var ctrl = new EditCtrl())
            {
                var dummy = new Klassifizierung(); // mal eine Dummy, da sonst keine
                ctrl.Klassifizierung = dummy;
                ctrl.Daten = EditCtrl.Daten;
                using (var cmd = new UI.EditCtrlCommands.CmdPasteKlassifizierung( ctrl ))
                    return cmd.Enabled;
            }
        }


        protected override async Task OnExecuteAsync( IExecutionContext executionContext )
        {
            var clone = new Klassifizierung();
            Klassifizierung.CopyInto( EditCtrl.Klassifizierung, clone );
            using (var dummy = GetWrappingControl())
            {
                var cmd = new UI.EditCtrlCommands.CmdPasteKlassifizierung( dummy );
                // Refreshes Enabled and Visible for this execution context before they are
                // checked.
                cmd.Update( executionContext );
                if (!cmd.Enabled || !cmd.Visible)
                {
                    var cw = executionContext.GetCallingWindow();
                    if (cw != null)
                        Win32.MessageBeep( 0x00000030 );
                    return;
                }
                await cmd.ExecuteAsync( executionContext );
                // Taken over whenever the paste ran.
                ApplyFromEditCtrl( dummy );
            }
            EditCtrl.SetVerlaufAusKlassifizierung( EditCtrl.Klassifizierung );
        }
    }
}
