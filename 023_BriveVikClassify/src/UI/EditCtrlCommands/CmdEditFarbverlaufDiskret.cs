/*
 * Gives each class a distinct hue by building a discrete colour gradient. The user picks
 * brightness and saturation, which are remembered in the registry as 0–255 integers. Hues are
 * spread evenly around the colour wheel, and their order is scrambled by the Wirbelsturm comparer
 * so that neighbouring classes get clearly different colours. The resulting gradient is applied as
 * in the plain gradient command, and Shift keeps colour effects.
 */
using BriveVik.Drawing.Winforms;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Registry;

namespace BriveVik.Classify.UI.EditCtrlCommands
{
    class CmdEditFarbverlaufDiskret : EditCtrlCommand
    {
        public CmdEditFarbverlaufDiskret(EditCtrl editCtrl) : base(editCtrl) { }
        public CmdEditFarbverlaufDiskret( System.ComponentModel.IContainer c) : base(c) { }




        protected override string CommandText
        {
            get { return Command_Resources.CmdNameDiskreteFarbenBearbeiten; }
        }

        protected override System.Drawing.Image CommandImage
        {
            get { return Command_Resources.EditDiskreteFarben; }
        }

        #region CanDoCommand
        protected override bool CanDoCommand()
        {
          
            return (EditCtrl.EditedFeature & EditedFeature.Color) != 0;

        }
        #endregion

        protected override void DoCommand()
        {
            using (DlgDiscreteColors dlg = new DlgDiscreteColors())
            {
            // The registry holds integers from 0 to 255, while the dialog works with fractions
            // from 0 to 1. The default 128 becomes about 0.502, and it is multiplied back by 255
            // and truncated on save.
            dlg.Helligkeit = (float)Registry.ReadValue("DiscreteColors", "Helligkeit", 128) / 255;
            dlg.Sättigung = (float)Registry.ReadValue("DiscreteColors", "Sättigung", 128) / 255;
            if (dlg.ShowDialog(EditCtrl) != DialogResult.OK)
                return;
            Registry.WriteValue("DiscreteColors", "Helligkeit", (int)(dlg.Helligkeit * 255));
            Registry.WriteValue("DiscreteColors", "Sättigung", (int)(dlg.Sättigung * 255));

            System.Random r = new Random();
            float S = dlg.Sättigung;
            float B = dlg.Helligkeit;


            Verlauf<System.Drawing.Color> neuerVerlauf = new Verlauf<System.Drawing.Color>();
            List<int> test = new List<int>();
            int Anzahl = EditCtrl.Klassifizierung.Count;
            // With zero or one class, three support points are still generated. This keeps the
            // divisor Anzahl - 1 in the Anteil calculation from being zero.
            if (Anzahl <= 1)
                Anzahl = 3;
            for (int i = 0; i < Anzahl; i++)
                test.Add(i);

            // Sorting the indices 0..Anzahl-1 by sin(10·i) gives a fixed but scrambled order. For
            // Anzahl 3 the sine values are 0, −0.544 and 0.913, so test becomes [1, 0, 2].
            test.Sort( Wirbelsturm.Instance);

            for (int i = 0; i < Anzahl; i++)
            {
                // Hue is 360·test[i]/Anzahl. Continuing with Anzahl 3, the support points get hues
                // 120°, 0° and 240° at Anteil 0, 0.5 and 1.
                System.Drawing.Color c = BriveVik.ColorManagement.HLSConvert.FromHLS(360f * test[i] / Anzahl, B, S).ToGDI();
                Stuetzpunkt<System.Drawing.Color> stp = new Stuetzpunkt<System.Drawing.Color>();
                stp.Anteil = ((float)i) / (Anzahl - 1);
                stp.Wert = c;
                neuerVerlauf.Add(stp);
            }

            EditCtrl.Klassifizierung.RemoveExplicitColors();
            if ((Control.ModifierKeys & Keys.Shift) != Keys.Shift)
                EditCtrl.Klassifizierung.RemoveColorEffects();
            EditCtrl.Klassifizierung.ApplyColors(neuerVerlauf);

            EditCtrl.UpdateKlassen();
            }
        }


        /// <summary>
        /// Compares integers by sin(10·x) instead of by value. The single shared Instance is used
        /// for the hue shuffle.
        /// </summary>
        class Wirbelsturm : Comparer<int>
        {
            public override int Compare(int x, int y)
            {
                double i = Math.Sin(x * 10);
                double j = Math.Sin(y * 10);
                return i.CompareTo(j);
            }

            public static Wirbelsturm Instance = new Wirbelsturm();
        }
    }
}
