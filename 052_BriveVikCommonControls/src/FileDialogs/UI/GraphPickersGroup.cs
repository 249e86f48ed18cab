/*
 * A WinForms user control stacks three GraphPicker views (recent files, OneDrive, SharePoint) in
 * one panel, shows one at a time through radio buttons, and offers a button that falls back to the
 * standard local open, save or folder dialogs. Shared settings such as filter, mode, initial
 * directory, file name and enumerators are written to every picker and read back from the first
 * one. Init must run after FileDialogArgs is set: it wires picker events and clicks the radio that
 * matches the initial folder. Each picker switch hides the others, awaits the picker's Init and
 * adopts its selection. In save mode, a name box combines the typed name, the current folder and
 * the filter's extension into a new Link item. MRU pin helpers, PickerMode predicates and a lookup
 * for two localized strings follow.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using BriveVik.Common.Controls.Buttons;
using BriveVik.Common.Controls.Dialogs;
using BriveVik.Common.Controls.VistaBridge;
using BriveVik.Common.IO;
using BriveVik.Common.IO.FileProviders;
using BriveVik.Common.Utilities;
using BriveVik.Services;

namespace BriveVik.Common.Controls.FileDialogs.UI
{
    /// <summary>
    /// Holds the selection state for the group. PathChanged and FileDoubleClicked tell the hosting
    /// dialog when the selection changes or a file is activated.
    /// </summary>
    public class GraphPickersGroup : UserControl
    {
        /// <summary>
        /// Backing field for ItemSelected. EnablePicker sets it straight to null, bypassing the
        /// setter, so the next picker's selection always counts as a change and raises PathChanged.
        /// </summary>
        private IFileInfo _itemSelected;
        /// <summary>
        /// The visible picker, set only by EnablePicker. While it is unset, CurrentFolder and
        /// CurrentPickerType are null and Exits returns false.
        /// </summary>
        private GraphPicker _currentPicker;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox pathText;
        private System.Windows.Forms.Panel pickers;
        private GraphPicker sharePoint;
        private GraphPicker oneDrive;
        private GraphPicker lastFiles;
        private ButtonPanel buttons;
        private XamlImageButton btnLocal;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton radioOnedrive;
        private XamlImageRadioButton radioLastFiles;
        private System.Windows.Forms.RadioButton radioSharepoint;
        private System.Windows.Forms.ImageList imageList1;

        public GraphPickersGroup()
        {
            InitializeComponent();

            // The list is rescaled by the control's auto-scale factor before the two icons are
            // added by key.
            var factor = this.GetAutoScaleFactor();
            imageList1.ScaleImageList(factor);
            imageList1.Images.Add("onedrive", Common.Controls.Properties.Resources.onedrive);
            imageList1.Images.Add("sharepoint", Common.Controls.Properties.Resources.sharepoint);
        }

        internal IFileInfo CurrentFolder => _currentPicker?.CurrentFolder;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IFileInfo ItemSelected
        {
            get => _itemSelected;
            // Null and equal items are ignored, so PathChanged fires only on a real change. The
            // item type then decides how the name box follows the selection.
            private set
            {
                if (value != null && (!value.Equals(_itemSelected)))
                {
                    _itemSelected = value;
                    PathChanged?.Invoke(this, EventArgs.Empty);

                    switch (ItemSelected.Type)
                    {
                        // A drive is the root of the recent-files and SharePoint pickers: nothing to name.
                        case TypeFSItem.File:
                        case TypeFSItem.Drive: return;
                        // A folder is a save target. The shared FileName goes back into the box,
                        // and PathTextChangedInner turns folder plus name into a Link, which
                        // re-enters this setter through the Link case.
                        case TypeFSItem.Folder:
                            pathText.Text = FileName;
                            PathTextChangedInner();
                            return;
                        // This case never calls PathTextChangedInner, so the chain started by the
                        // Folder case stops here after the file name is pushed to every picker and
                        // to the box.
                        case TypeFSItem.Link:
                            var fileName = UrlPath.GetFileName(ItemSelected.Path) ?? "";
                            FileName = fileName;
                            pathText.Text = fileName;
                            return;
                        default:
                            throw new ArgumentException($"{ItemSelected.Type} not expected!");
                    }
                }
            }
        }

        public PickerType? CurrentPickerType => _currentPicker?.PickerType;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Filter
        {
            // The setter writes every picker, so reading the first one gives the shared value.
            get => this.GetFromFirstPicker(picker => picker?.Filter);
            set => this.SetForAllPickers(picker => picker.Filter = value);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int FilterIndex
        {
            // Returns 0 when the panel holds no picker.
            get => this.GetFromFirstPicker(picker => picker?.FilterIndex ?? 0);
            set
            {
                // A new index re-applies the extension rule to the typed name. For example, after
                // switching from a docx entry to a pdf entry, "report.docx" becomes "report.pdf",
                // provided the name box is visible and something is selected.
                if (FilterIndex != value)
                {
                    this.SetForAllPickers(picker => picker.FilterIndex = value);
                                                                       PathTextChangedInner();
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public FileDialogArgs FileDialogArgs
        {
            get => this.GetFromFirstPicker(picker => picker?.FileDialogArgs);
            set =>
                SetForAllPickers(
                                 picker => picker.FileDialogArgs = value
                );
        }

        /// <summary>
        /// The index is 1-based like FileDialog.FilterIndex, and 0 or below counts as the first
        /// pair. Item2 of the chosen pair is its extension list. An index past the last pair makes
        /// ElementAt throw.
        /// </summary>
        private string[] GetAllowedExtensions(int value)
        {
            if (value <= 0)
            {
                    value = 1;
            }
            return                 Filter.SplitFileDialogFilter().ElementAt(value - 1).Item2;

        }

        /// <summary>
        /// Only GraphPicker children of the pickers panel receive the value; any other control is
        /// skipped.
        /// </summary>
        private void SetForAllPickers(Action<GraphPicker> setIt)
        {
            IEnumerable<GraphPicker> graphPickers = from
                Control c in this.pickers.Controls
                                                    where c is GraphPicker
                                                    select c as GraphPicker;

            foreach (var control in graphPickers) setIt(control);
        }

        /// <summary>
        /// Passes null when the panel has no picker, which is why every getter lambda uses ?. or a
        /// default.
        /// </summary>
        private T GetFromFirstPicker<T>(Func<GraphPicker, T> getIt)
        {
            GraphPicker picker = (from Control c in this.pickers.Controls where c is GraphPicker select c as GraphPicker)
                .FirstOrDefault();

            return getIt(picker);
        }

        /// <summary>
        /// Used only when the selected filter entry yields no extensions.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string DefaultExtension { get; set; }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PickerMode Mode
        {
            get => this.GetFromFirstPicker(picker => picker?.Mode ?? PickerMode.Open);
            // The name box appears only in Save mode here; UpdatePathTextBoxVisible narrows this
            // further once a picker is active.
            set
            {
                SetForAllPickers(picker => picker.Mode = value);
                panel1.Visible = value.IsSave();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string InitialDirectory
        {
            get => this.GetFromFirstPicker(picker => picker?.InitialDirectory);
            set => this.SetForAllPickers(
                                         p => p.InitialDirectory = value
                );
        }

        public string FileName
        {
            get => this.GetFromFirstPicker(picker => picker?.FileName);
            set => this.SetForAllPickers(picker => picker.FileName = value);
        }

        /// <summary>
        /// Reads FileDialogArgs.MRUList, so that must be set first. Without an MRU list, the
        /// recent-files picker and its radio are hidden. Handlers are added on each call, so Init
        /// is meant to run once. The radio click inside InitSelected starts an async handler, so
        /// the returned completed task does not mean the picker has finished loading.
        /// </summary>
        public Task Init()
        {
            if (this.FileDialogArgs.MRUList == null)
            {
                this.lastFiles.Visible = false;
                this.radioLastFiles.Visible = false;
            }

            // Cast assumes every child is a GraphPicker; InitializeComponent adds only the three
            // pickers.
            IEnumerable<GraphPicker> graphPickers = this.pickers.Controls.Cast<GraphPicker>();
            foreach (GraphPicker picker in graphPickers)
            {
                picker.ItemSelectedChanged += (_, __) =>
                {
                    this.itemSelected_changed(picker);
                };
                picker.FileDoubleClicked += (_, __) => FileDoubleClicked?.Invoke(this, EventArgs.Empty);
            }

            InitSelected();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Copies the picker's selection, then refreshes the name box from the current picker. A
        /// non-blank shared FileName is put back into the box, because the setter's Folder and Link
        /// cases may have rewritten it.
        /// </summary>
        private void itemSelected_changed(GraphPicker picker)
        {
            this.ItemSelected = picker.ItemSelected;
            UpdatePathTextBoxVisible(_currentPicker.IsInsideFolder);
            if (!string.IsNullOrWhiteSpace(this.FileName))
            {
                this.pathText.Text = this.FileName;
            }
        }

        /// <summary>
        /// Opens the picker that matches the initial location. Anything that is not OneDrive or
        /// SharePoint falls to recent files, and if that radio is hidden no picker gets enabled.
        /// </summary>
        private void InitSelected()
        {
            switch (TypeFromFolderAndFile(this.InitialDirectory, this.FileName))
            {
                case PickerType.OneDrive: this.radioOnedrive.PerformClick(); return;
                case PickerType.SharePoint: this.radioSharepoint.PerformClick(); return;
                default:
                    this.ClickLastFiles();
                    return;
            }
        }

        private void ClickLastFiles()
        {
            if (this.radioLastFiles.Visible) this.radioLastFiles.PerformClick();
        }

        /// <summary>
        /// Local paths, and remote strings that do not form an absolute URI once combined, map to
        /// LastFile. Otherwise the host decides: "team-my.sharepoint.com" gives OneDrive, while
        /// "team.sharepoint.com" or any other host gives SharePoint.
        /// </summary>
        public static PickerType TypeFromFolderAndFile(string folder, string fileName)
        {
            if (!UrlPath.IsLocal(folder))
            {
                string combinedPath = UrlPath.Combine(folder, fileName);
                if (Uri.TryCreate(combinedPath, UriKind.Absolute, out Uri uriResult))
                {
                    if (uriResult.Authority.EndsWith("-my.sharepoint.com"))
                    {
                        return PickerType.OneDrive;
                    }
                    else
                    {
                        return PickerType.SharePoint;
                    }
                }
            }
            return PickerType.LastFile;
        }

        [Category("Behavior")]
        [Description("Path changed")]
        [Browsable(true)]
        public event EventHandler PathChanged;

        [Category("Behavior")]
        [Description("Double Clicked")]
        [Browsable(true)]
        public event EventHandler FileDoubleClicked;

        /// <summary>
        /// The window stays disabled until the picker has finished loading, because the using block
        /// ends only after the await completes.
        /// </summary>
        private async void oneDrive_Click_1(object sender, EventArgs e)
        {
            using (this.DisableWindow())
            {
                await EnablePicker(this.oneDrive);
            }
        }
        /// <summary>
        /// Every picker gets the same list. The first enumerator is the one used to create new
        /// items.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(false)]
        public List<IFileEnumerator> FileEnumerators
        {
            get => this.GetFromFirstPicker(picker => picker?.FileEnumerators);

            set 
                => this.SetForAllPickers( picker => picker.FileEnumerators = value);
        }

        /// <summary>
        /// The order matters. All pickers are hidden, the target is shown and made current, and the
        /// selection is cleared with PathChanged raised so listeners see an empty selection. Only
        /// then is Init awaited, and the picker's selection is adopted afterward. A null argument
        /// leaves every picker hidden.
        /// </summary>
        private async Task EnablePicker(Control controlToShow)
        {
            IEnumerable<Control> graphs = from Control c in pickers.Controls select c;
            foreach (Control c in graphs)
            {
                c.Visible = false;
            }
            if (controlToShow != null)
            {
                controlToShow.Visible = true;
                if (controlToShow is GraphPicker graphPicker)
                {
                    Telemetry.LogAction($"{nameof(GraphPickersGroup)} {nameof(EnablePicker)} {graphPicker.PickerType}", null, null);
                    this._currentPicker = graphPicker;
                    this._itemSelected = null;
                    PathChanged?.Invoke(this, EventArgs.Empty);
                    await graphPicker.Init();
                    this.ItemSelected = graphPicker.ItemSelected;
                    UpdatePathTextBoxVisible(graphPicker.IsInsideFolder);
                }
            }
        }

        /// <summary>
        /// Set true only after a standard local dialog returns OK, just before the form's
        /// AcceptButton is clicked, so the form can tell where the result came from.
        /// </summary>
        public bool ClosedByWinformDLG { get; private set; }

        private async void sharePoint_Click(object sender, EventArgs e)
        {
            using( this.DisableWindow()) 
            { 
                await EnablePicker(this.sharePoint);
            }
        }

        private async void lastFiles_Click(object sender, EventArgs e)
        {
            using (this.DisableWindow())
            {
                await EnablePicker(this.lastFiles);
            }
        }

        /// <summary>
        /// Pin and folder-depth events are wired on Load, separately from the selection and
        /// double-click events wired in Init.
        /// </summary>
        private void GraphOpen_Load(object sender, EventArgs e)
        {
            foreach (var graphPicker in pickers.Controls.OfType<GraphPicker>())
            {
                graphPicker.PinnedChanged += Picker_PinnedChanged;
                graphPicker.IsInsideFolderChanged += Picker_IsInsideFolderChanged;
            }
        }

        private void Picker_IsInsideFolderChanged(object sender, EventArgs e)
        {
            this.UpdatePathTextBoxVisible(((GraphPicker)sender).IsInsideFolder);
        }

        /// <summary>
        /// The box shows in Save mode when the picker is inside a folder, or when the picker has no
        /// folders and the selection has a path. For example, a folder-less picker with a selected
        /// file shows it, while a folder picker at its root hides it. Showing it raises
        /// VisibleChanged, which rebuilds the target.
        /// </summary>
        private void UpdatePathTextBoxVisible(bool isInsideFolder)
        {
            this.panel1.Visible = this.Mode.IsSave()
                                  && (
                                      isInsideFolder
                                      || !(_currentPicker.HasFolders || string.IsNullOrWhiteSpace(this.ItemSelected?.Path))
                                  );
        }

        /// <summary>
        /// Pinning in one picker makes every other picker refresh through UpdateOnEnable. The
        /// source is excluded because it already shows the change.
        /// </summary>
        private void Picker_PinnedChanged(object sender, EventArgs e)
        {
            using (this.DisableWindow())
            {
                var sourcePicker = (GraphPicker)sender;

                IEnumerable<GraphPicker> pickers =
                    this.pickers.Controls.OfType<GraphPicker>().Where(picker => picker != sourcePicker);

                foreach (GraphPicker picker in pickers)
                {
                    picker.UpdateOnEnable();
                }
            }
        }

        
        /// <summary>
        /// Modes for which IsFileOperation is true go to a standard file dialog. Every other mode
        /// opens the folder browser, which preselects InitialDirectory only when it is local. On OK
        /// the form's AcceptButton is clicked, so the form must have one.
        /// </summary>
        private void local_Click(object sender, EventArgs e)
        {
            DialogResult result;

            if (Mode.IsFileOperation())
                result = Mode.IsSave() ? this.SaveLocal() : this.OpenLocal();
            else
            {
                CommonFolderBrowserDialog dlg = new CommonFolderBrowserDialog() { ShowNewFolderButton = true };
                if (UrlPath.IsLocal(InitialDirectory))
                    dlg.SelectedPath = InitialDirectory;

                result = dlg.ShowDialog(this.FindForm());
                // The chosen folder becomes a Folder item through the first enumerator, so the
                // setter's Folder case applies.
                if (result == DialogResult.OK)
                    ItemSelected = this.
                        FileEnumerators.
                        First().
                        CreateFileInfo(dlg.SelectedPath, TypeFSItem.Folder, null, null, null);
            } 

            if (result == DialogResult.OK)
            {
                this.ClosedByWinformDLG = true;
                this.FindForm().AcceptButton.PerformClick();
            }
        }

        private DialogResult SaveLocal()
        {
            SaveFileDialog dlg = new SaveFileDialog();

            return CommonOpenSaveLocal(dlg);
        }

        private DialogResult OpenLocal()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            return CommonOpenSaveLocal(dlg);
        }

        /// <summary>
        /// FileDialogArgs is applied first, and InitialDirectory is then overridden with an empty
        /// string when the directory does not exist on disk. Open dialogs whose view type is not
        /// Lightbox go through FileOpenHelper; save dialogs and Lightbox use plain ShowDialog. On
        /// OK, the path becomes a Link item and the chosen filter index is written back into the
        /// args.
        /// </summary>
        private DialogResult CommonOpenSaveLocal(System.Windows.Forms.FileDialog dlg)
        {
            this.FileDialogArgs.ApplyTo(dlg);
            dlg.InitialDirectory = Directory.Exists(this.InitialDirectory) ? this.InitialDirectory : "";
            if (!string.IsNullOrWhiteSpace(this.FileName))
                dlg.FileName = this.FileName;

            DialogResult result;

            if (this.FileDialogArgs.DialogViewType != DialogViewTypes.Lightbox &&
                dlg is OpenFileDialog ofd
            ) 
                result = FileOpenHelper.ShowFileOpenWithAppearance.ShowDialog(ofd, this, this.FileDialogArgs.DialogViewType);
            else 
                result = dlg.ShowDialog(this);

            if (result == DialogResult.OK)
            {
                this.ItemSelected =
                    this
                        .FileEnumerators
                        .First()
                        .CreateFileInfo(dlg.FileName, TypeFSItem.Link, 
                                        null, null,null
                        );
                this.FileDialogArgs.FilterIndex = dlg.FilterIndex;
            }

            return result;
        }

        /// <summary>
        /// Asks the current picker whether the item exists; returns false before any picker is
        /// enabled.
        /// </summary>
        public async Task<bool> Exits(IFileInfo pickersGroupItemSelected)
        {
            if (this._currentPicker != null)
            {
                bool exists = await this._currentPicker.Exists(pickersGroupItemSelected);
                return exists;
            }
            return false;
        }

        private void pathText_Leave(object sender, System.EventArgs e)
        {
            PathTextChangedInner();
        }

        /// <summary>
        /// Builds the save target from the typed name. It runs only while the name box is visible
        /// and something is selected, and returns early if the base path or the name is blank.
        /// </summary>
        private void PathTextChangedInner()
        {
            if (!this.panel1.Visible || this.ItemSelected == null)
                return;

            var ItemSelected = this.ItemSelected;
            // In a folder-based picker, the picker's current folder replaces a selected folder as
            // the base.
            if (ItemSelected.Type.IsFolder() && this._currentPicker.HasFolders)
                ItemSelected = _currentPicker.CurrentFolder;

            var path = ItemSelected.Path;
            var filename = pathText.Text;


            if (string.IsNullOrWhiteSpace(path) || string.IsNullOrWhiteSpace(filename))
                return;

            // With no extensions for the filter, DefaultExtension is the only allowed one, if set.
            var allowedExtensions = this
                .GetAllowedExtensions(this.FilterIndex)
                .ToList();
            if (!allowedExtensions.Any() && !string.IsNullOrWhiteSpace(DefaultExtension)) {
            	allowedExtensions.Add(DefaultExtension);
            }

            var fileNameExtension = UrlPath.GetExtension(filename);

            var newExtension = fileNameExtension;
            if (string.IsNullOrWhiteSpace(newExtension))
                // user didn't give an extension
                newExtension = allowedExtensions.FirstOrDefault();

            // A name whose extension matches an allowed entry, ignoring case, keeps it. Otherwise
            // the first allowed extension is used: with docx first, "report" and "report.txt" both
            // become "report.docx". With nothing allowed, the value is null and ChangeExtension
            // drops any extension.
            if (!allowedExtensions.Contains(newExtension, StringComparer.OrdinalIgnoreCase))
                // the extension of the file name doesn't match the filter,
                // thus we take the first allowed extension
                newExtension = allowedExtensions.FirstOrDefault();

            filename = System.IO.Path.ChangeExtension(filename, newExtension);
            this.pathText.Text = filename;
            this.FileName = filename;


            string fileToCreate;
            // A folder base puts the file inside it; a Link base puts it beside the linked file in
            // the same directory. Any other type throws.
            switch (ItemSelected.Type)
            {
                case TypeFSItem.Folder:
                    fileToCreate = UrlPath.Combine(path, filename);
                    break;
                case TypeFSItem.Link:
                    var directoryName = UrlPath.GetDirectoryName(path);
                    fileToCreate = UrlPath.Combine(directoryName, filename);
                    break;
                default:
                    throw new ArgumentException($"{ItemSelected.Type} not expected!");
            }
            var enumerator = this.FileEnumerators.First();

            // The new Link keeps the base item's metadata and name. Assigning it re-enters the
            // setter, which raises PathChanged and runs the Link case.
            this.ItemSelected = enumerator.CreateFileInfo(fileToCreate, TypeFSItem.Link, ItemSelected.Metadata, ItemSelected.Name, null);
        }

        /// <summary>
        /// Showing the name box rebuilds the target from the current text; hiding it makes
        /// PathTextChangedInner return at once.
        /// </summary>
        private void panel1_VisibleChanged(object sender, EventArgs e)
        {
            PathTextChangedInner();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The pickers panel receives only the three GraphPicker instances, which Init's Cast
        /// relies on. Each radio's Click calls EnablePicker, and the name box's Leave and the
        /// panel's VisibleChanged both run PathTextChangedInner. The recent-files radio starts
        /// checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphPickersGroup));
            this.pathText = new System.Windows.Forms.TextBox();
            this.pickers = new System.Windows.Forms.Panel();
            this.oneDrive = new GraphPicker();
            this.lastFiles = new GraphPicker();
            this.sharePoint = new GraphPicker();
            this.panel1 = new System.Windows.Forms.Panel();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.buttons = new ButtonPanel();
            this.btnLocal = new XamlImageButton();
            this.radioSharepoint = new System.Windows.Forms.RadioButton();
            this.radioOnedrive = new System.Windows.Forms.RadioButton();
            this.radioLastFiles = new XamlImageRadioButton();
            this.pickers.SuspendLayout();
            this.panel1.SuspendLayout();
            this.buttons.SuspendLayout();
            this.SuspendLayout();
            // 
            // pathText
            // 
            this.pathText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.pathText, "pathText");
            this.pathText.Name = "pathText";
            this.pathText.Leave += new System.EventHandler(this.pathText_Leave);
            // 
            // pickers
            // 
            this.pickers.Controls.Add(this.oneDrive);
            this.pickers.Controls.Add(this.lastFiles);
            this.pickers.Controls.Add(this.sharePoint);
            resources.ApplyResources(this.pickers, "pickers");
            this.pickers.Name = "pickers";
            // 
            // oneDrive
            // 
            resources.ApplyResources(this.oneDrive, "oneDrive");
            this.oneDrive.Filter = null;
            this.oneDrive.Name = "oneDrive";
            this.oneDrive.PickerType = PickerType.OneDrive;
            // 
            // lastFiles
            // 
            resources.ApplyResources(this.lastFiles, "lastFiles");
            this.lastFiles.Filter = null;
            this.lastFiles.Name = "lastFiles";
            this.lastFiles.PickerType = PickerType.LastFile;
            this.lastFiles.ShowItemPath = true;
            // 
            // sharePoint
            // 
            resources.ApplyResources(this.sharePoint, "sharePoint");
            this.sharePoint.Filter = null;
            this.sharePoint.Name = "sharePoint";
            this.sharePoint.PickerType = PickerType.SharePoint;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.pathText);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.panel1.VisibleChanged += new System.EventHandler(this.panel1_VisibleChanged);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.imageList1, "imageList1");
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // buttons
            // 
            this.buttons.Controls.Add(this.btnLocal);
            this.buttons.Controls.Add(this.radioSharepoint);
            this.buttons.Controls.Add(this.radioOnedrive);
            this.buttons.Controls.Add(this.radioLastFiles);
            resources.ApplyResources(this.buttons, "buttons");
            this.buttons.Name = "buttons";
            // 
            // btnLocal
            // 
            this.btnLocal.AutoEllipsis = true;
            resources.ApplyResources(this.btnLocal, "btnLocal");
            this.btnLocal.FlatAppearance.BorderSize = 0;
            this.btnLocal.Name = "btnLocal";
            this.btnLocal.OverwriteImageSize = new System.Drawing.Size(24, 24);
            this.btnLocal.UseVisualStyleBackColor = true;
            this.btnLocal.XamlImageDefinition = Resources.OpenFile;
            this.btnLocal.Click += new System.EventHandler(this.local_Click);
            // 
            // radioSharepoint
            // 
            resources.ApplyResources(this.radioSharepoint, "radioSharepoint");
            this.radioSharepoint.FlatAppearance.BorderSize = 0;
            this.radioSharepoint.ImageList = this.imageList1;
            this.radioSharepoint.Name = "radioSharepoint";
            this.radioSharepoint.UseVisualStyleBackColor = true;
            this.radioSharepoint.Click += new System.EventHandler(this.sharePoint_Click);
            // 
            // radioOnedrive
            // 
            resources.ApplyResources(this.radioOnedrive, "radioOnedrive");
            this.radioOnedrive.FlatAppearance.BorderSize = 0;
            this.radioOnedrive.ImageList = this.imageList1;
            this.radioOnedrive.Name = "radioOnedrive";
            this.radioOnedrive.UseVisualStyleBackColor = true;
            this.radioOnedrive.Click += new System.EventHandler(this.oneDrive_Click_1);
            // 
            // radioLastFiles
            // 
            resources.ApplyResources(this.radioLastFiles, "radioLastFiles");
            this.radioLastFiles.Checked = true;
            this.radioLastFiles.FlatAppearance.BorderSize = 0;
            this.radioLastFiles.Name = "radioLastFiles";
            this.radioLastFiles.OverwriteImageSize = new System.Drawing.Size(24, 24);
            this.radioLastFiles.TabStop = true;
            this.radioLastFiles.UseVisualStyleBackColor = true;
            this.radioLastFiles.XamlImageDefinition = Resources.recent;
            this.radioLastFiles.Click += new System.EventHandler(this.lastFiles_Click);
            // 
            // GraphPickersGroup
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pickers);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttons);
            this.Name = "GraphPickersGroup";
            this.Load += new System.EventHandler(this.GraphOpen_Load);
            this.pickers.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.buttons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// Every method returns or does nothing on a null list. Items match by exact, case-sensitive
    /// comparison of Filename with the path.
    /// </summary>
    internal static class MRUExtensions
    {

        public static bool IsPinned(
            this IMRUList list,
            string filename
        )
        {
            if (list == null) return false;
            return list.Items.Any(item => item.Pinned && item.Filename == filename);
        }

        public static bool IsPinned(
            this IMRUList list,
            IFileInfo fs
        )
        {
            if (list == null) return false;
            return list.Items.Any(item => item.Pinned && item.Filename == fs.Path);
        }

        /// <summary>
        /// Pin removes the path and re-adds it, passing true to AddFile; UnPin does the same but
        /// passes false.
        /// </summary>
        public static void Pin(
            this IMRUList list,
            IFileInfo fs
        )
        {
            if (list == null) return;
            list.RemoveFile(fs.Path, false);
            list.AddFile(fs.Path, true);
        }
        public static void UnPin(
            this IMRUList list,
            IFileInfo fs
        )
        {
            if (list == null) return;

            list.RemoveFile(fs.Path, true);
            list.AddFile(fs.Path, false);
        }
    }
    /// <summary>
    /// IsFolderOperation covers every mode except Open and FileOpen, so Save counts as a folder
    /// operation, and CanAddFolder is true for every mode except those two.
    /// </summary>
    static class PickerModeExtensions
    {

        public static bool IsSave(this PickerMode mode) => mode == PickerMode.Save;
        public static bool IsOpen(this PickerMode mode) => mode == PickerMode.Open;
        public static bool CanAddFolder(this PickerMode mode) => mode.IsSave() || mode.IsFolderOperation();

        public static bool IsFileOperation(this PickerMode mode) => mode == PickerMode.FileOpen || mode == PickerMode.Open;
        public static bool IsFolderOperation(this PickerMode mode) => !mode.IsFileOperation();

    }
    /// <summary>
    /// Lazily looks up two localized strings from the UI_Resources resource set of this assembly.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class UI_Resources
    {

        /// <summary>
        /// Created on first use of ResourceManager and reused from then on.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Null until set; a null culture makes GetString use the current UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal UI_Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BriveVik.Common.Controls.FileDialogs.UI.UI_Resources", typeof(UI_Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Modified.
        /// </summary>
        internal static string FileModified
        {
            get
            {
                return ResourceManager.GetString("FileModified", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pinned.
        /// </summary>
        internal static string Pinned
        {
            get
            {
                return ResourceManager.GetString("Pinned", resourceCulture);
            }
        }
    }
}
