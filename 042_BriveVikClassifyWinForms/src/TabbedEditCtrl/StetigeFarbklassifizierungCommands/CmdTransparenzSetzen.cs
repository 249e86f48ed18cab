/*
 * Lets the user set one transparency for the whole color gradient with the brush edit form, with
 * the color itself locked. The form starts with dark gray carrying the alpha of the gradient's
 * first color. After OK, the alpha of the chosen brush's representative color is copied onto each
 * color of a cloned gradient. The clone is then applied to the classification and the control's
 * gradient is rebuilt. Cancelling leaves everything unchanged.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using BriveVik.Classify.WinForms.UI.EditCtrlCommands;
using BriveVik.Common.CommandSupport;
using BriveVik.Drawing;
using System.Windows.Forms;

namespace BriveVik.Classify.WinForms.TabbedEditCtrl.StetigeFarbklassifizierungCommands
{
    internal class CmdTransparenzSetzen : StetigeFarbKlassifizierungCommand
    {
        public CmdTransparenzSetzen( StetigeFarbKlassifizierung editCtrl )
          : base( editCtrl )
        {
        }


        public CmdTransparenzSetzen( IContainer c )
          : base( c )
        {
        }


        protected override string CommandText =>
            Command_Resources.CmdFarbeffektSetzenNurTransparenzDesc;


        protected override string GetXamlImageContent() =>
            Command_Resources.TransparenzUndFarbeffektSetzenXaml;


        protected override async Task OnExecuteAsync( IExecutionContext executionContext )
        {
            await base.OnExecuteAsync( executionContext );

            // The base step runs first, and the command stops here when no control is attached.
            if (EditCtrl == null)
                return;

            using var brushEditForm = new Common.Controls.TypeEditors.Forms.BrushEditForm();
            brushEditForm.DisableEditColor1();
            // Only the first gradient color is read, so when the alphas differ the form starts at
            // the first one.
            var temp = EditCtrl.Klassifizierung.Farbverlauf[0].Wert.A;
            Color c = Color.FromArgb( temp, Color.DarkGray );
            using var solidBrush = new SolidBrush( c );
            brushEditForm.Pinsel = solidBrush;
            brushEditForm.AllowedTypes = Common.Graphics.BrushTypes.None |
                                    Common.Graphics.BrushTypes.SolidBrush |
                                    Common.Graphics.BrushTypes.TextureBrush;

            var x = brushEditForm.ShowDialog( EditCtrl );
            if (x != DialogResult.OK)
                return;  // nothing changed


            using var brush = brushEditForm.Pinsel;
            // Texture brushes are allowed as well; only the alpha of their representative color is
            // used. For example, an alpha of 128 makes every gradient color half transparent while
            // red, green and blue stay as they were.
            var representatedColor = Common.Graphics.CommonBrush.GetRepresentativeColor( brush );
            temp = representatedColor.A;


            // hole dir den Pin aus der Klassifizierung
            var verlauf = EditCtrl.Klassifizierung.Farbverlauf.CloneTyped();
            // jeden Color soll du selbst den das neue Brush und auf den Color aus der Klasse setzen A übernehmen
            for (int i = 0; i < verlauf.Count; i++)
                verlauf[i].Wert = Color.FromArgb( temp, verlauf[i].Wert );

            // The changed clone is applied, not the classification's own gradient object.
            EditCtrl.Klassifizierung.ApplyColors( verlauf );

            // Der TrackBar muss nachjustiert werden...
            EditCtrl.SetVerlaufAusKlassifizierung( EditCtrl.Klassifizierung );

            ApplyChangesToEditCtrl();
        } // Execute
    }
}
