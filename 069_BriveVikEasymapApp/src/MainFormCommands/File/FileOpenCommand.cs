/*
 * Shows the shared open-file dialog and, when the user confirms, hands the chosen path to the main
 * form as a document moniker. The dialog settings come from the application-wide open formats
 * filter, the main form's remembered start directory and MRU list, and the project's default
 * extension. After a confirmed open, the main form's InitialOpenFileDirectory is set to the folder
 * of the picked file, so the next dialog starts there.
 */
using BriveVik.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Common.Controls.FileDialogs;
using BriveVik.Common.IO;
using BriveVik.Common.UIElements;
using BriveVik.Easymap.App.Doc;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace BriveVik.Easymap.App.MainFormCommands.File
{
    [CommandOrdinal(10), Category("File\\Basic")]
    internal class FileOpenCommand : MainFormCommand
    {
        public FileOpenCommand(System.ComponentModel.IContainer c) : base(c, MainFormCommands_Resources.FileOpenCommand)
        {
        }
        protected override BriveVik.Common.UIElements.Keys DefaultShortcutKeys
        {
            get
            {
                return BriveVik.Common.UIElements.Keys.O | BriveVik.Common.UIElements.Keys.Control;
            }
        }
        protected override string GetXamlImageContent()
        {
            return Resources.OpenFile;
        }

        /// <summary>
        /// Holds the outcome of the last dialog shown by OnExecuteAsync; it keeps its previous
        /// value when execution is cancelled before the dialog appears.
        /// </summary>
        public DialogResult Result { get; set; }

        protected override Task OnExecuteAsync(CommandExecuteArgs commandExecuteArgs)
        {
            if (CancelExecution(commandExecuteArgs))
                return Task.CompletedTask;

            IWin32Window w = commandExecuteArgs.GetParentWindow();
            string Filter = EMApplication.Current.OpenFileFormats.Filter;

            var dlgArgs = new OpenFileDialogArgs();
            dlgArgs.Parent = w;
            dlgArgs.Filter = Filter;
            dlgArgs.InitialDirectory = this.MainForm.InitialOpenFileDirectory;
            dlgArgs.DefaultExtension = Properties.Resources.DefaultExtension;
            dlgArgs.MRUList = MainForm.GetMRUList();
            dlgArgs.HelpKeyword = "OpenEmpx";

            // The dialog call returns its result directly, so all work is done before the method
            // returns an already completed task on every path.
            var r = Result = BriveVik.Common.Controls.FileDialogs.FileDialog.ShowOpenFileDialog(dlgArgs, false);
            if(Result == DialogResult.OK)
            {
                this.MainForm.InitialOpenFileDirectory = dlgArgs.Filename.GetDirectoryName();
                this.MainForm.FileOpen(EMDocumentFileMoniker.Create(dlgArgs.Filename, dlgArgs.Filename));
            }

            return Task.CompletedTask;
        }
    }
}
