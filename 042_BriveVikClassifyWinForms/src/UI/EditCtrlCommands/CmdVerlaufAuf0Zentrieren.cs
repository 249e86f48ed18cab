/*
 * Builds an asymmetric color gradient by moving the old gradient's midpoint to the relative
 * position of the one selected class. This lets that class take the middle color, the "0" the
 * names refer to. Execute can first show a preview dialog, then applies DoCommand to the control's
 * classification and calls UpdateKlassen. The static DoCommand overloads can also be called
 * without the command: the index overload turns a class index into a relative share and hands it
 * to the share overload, which rebuilds the gradient points.
 */
using BriveVik.Common.CommandSupport;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
    class CmdVerlaufAuf0Zentrieren : EditCtrlCommand
    {
        public CmdVerlaufAuf0Zentrieren(EditCtrl editCtrl) :
            base(editCtrl) => ShowPreviewDialog = true;

        public CmdVerlaufAuf0Zentrieren(IContainer c) :
            base(c) => ShowPreviewDialog = true;

        protected override string CommandText => Command_Resources.AsymmetrischenFarbverlaufGenerieren;

        protected override string GetXamlImageContent() =>
            Command_Resources.AsymmetrischerFarbverlaufXaml;

        protected override bool CalcEnabled()
        {
            if (!base.CalcEnabled())
                return false;

            // Needs a selection, and Get0Klasse further narrows it to exactly one class that is
            // found in Klassen.
            if (SelektierteKlassen.Count() < 1)
                return false;
            if (Get0Klasse() < 0)
                return false;
            return true;
        }

        /// <summary>
        /// Returns -1 unless exactly one class is selected; otherwise the index IndexOf gives for
        /// it in Klassen.
        /// </summary>
        internal int Get0Klasse()
        {
            if (SelektierteKlassen.Count() != 1)
                return -1;
            return EditCtrl.Klassifizierung.Klassen.IndexOf(SelektierteKlassen.First());
        }

        public bool ShowPreviewDialog { get; set; }

        /// <summary>
        /// A negative index throws, and fewer than two classes leave the colors unchanged. The
        /// share is index/(count-1): with 5 classes and index 1 it is 0.25, and DoCommand(k, 0.5,
        /// 0.25) moves the midpoint to 0.25.
        /// </summary>
        public static void DoCommand(Klassifizierung k, int n0Klasse)
        {
            if (n0Klasse < 0)
                throw new ArgumentOutOfRangeException(nameof(n0Klasse), "n0Klasse<0");
            if (k.Klassen.Count < 2)
                return;

            //fOrigA anteilmässiger Anteil der Klasse vor anpassung
            float fOrigA = (float)n0Klasse / (float)(k.Klassen.Count - 1);

            DoCommand(k, 0.5f, fOrigA);
        }
        /// <summary>
        /// fAnteilAlt must be strictly between 0 and 1 and fAnteilNeu must be within 0 to 1,
        /// otherwise the method throws. Equal shares change nothing.
        /// </summary>
        public static void DoCommand(Klassifizierung k, float fAnteilAlt, float fAnteilNeu)
        {
            //fAnteilAlt=0 und 1 sind nicht definiert
            if (fAnteilAlt <= 0f || fAnteilAlt >= 1f)
                throw new ArgumentOutOfRangeException();
            if (fAnteilNeu < 0 || fAnteilNeu > 1)
                throw new ArgumentOutOfRangeException();
            if (fAnteilAlt == fAnteilNeu)
                return;

            var vNeu = new Verlauf<BriveVik.Drawing.Color>();
            var vAlt = k.Farbverlauf;
            // Points at or below the old share are scaled by neu/alt, and points above it are
            // pulled toward 1 by (1-neu)/(1-alt). With alt 0.5 and neu 0.25 the factors are 0.5
            // and 1.5, so 0.4 maps to 0.2 and 0.8 maps to 1-0.2*1.5 = 0.7.
            float fFactUnter = (fAnteilNeu) / (fAnteilAlt);
            float fFactOber = (1 - fAnteilNeu) / (1 - fAnteilAlt);

            // c0 is the old gradient's color at 0.5, the color that ends up at the new share.
            var c0 = SpecialVerlaufInterpolation.GetColorInVerlauf(vAlt, 0.5f);

            // When the share collapses to an end (0 or 1), that end takes c0 instead of the old
            // end color.
            if (fAnteilNeu == 0)
                vNeu.AddStuetzpunkt(0, c0);
            else
                vNeu.AddStuetzpunkt(0, vAlt[0].Wert);

            if (fAnteilNeu == 1)
                vNeu.AddStuetzpunkt(1, c0);
            else
                vNeu.AddStuetzpunkt(1, vAlt[vAlt.Count - 1].Wert);

            // Only inner points are mapped, since the ends were set above. A zero factor drops the
            // points on the collapsed side.
            for (int i = 1; i < vAlt.Count - 1; i++)
            {
                if (vAlt[i].Anteil <= fAnteilAlt && fFactUnter != 0)
                    vNeu.AddStuetzpunkt(vAlt[i].Anteil * fFactUnter, vAlt[i].Wert);
                else if (vAlt[i].Anteil > fAnteilAlt && fFactOber != 0)
                    vNeu.AddStuetzpunkt(1 - (1 - vAlt[i].Anteil) * fFactOber, vAlt[i].Wert);
            }

            //wenn die Anzahl der Stützpunkte gerade ist, Stützpunkt für die 0 hinzufügen
            if ((vAlt.Count % 2) == 0)
                vNeu.AddStuetzpunkt(fAnteilNeu, c0);

            //Farben sind nicht mehr explizit, da der Verlauf sich ändert.
            foreach (var wk in k.Klassen)
                wk.FarbeExplizit = false;

            // The rebuilt gradient is applied after every class's FarbeExplizit flag has been
            // reset.
            k.ApplyColors(vNeu);
        }

        protected override async Task OnExecuteAsync(IExecutionContext executionContext)
        {
            // Cancelling the preview dialog ends the command before anything changes.
            if (ShowPreviewDialog)
            {
                using (var dlg = new BriveVik.Classify.WinForms.UI.EditCtrlCommands.UI.PreviewVerlaufAuf0Zentrieren())
                {
                    dlg.Command = this;
                    if (dlg.ShowDialog(EditCtrl) != DialogResult.OK)
                        return;
                }
            }

            await base.OnExecuteAsync(executionContext);

            // Uses the single selected class index, which the enabled check requires to be found.
            DoCommand(EditCtrl.Klassifizierung, Get0Klasse());

            EditCtrl.UpdateKlassen();
        }
    }
}
