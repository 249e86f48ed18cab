/*
 * Saves the classification's color gradient as a .pal file through a save dialog that starts in
 * the common palette folder. The command is enabled only while the control edits a color gradient.
 * The control's file dialog extender, if there is one, is switched on with thumbnail view just for
 * the time the dialog is open.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Controls.FileDialogs;
using BriveVik.Common.Strings;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using GarlaRio = BriveVik.Common.GarlaRio;
using DialogViewTypes = System.Windows.Forms.FileDialogExtender.DialogViewTypes;

namespace BriveVik.Classify.WinForms.UI.EditCtrlCommands
{
    class CmdSaveFarbverlaufAsPal : EditCtrlCommand
    {
        public CmdSaveFarbverlaufAsPal(EditCtrl editCtrl) :
            base(editCtrl) => InitializeComponent();
        public CmdSaveFarbverlaufAsPal(IContainer c) :
            base(c) => InitializeComponent();

        protected override string CommandText => Command_Resources.CmdNameFarbverlaufSpeichern;


        protected override string GetXamlImageContent() =>
            Common.Resources.speichern;

        /// <summary>
        /// Creates the save dialog and applies its resource settings. Both constructors call it, so
        /// the dialog exists before any execute.
        /// </summary>
        void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(CmdSaveFarbverlaufAsPal));
            saveFileDialogPal = new System.Windows.Forms.SaveFileDialog();
            // 
            // saveFileDialogPal
            // 
            resources.ApplyResources(this.saveFileDialogPal, "saveFileDialogPal");
            this.saveFileDialogPal.RestoreDirectory = true;

        }

        protected override bool CalcEnabled()
        {
            if (!base.CalcEnabled())
                return false;
            // Disabled unless the ColorGradient flag is set in EditedFeature.
            return (EditCtrl.EditedFeature&EditedFeature.ColorGradient)!=0;
        }

        SaveFileDialog saveFileDialogPal;
        protected override Task OnExecuteAsync(IExecutionContext executionContext)
        {
            FileDialogExtender fde = EditCtrl.GetFileDialogExtender();
            if (fde != null)
            {
                // The finally block below switches the extender off again, whether the dialog is
                // confirmed, cancelled or throws.
                fde.Enabled = true; //es soll erkannt werden wenn der Dialog fertig ist.
                fde.DialogViewType = DialogViewTypes.Thumbnails;
            }
            // The palette folder is set again on every run, so each dialog starts there.
            saveFileDialogPal.InitialDirectory = GarlaRio.CommonPaths.PalettePath;
            saveFileDialogPal.RestoreDirectory = true;
            // A non-empty description suggests the file name, for example "A/B" becomes "A_B.pal"
            // if "/" counts as an invalid file name character.
            if (EditCtrl != null && !string.IsNullOrEmpty(EditCtrl.Description))
                saveFileDialogPal.FileName = EditCtrl.Description.ReplaceInvalidCharactersFilenameWithoutPathOnly("_") + ".pal";
            try
            {
                if (saveFileDialogPal.ShowDialog(EditCtrl) != DialogResult.OK)
                    return Task.CompletedTask;
            }
            finally
            {
                if (fde != null)
                    fde.Enabled = false;
            }

            // Reached only after OK, and it writes to the file name chosen in the dialog.
            EditCtrl.Klassifizierung.SavePalFile(saveFileDialogPal.FileName);
            return Task.CompletedTask;
        }
    }
}
