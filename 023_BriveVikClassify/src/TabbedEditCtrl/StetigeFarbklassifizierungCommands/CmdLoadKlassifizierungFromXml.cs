/*
 * Loads a complete continuous classification from an XML file through the inner load command and
 * merges it into the edited control. The inner command runs on a temporary wrapping control. If
 * the loaded forced maximum merely equals the loaded KlassenlosMax, it is cleared.
 * ApplyFromEditCtrl then copies the limits and gradient back, keeps the other settings of the
 * current classification and resets the midpoint track bar to 50.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Classify.UI.EditCtrlCommands;
using BriveVik.Classify.UI;

namespace BriveVik.Classify.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{
    class CmdLoadKlassifizierungFromXml : StetigeFarbKlassifizierungCommand
    {
        public CmdLoadKlassifizierungFromXml(StetigeFarbKlassifizierung editCtrl)
            : base(editCtrl)
        {
        }

        public CmdLoadKlassifizierungFromXml(IContainer c)
            : base(c)
        {
        }

        #region Command
        protected override string CommandText
        {
            get
            {
                return Command_Resources.CmdNameKlassifizierungAusDateiLadenStetig;
            }
        }

        protected override System.Drawing.Image CommandImage
        {
            get
            {
                return Command_Resources.Oeffnen;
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
                BriveVik.Classify.UI.EditCtrlCommands.CmdLoadKlassifizierungFromXml command = new BriveVik.Classify.UI.EditCtrlCommands.CmdLoadKlassifizierungFromXml(wrappingEditCtrl);
                // After Execute the wrapper holds the loaded classification; the check below
                // converts its ForcedMax to double for its DataType and compares that with its
                // KlassenlosMax.
                command.Execute(EditCtrl);

                //Bereinigen des geladenen Ergebnisses: wir stoppen den "kostümierten" Wert dort, wo er
                //eigentlich wieder hingehört
                if (wrappingEditCtrl.Klassifizierung.ForcedMax != null)
                    if (wrappingEditCtrl.Klassifizierung.KlassenlosMax == NumericSimulation.ForceToDouble(wrappingEditCtrl.Klassifizierung.ForcedMax, wrappingEditCtrl.Klassifizierung.DataType))
                        wrappingEditCtrl.Klassifizierung.ForcedMax = null;

                // ApplyFromEditCtrl copies ForcedMax as it stands. For example, a loaded ForcedMax
                // of 100 with KlassenlosMax 100.0 arrives as null, and a forced maximum is then
                // set only if the two KlassenlosMax values differ.
                ApplyFromEditCtrl(wrappingEditCtrl);
            }
        }

    }
}
