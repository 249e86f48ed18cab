/*
 * Applies a brush effect, such as transparency, to classes while keeping each class's own colour.
 * The selected classes are edited, or every class when nothing is selected. The first class's
 * brush, recoloured to dark grey, is shown in the brush dialog. After OK, each class gets a clone
 * of the chosen brush with its own representative colour and the chosen alpha. A bulk edit then
 * rebuilds and reapplies the colour gradient.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.TypeEditors.Forms;
using System.Drawing;

namespace BriveVik.Classify.UI.EditCtrlCommands
{
    class CmdFarbeffektSetzen : EditCtrlCommand
    {
        public CmdFarbeffektSetzen(EditCtrl editCtrl) : base(editCtrl) { }
        public CmdFarbeffektSetzen(System.ComponentModel.IContainer c) : base(c) { }


        /// <summary>
        /// True when the control allows only transparent brushes, in which case a different caption
        /// is shown.
        /// </summary>
        private bool NurTransparenz()
        {
            return EditCtrl != null
                && EditCtrl.AllowedBrushTypes == Common.Graphics.BrushTypes.Transparent;
        }

        protected override string CommandText
        {
            get 
            {
                if (NurTransparenz())
                    return Command_Resources.CmdFarbeffektSetzenNurTransparenzDesc;
                
                return Command_Resources.CmdFarbeffektSetzenDesc; 
            }
        }

        protected override Image CommandImage
        {
            get { return Command_Resources.CmdFarbeffektSetzen; }
        }


        /// <summary>
        /// The command is hidden when the control allows only borders or only solid brushes. The
        /// caption is refreshed here because it depends on the allowed brush types.
        /// </summary>
        protected override void OnUpdate(object sender, EventArgs e)
        {
            base.OnUpdate(sender, e);
            Visible = EditCtrl != null
                && EditCtrl.AllowedBrushTypes != BriveVik.Common.Graphics.BrushTypes.OnlyBorder
                && EditCtrl.AllowedBrushTypes != BriveVik.Common.Graphics.BrushTypes.OnlySolid;
            Text = CommandText;
        }

        protected override void DoCommand()
        {
            base.DoCommand();
            if (EditCtrl == null)
                return;


            BrushEditForm dlg = new BrushEditForm();
            // The primary colour is locked in the dialog, because each class's colour is put back
            // afterwards.
            dlg.DisableEditColor1();
            
            bool sammelbearbeitung = false;
            var werte = this.SelektierteKlassen;
            // An empty selection switches to bulk editing of all classes. If there are no classes
            // either, the dialog is disposed and nothing happens.
            if (werte.FirstOrDefault() == null)
            {
                werte = EditCtrl.Klassifizierung.Klassen;
                sammelbearbeitung = true;
            }

            Werteklasse wk0 = werte.FirstOrDefault();
            if (wk0 == null)
            {
                dlg.Dispose();
                return;
            }

            System.Drawing.Brush b = null;
            b = wk0.farbe.CloneTyped<Brush>();
           

            // The template brush is shown in dark grey, so the dialog displays the effect rather
            // than one class's colour.
            b = Common.Graphics.CommonBrush.ReplaceColor(b, System.Drawing.Color.DarkGray, true);


            dlg.Pinsel = b;

            dlg.AllowedTypes = this.EditCtrl.AllowedBrushTypes;

            DialogResult ergebnis = dlg.ShowDialog(EditCtrl);
            b = dlg.Pinsel;
            dlg.Dispose();
            if( ergebnis != DialogResult.OK)
                    return;
            Color transparenz = Common.Graphics.CommonBrush.GetRepresentativeColor(b);

            foreach (Werteklasse wk in werte)
            {
                Brush binst = b.CloneTyped<Brush>();

                // Each class keeps its own RGB and only takes the chosen alpha. For example, alpha
                // 128 and a red class give ARGB (128, 255, 0, 0).
                Color transparenzInst = Color.FromArgb( transparenz.A, Common.Graphics.CommonBrush.GetRepresentativeColor(wk.farbe));

                // In a bulk edit, classes that were not explicitly coloured and receive a solid
                // brush stay non-explicit, so the gradient can keep colouring them.
                bool automatischerVerlauf = sammelbearbeitung && !wk.FarbeExplizit
                                            && binst is SolidBrush;

                wk.farbe = Common.Graphics.CommonBrush.ReplaceColor(binst, transparenzInst);
                wk.FarbeExplizit = !automatischerVerlauf;
            }

            if (sammelbearbeitung)
            {
                // After a bulk edit, the effective colours are collected into a gradient,
                // simplified, and applied again so that the classification's gradient matches the
                // new colours.
                Verlauf<System.Drawing.Color> v = BriveVik.Classify.Helper.EffektiverVerlauf.GetFarbverlauf(EditCtrl.Klassifizierung);
                SpecialVerlaufInterpolation.SimplifyVerlauf(v);
                EditCtrl.Klassifizierung.ApplyColors(v);
            }
            ApplyChangesToEditCtrl();
                
        }
    }
}
