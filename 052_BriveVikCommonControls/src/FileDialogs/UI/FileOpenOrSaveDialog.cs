/*
 * Shows a modal open, save or folder dialog around a GraphPickersGroup control, which holds the
 * mode, arguments, enumerators and current selection. CreateOpen or CreateSave fills in an MRU
 * list if one is missing, sets the mode and arguments, and adds a LastItems enumerator. On Load,
 * the arguments are copied into the picker group and the filter list is filled, then Init is
 * awaited. The picker group's events switch the OK button on and off or press it. In save modes,
 * FormClosing cancels the first close, checks asynchronously whether the target exists, and asks
 * before closing again through CloseIt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.Controls.FileDialogs.UI.CustomFileEnumerators;
using BriveVik.Common.Controls.Properties;
using BriveVik.Common.Help;
using BriveVik.Common.IO;
using BriveVik.Common.IO.FileProviders;
using BriveVik.Common.Logging;
using BriveVik.Common.Utilities.UI_Helper;
using BriveVik.Common.Utilities.UI_Helper.MRUList;
using BriveVik.Services;
using BriveVik.Theming;
using BriveVik.Theming.Winforms;

namespace BriveVik.Common.Controls.FileDialogs.UI
{
    public class FileOpenOrSaveDialog : Form
    {
        /// <summary>
        /// Set only by CloseIt, so that the second pass through FormClosing closes without running
        /// the existence check and prompt again.
        /// </summary>
        private bool _closeAsync;

        private HelpProvider helpProvider;

        private System.ComponentModel.IContainer components;

        private GraphPickersGroup pickersGroup;
        private Button Ok;
        private Button btnCancel;
        private WindowState windowState;
        private ComboBox filterCb;
        private Panel panel1;

        /// <summary>
        /// Protected, so instances come from CreateOpen and CreateSave. InitializeComponent must
        /// run first because Mode, FileDialogArgs and FileEnumerators all forward to the
        /// pickersGroup it creates.
        /// </summary>
        protected FileOpenOrSaveDialog()
        {
            InitializeComponent();
            var args = BriveVik.Theming.Winforms.ApplyColorSchemeArgs.ThemedDialogDefault(this);
            BriveVik.Theming.Winforms.AmbientColorTheming.ApplyColorScheme(this, args);
        }

        /// <summary>
        /// Applies the current global scheme again once the window handle exists, after the
        /// constructor's ambient theming.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            ThemingExtensions.ApplyDialogTheme(GlobalColorScheme.Current, this);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string CommandText { get { return Ok.Text; } set { Ok.Text = value; } }

        /// <summary>
        /// Throws ArgumentNullException when a non-folder picker has neither an MRU list nor a
        /// DefaultExtension to derive one from. The args object is modified in place.
        /// </summary>
        public static FileOpenOrSaveDialog CreateOpen(OpenFileDialogArgs args)
        {
            if (args.MRUList == null && !args.IsFolderPicker)
            {
                // dann erzeuge anhand der DefaultExtension eine MRU-Liste
                if (!string.IsNullOrEmpty(args.DefaultExtension))
                {
                    args.MRUList = MRUList.GetMRUListForExtension(args.DefaultExtension);
                }
                else
                {
                    throw new ArgumentNullException("MRUList");
                }
            }

            // Initializer order matters: Mode is set before FileDialogArgs, and the constructor
            // has already built pickersGroup to receive both.
            FileOpenOrSaveDialog frm = new FileOpenOrSaveDialog { Mode = args.IsFolderPicker ? PickerMode.FolderPicker : PickerMode.Open, FileDialogArgs = args, Text = Resources.FileOpen, CommandText = Resources.FileOpenCommand };

            SetTitle(args, frm);
            if (!string.IsNullOrEmpty(args.HelpKeyword))
            {
                frm.SetHelpProvider(args.HelpKeyword);
            }
            // Copies the manager's enumerator list and appends a LastItems enumerator, so the
            // shared list is not modified and the MRU entries appear last.
            frm.FileEnumerators = new List<IFileEnumerator>(FileManager.Instance.FileEnumerators)
            {
                new LastItems(args.MRUList, FileManager.Instance.FileEnumerators, args.IsFolderPicker)
            };

            return frm;
        }

        private static void SetTitle(FileDialogArgs args, FileOpenOrSaveDialog frm)
        {
            if (!string.IsNullOrEmpty(args.Title))
            {
                frm.Text = args.Title;
            }
        }

        /// <summary>
        /// Same MRU rule as CreateOpen, except that folder pickers are not exempt. It also sets no
        /// help keyword.
        /// </summary>
        public static FileOpenOrSaveDialog CreateSave(SaveFileDialogArgs args)
        {
            if (args.MRUList == null)
            {
                // dann erzeuge anhand der DefaultExtension eine MRU-Liste
                if (!string.IsNullOrEmpty(args.DefaultExtension))
                {
                    args.MRUList = MRUList.GetMRUListForExtension(args.DefaultExtension);
                }
                else
                {
                    throw new ArgumentNullException("MRUList");
                }
            }
            FileOpenOrSaveDialog frm = new FileOpenOrSaveDialog { Mode = args.IsFolderPicker ? PickerMode.FolderSave : PickerMode.Save, FileDialogArgs = args, Text = Resources.FileSave, CommandText = Resources.FileSaveCommand };
            // The LastItems enumerator here gets a constant true and the initial directory, where
            // CreateOpen passes IsFolderPicker.
            frm.FileEnumerators = new List<IFileEnumerator>(FileManager.Instance.FileEnumerators)
            {
                new LastItems(args.MRUList, FileManager.Instance.FileEnumerators, true, args.InitialDirectory)
            };

            SetTitle(args, frm);
            return frm;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string PathSelected
        {
            // Reads the item currently selected in the picker group. After OK this is the
            // selection that open_PathChanged accepted.
            get { return pickersGroup.ItemSelected.Path; }
        }

        /// <summary>
        /// Stored by the picker group, not by the form, so the factories' initializer writes the
        /// arguments straight into the control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FileDialogArgs FileDialogArgs { get { return pickersGroup.FileDialogArgs; } set { pickersGroup.FileDialogArgs = value; } }

        /// <summary>
        /// Does nothing when Filter is null. Otherwise each filter pair's display name goes into
        /// the combo, in order.
        /// </summary>
        private void FillDropbox()
        {
            if (FileDialogArgs.Filter != null)
            {
                pickersGroup.Filter = FileDialogArgs.Filter;
                var splitted = FileDialogArgs.Filter.SplitFileDialogFilter();

                var names = from line in splitted select line.Item1;

                filterCb.Items.Clear();
                foreach (var name in names)
                {
                    filterCb.Items.Add(name);
                }

                try
                {
                    // FilterIndex is 1-based. FilterIndex 2 selects combo item 1, and FilterIndex
                    // 0 gives -1, which clears the selection. An index past the last item throws,
                    // and the catch leaves the combo as it was.
                    filterCb.SelectedIndex = FileDialogArgs.FilterIndex - 1;
                }
                catch (ArgumentOutOfRangeException)
                {

                }
                // Assigned directly as well, because setting SelectedIndex does not raise
                // SelectedIndexChanged when the combo is already at that index.
                pickersGroup.FilterIndex = FileDialogArgs.FilterIndex;
            }
        }

        /// <summary>
        /// The setter also shows the filter combo only in modes for which IsSave returns true.
        /// </summary>
        protected PickerMode Mode
        {
            get { return pickersGroup.Mode; }
            set
            {
                pickersGroup.Mode = value;
                filterCb.Visible = value.IsSave();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public List<IFileEnumerator> FileEnumerators
        {
            get { return pickersGroup.FileEnumerators; }
            set { pickersGroup.FileEnumerators = value;  }
        }

        private void open_PathChanged(object sender, EventArgs e)
        {
            // File modes need a file, or the named file chosen in the system's dialog (Durchsuchen).
            // Folder modes need a folder other than the current folder itself. No selection (while
            // another picker loads, or after it failed) allows nothing.
            Ok.Enabled = pickersGroup.ItemSelected != null && (Mode.IsFileOperation() ? pickersGroup.ItemSelected.Type.IsFile() || pickersGroup.ItemSelected.Type == TypeFSItem.Link : pickersGroup.ItemSelected.Type.IsFolder() && (pickersGroup.CurrentFolder == null || !pickersGroup.CurrentFolder.Equals(pickersGroup.ItemSelected)));
        }

        /// <summary>
        /// Errors from setup or Init are shown to the user rather than thrown out of this async
        /// void handler.
        /// </summary>
        private async void Form1_Load(object sender, EventArgs e)
        {
            try
            {

                // The window stays disabled until the awaited Init finishes, and disposing the
                // scope re-enables it even if Init throws.
                using (this.DisableWindow()) // verhindert Mausklicks auch beim Dateimanager
                {
                    pickersGroup.InitialDirectory = FileDialogArgs.InitialDirectory;
                    pickersGroup.DefaultExtension = FileDialogArgs.DefaultExtension;
                    pickersGroup.FileName = FileDialogArgs.Filename;

                    FillDropbox();

                    await pickersGroup.Init();
                }
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this.ToIWindow(), ex);
            }
        }

        /// <summary>
        /// Goes through the same path as clicking OK, including the Ok button's DialogResult and
        /// the save check in FormClosing.
        /// </summary>
        private void open_FileDoubleClicked(object sender, EventArgs e)
        {
            Ok.PerformClick();
        }

        /// <summary>
        /// Only moves focus to the button. The button's DialogResult of OK closes the modal form,
        /// and FormClosing does the rest.
        /// </summary>
        private void Ok_Click(object sender, EventArgs e)
        {
            Ok.Focus();
            // siehe FormClosing
        }

        /// <summary>
        /// Because this handler is async, e.Cancel must be set before the first await. After that,
        /// the close can only be reissued through CloseIt.
        /// </summary>
        private async void FileOpenOrSaveDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closes caused by application exit, shutdown or Task Manager skip the overwrite
            // check.
            if (e.CloseReason == CloseReason.ApplicationExitCall || e.CloseReason == CloseReason.WindowsShutDown || e.CloseReason == CloseReason.TaskManagerClosing)
            {
                return;
            }
            // Runs only for an OK close in a save mode that was not already confirmed
            // (_closeAsync) and not finished through the system dialog.
            if (Mode.IsSave() && DialogResult == DialogResult.OK && !_closeAsync && !pickersGroup.ClosedByWinformDLG)
            {
                e.Cancel = true;

                // The form stays disabled while the check and prompt run. The finally block
                // re-enables it, including when the user declines and the dialog remains open.
                this.Enabled = false; // every keyboard-input might have influence

                // Yields so that FormClosing returns with Cancel set before the existence check
                // starts.
                await Task.Yield();
                try
                {
                    bool exists = false;
                    try
                    {
                        // A failing check is traced and treated as "does not exist", so the dialog
                        // then closes without a prompt.
                        exists = await pickersGroup.Exits(pickersGroup.ItemSelected);
                    }
                    catch (Exception ex)
                    {
                        ex.TraceAndReportError();
                    }
                    if (exists)
                    {
                        string text = string.Format(Resources.FileSaveExists, pickersGroup.ItemSelected.Path.GetFileName());
                        if (MessageBox.Show(this, text, Resources.FileSaveExistsTitle, MessageBoxButtons.YesNo,
                                MessageBoxIcon.Exclamation) == DialogResult.Yes)
                        {
                            CloseIt();
                        }
                    }
                    else
                    {
                        CloseIt();
                    }
                }
                finally
                {
                    this.Enabled = true;
                }
            }
        }

        /// <summary>
        /// DialogResult is set to OK explicitly so the reissued close reports OK, whatever the
        /// canceled close left behind. The flag stops FormClosing from checking a second time.
        /// </summary>
        private void CloseIt()
        {
            DialogResult = DialogResult.OK;
            _closeAsync = true;
            Close();
        }

        /// <summary>
        /// Converts back to 1-based: combo item 0 becomes FilterIndex 1. The value is written both
        /// to the arguments and to the picker group.
        /// </summary>
        private void filterCb_SelectedIndexChanged(object sender, EventArgs e)
        {
            FileDialogArgs.FilterIndex = filterCb.SelectedIndex + 1;
            pickersGroup.FilterIndex = FileDialogArgs.FilterIndex;
        }

        /// <summary>
        /// Telemetry is logged only for OK. The picker type is either "WinFormDLG" or the name of
        /// the current picker type.
        /// </summary>
        private void FileOpenOrSaveDialog_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                var type = pickersGroup.ClosedByWinformDLG ? "WinFormDLG" : pickersGroup?.CurrentPickerType.ToString();
                var data = new Dictionary<string, string> { { "PickerType", type }, { "Mode", Mode.ToString() } };
                Telemetry.LogAction(nameof(FileOpenOrSaveDialog), data);
                // Logs a second event whose name combines the mode and picker type, for example
                // FileOpenOrSaveDialog_Save_WinFormDLG.
                Telemetry.LogAction(nameof(FileOpenOrSaveDialog) + "_" + Mode + "_" + type, data);
            }
        }

        /// <summary>
        /// Replaces any earlier provider. The old one has ShowHelp switched off and is disposed
        /// before the new one is attached.
        /// </summary>
        public void SetHelpProvider(string helpKeyword, HelpNavigator navi = HelpNavigator.Topic, string helpString = null, string helpNamespace = null)
        {
            if (helpProvider != null)
            {
                helpProvider.SetShowHelp(this, false);
                helpProvider.Dispose();
                helpProvider = null;
            }

            helpProvider = new LTHelpProvider();

            helpProvider.SetHelpKeyword(this, helpKeyword);
            helpProvider.SetHelpNavigator(this, navi);
            helpProvider.SetHelpString(this, helpString);
            if (helpNamespace != null)
            {
                helpProvider.HelpNamespace = helpNamespace;
            }
            helpProvider.SetShowHelp(this, true);
            // The title-bar help button is shown only when the keyword is non-empty, even though
            // the provider is attached either way.
            this.HelpButton = !string.IsNullOrEmpty(helpKeyword);
        }

        /// <summary>
        /// Without a provider, the default context-help behavior is left in place.
        /// </summary>
        private void FileOpenOrSaveDialog_HelpButtonClicked(object sender, CancelEventArgs e)
        {
            if (helpProvider == null)
            {
                return;
            }
            // Canceling suppresses the default help cursor mode, so help opens directly and the
            // click is logged first.
            e.Cancel = true;
            var keyword = helpProvider.GetHelpKeyword(this);
            Telemetry.LogAction("Hilfe", new Dictionary<string, string> { { "KeyWord", keyword }, { "HelpButton", "true" } });
            LTHelpProvider.ShowHelp(this, helpProvider.HelpNamespace, keyword);
        }



        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileOpenOrSaveDialog));
            this.Ok = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.windowState = new BriveVik.Common.Utilities.UI_Helper.WindowState(this.components);
            this.filterCb = new System.Windows.Forms.ComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pickersGroup = new GraphPickersGroup();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Ok
            // 
            resources.ApplyResources(this.Ok, "Ok");
            this.Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Ok.Name = "Ok";
            this.Ok.UseVisualStyleBackColor = true;
            this.Ok.Click += new System.EventHandler(this.Ok_Click);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // windowState
            // 
            this.windowState.CheckScreen = false;
            this.windowState.Control = this;
            this.windowState.IsModalDialog = true;
            this.windowState.SavePosition = false;
            // 
            // filterCb
            // 
            resources.ApplyResources(this.filterCb, "filterCb");
            this.filterCb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.filterCb.Name = "filterCb";
            this.filterCb.SelectedIndexChanged += new System.EventHandler(this.filterCb_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnCancel);
            this.panel1.Controls.Add(this.filterCb);
            this.panel1.Controls.Add(this.Ok);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // pickersGroup
            // 
            resources.ApplyResources(this.pickersGroup, "pickersGroup");
            this.pickersGroup.FileName = null;
            this.pickersGroup.Name = "pickersGroup";
            this.pickersGroup.PathChanged += new System.EventHandler(this.open_PathChanged);
            this.pickersGroup.FileDoubleClicked += new System.EventHandler(this.open_FileDoubleClicked);
            // 
            // FileOpenOrSaveDialog
            // 
            this.AcceptButton = this.Ok;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.pickersGroup);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileOpenOrSaveDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.FileOpenOrSaveDialog_HelpButtonClicked);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FileOpenOrSaveDialog_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FileOpenOrSaveDialog_FormClosed);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
