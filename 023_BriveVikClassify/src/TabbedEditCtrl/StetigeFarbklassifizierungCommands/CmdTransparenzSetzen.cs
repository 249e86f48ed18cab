/*
 * Sets only the transparency of the continuous classification's gradient. A brush dialog opens
 * with color editing blocked, showing a dark gray solid brush that carries the alpha of the first
 * gradient entry. On OK, the alpha of the chosen brush's representative color is written into
 * every gradient entry while each entry's RGB stays the same, and the changed copy is applied to
 * the classification.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using BriveVik.Classify.UI.EditCtrlCommands;
using BriveVik.Common.Graphics;
using BriveVik.Common.Controls.TypeEditors.Forms;


namespace BriveVik.Classify.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{
    class CmdTransparenzSetzen : StetigeFarbKlassifizierungCommand
    {

        public CmdTransparenzSetzen(StetigeFarbKlassifizierung editCtrl)
            : base(editCtrl)
        {
        }

        public CmdTransparenzSetzen(System.ComponentModel.IContainer c)
            : base(c)
        {

        }

        #region Command
        protected override string CommandText
        {
            get
            {
                return Command_Resources.CmdFarbeffektSetzenNurTransparenzDesc;
            }
        }
        protected override Image CommandImage
        {
            get
            {
                return Command_Resources.CmdFarbeffektSetzen;
            }
        }
        #endregion

        protected override void DoCommand()
        {
            base.DoCommand();

            if (EditCtrl == null) return;

            //BrushEditForm verwenden, nur dass wir Color1 verbieten:
            BrushEditForm bef = new BrushEditForm();
            bef.DisableEditColor1();
            // The first entry's alpha stands for the whole gradient in the dialog, so the gradient
            // needs at least one entry.
            int alpha = EditCtrl.Klassifizierung.Farbverlauf[0].Wert.A;
            Color c = Color.FromArgb(alpha, Color.DarkGray);
            SolidBrush sb = new SolidBrush(c);
            bef.Pinsel = sb;
            // Only solid and hatch brushes may be chosen; in either case only the alpha of the
            // brush's representative color is used.
            bef.AllowedTypes = BrushTypes.SolidBrush | BrushTypes.HatchBrush;
            // Any result other than OK disposes the dialog and brush and leaves the gradient
            // untouched.
            if (((Form)bef).ShowDialog(EditCtrl) != DialogResult.OK)
            {
                ((Form)bef).Dispose();
                sb.Dispose();
                return;
            }

            Brush brush = bef.Pinsel;
            Color brushColor = CommonBrush.GetRepresentativeColor(brush);
            brush.Dispose();
            sb.Dispose();
            ((Form)bef).Dispose();
            alpha = brushColor.A;
            //Damit wir uns nicht die Daten zerschießen, reichen wir gleich eine Kopie ein, so schallt der Event doch auch an uns:
            Verlauf<Color> oldFV = EditCtrl.Klassifizierung.Farbverlauf.CloneTyped();
            
            for (int i = 0; i < oldFV.Count; i++)
            {
                // For example, alpha 128 turns an opaque red entry (255, 255, 0, 0) into (128,
                // 255, 0, 0).
                oldFV[i].Wert = Color.FromArgb(alpha, oldFV[i].Wert);
            }

            // ApplyColors receives the modified clone, not the live gradient.
            EditCtrl.Klassifizierung.ApplyColors(oldFV);

            ApplyChangesToEditCtrl(); //Updaten der Vorschauansicht
        }


    }
}
