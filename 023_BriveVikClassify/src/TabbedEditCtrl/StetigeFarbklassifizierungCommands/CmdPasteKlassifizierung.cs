/*
 * Pastes a continuous classification through the inner paste command and merges it into the edited
 * control. Whether the command is enabled is also left to the inner command, which is asked about
 * a throwaway control. The paste itself runs on a wrapping control, and ApplyFromEditCtrl takes
 * the limits and gradient back and resets the midpoint track bar to 50.
 */
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Classify.UI.EditCtrlCommands;

namespace BriveVik.Classify.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{
    class CmdPasteKlassifizierung : StetigeFarbKlassifizierungCommand
    {

        public CmdPasteKlassifizierung(StetigeFarbKlassifizierung editCtrl)
            : base(editCtrl)
        {
        }

        public CmdPasteKlassifizierung(IContainer c)
            : base(c)
        {
        }

        #region Command
        protected override string CommandText
        {
            get
            {
                return Command_Resources.CmdNameKlassifizierungEinfuegenStetig;
            }
        }

        protected override System.Drawing.Image CommandImage
        {
            get
            {
                return Command_Resources.Einfuegen;
            }
        }

        public override bool Enabled
        {
            get
            {
                // The base checks come first, so without an edited control, classification or data
                // the probe below is never built.
                if (!base.Enabled) return false;
                using (EditCtrl ec = new EditCtrl())
                {
                    // The probe gets a blank classification and the real data, so only the data
                    // carries over from the edited control into the inner command's Enabled
                    // answer.
                    Klassifizierung blankKlasse = new Klassifizierung();
                    ec.Klassifizierung = blankKlasse;
                    ec.Daten = EditCtrl.Daten;
                    using (BriveVik.Classify.UI.EditCtrlCommands.CmdPasteKlassifizierung command = new BriveVik.Classify.UI.EditCtrlCommands.CmdPasteKlassifizierung(ec))
                    {
                        // The using blocks dispose both the probe control and the inner command
                        // after the answer is returned, so every query builds new objects.
                        return command.Enabled;
                    }
                }
            }
        }
        #endregion

        protected override void DoCommand()
        {
            //Wir basteln uns eine Klassifizierung, die kompatibel zu dem macht, das wir vorher hatten
            Klassifizierung oldKlassifizierung = new Klassifizierung();
            Klassifizierung.CopyInto(EditCtrl.Klassifizierung, oldKlassifizierung);

            using (EditCtrl wrappingEditCtrl = GetWrappingControl())
            {
                BriveVik.Classify.UI.EditCtrlCommands.CmdPasteKlassifizierung command = new BriveVik.Classify.UI.EditCtrlCommands.CmdPasteKlassifizierung(wrappingEditCtrl);
                command.Execute(EditCtrl);

                // Unlike the XML load, the pasted forced maximum is passed on without the equality
                // check.
                ApplyFromEditCtrl(wrappingEditCtrl);
            }
        }
    }
}
