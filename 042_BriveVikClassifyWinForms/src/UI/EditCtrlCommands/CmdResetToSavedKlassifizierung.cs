/*
 * Only supplies the display text and the reset image for a command on the edit control. Enabling
 * and execution are left to EditCtrlCommand.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
    class CmdResetToSavedKlassifizierung : EditCtrlCommand
    {
        public CmdResetToSavedKlassifizierung(EditCtrl editCtrl) :
            base(editCtrl) { }
        public CmdResetToSavedKlassifizierung(IContainer c) :
            base(c) { }

        protected override string CommandText => Command_Resources.CmdNameKlassifizierungZuruecksetzen;


        protected override string GetXamlImageContent() =>
            Common.Resources.Reset;


    }
}
