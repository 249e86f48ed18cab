/*
 * Shows the items of one file provider as tiles in a ListView and lets the user browse folders, go
 * up, create folders and pin or unpin recent files. Callers set PickerType, FileEnumerators, Mode,
 * InitialDirectory and FileName, then call Init, which picks the enumerator whose TypeName matches
 * PickerType, chooses the start folder and preselects a matching item. FillListView is the shared
 * refresh used by Init, double-click navigation, the up button, folder creation and pinning. It
 * shows loading, error or no-items labels on one message panel and ends by setting ItemSelected to
 * CurrentFolder, which raises ItemSelectedChanged.
 */
using BriveVik.Common.Graphics;
using BriveVik.Common.IO;
using BriveVik.Common.IO.FileProviders;
using BriveVik.Common.IO.FileProviders.Exceptions;
using BriveVik.Common.Logging;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;
using BriveVik.Theming.Winforms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Resources = BriveVik.Common.Controls.FileDialogs.Properties.Resources;

namespace BriveVik.Common.Controls.FileDialogs.UI;

using Font = System.Drawing.Font;
using TraceHelper = BriveVik.Common.Logging.TraceHelper;

[SuppressMessage("Style", "IDE0079:Unnötige Unterdrückung entfernen", Justification = "<Ausstehend>")]
[SuppressMessage("Style", "H037:Trailing comma can be removed", Justification = "can safely be removed", Scope = "member")]
public partial class GraphPicker : UserControl
{
	/// <summary>
	/// Chosen in Init from FileEnumerators; until Init succeeds it is null, so HasFolders, Exists
	/// and FillListView depend on Init having run first.
	/// </summary>
	private IFileEnumerator _enumerateFiles = null!;
	/// <summary>
	/// Set at the start of Init and cleared again if Init throws, so a failed Init can be retried;
	/// while set, PickerType can no longer change.
	/// </summary>
	private bool _isInitialized;
	private PickerType _pickerType;
	/// <summary>
	/// Made from the list's font family at 12 points and applied to every item built in
	/// FillListView; disposed in Dispose.
	/// </summary>
	private readonly Font _fontBig;
	/// <summary>
	/// True while a double-click or up navigation refreshes the list; ClickIsNotValid rejects
	/// clicks during that time.
	/// </summary>
	private bool Locked { get; set; }
	/// <summary>
	/// Used by up_click to trim trailing slashes of either kind from the parent path.
	/// </summary>
	public static readonly char[] Separators = [Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar];

	public GraphPicker()
	{
		InitializeComponent();
		// One scale factor is applied to both image lists and the list view so icons and tiles
		// follow display scaling.
		var factor = this.GetAutoScaleFactor();
		imageListSmall.ScaleImageList(factor);
		imageListLarge.ScaleImageList(factor);
		listView1.ScaleControl(factor);
		_fontBig = new Font(listView1.Font.FontFamily, 12);
		// Stays hidden until FillListView finds that CurrentFolder is a Folder.
		addFolderButton.Visible = false;
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public bool HasFolders => _enumerateFiles.HasFolders;

	/// <summary>SharePoint instead OneDrive</summary>
	[Category("Behavior")]
	[Description("SharePoint instead OneDrive")]
	[Browsable(true)]
	public PickerType PickerType
	{
		get => _pickerType;
		set
		{
			// The enumerator is picked from this value in Init, so changing it afterwards is
			// refused.
			if (_isInitialized)
				throw new InvalidOperationException("Already initialized!");

			_pickerType = value;
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public IFileInfo ItemSelected
	{
		get => _itemSelected;
		private set
		{
			_itemSelected = value;
			// Raises ItemSelectedChanged on every assignment, even when the same item is set
			// again.
			ItemSelectedChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Set by FilterIndex changes and UpdateOnEnable; the next Init call refills the list once and
	/// clears it.
	/// </summary>
	private bool _updateOnEnable;
	private bool _isInsideFolder;
	/// <summary>
	/// One-based index into the Filter pairs; 1 selects the first pair.
	/// </summary>
	private int _filterIndex = 1;
	private IFileInfo _itemSelected = null!;

	/// <remarks>Example: Office document files (*.DOCX; *.XLSX)|*.DOCX;*.XLSX|All files (*.*)|*.*</remarks>
	[Category("Behavior")]
	[Description("Filter")]
	[Browsable(true)]
	public string? Filter { get; set; }

	internal bool IsInsideFolder
	{
		get => _isInsideFolder;
		set
		{
			// The event fires only on a real change.
			if (_isInsideFolder != value)
			{
				_isInsideFolder = value;
				IsInsideFolderChanged?.Invoke(this, EventArgs.Empty);
			}
		}
	}

	internal event EventHandler? IsInsideFolderChanged;

	/// <summary>Pinned Files changed</summary>
	[Category("Behavior")]
	[Description("Pinned Files changed")]
	public event EventHandler? PinnedChanged;

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	[DefaultValue(false)]
	public List<IFileEnumerator> FileEnumerators { get; set; } = null!;

	/// <summary>
	/// The first call does the full setup; later calls refill only when _updateOnEnable is set, for
	/// example after FilterIndex changes from 1 to 2, and then clear the flag.
	/// </summary>
	public async Task Init()
	{
		if (_isInitialized)
		{
			if (_updateOnEnable)
			{
				_updateOnEnable = false;
				await FillListView();
			}
			return;
		}

		_isInitialized = true;
		try
		{
			ShowLoading(true);
			try
			{
				// Only when InitialDirectory belongs to this picker's type does it become the
				// start folder; otherwise CurrentFolder stays null and the root is used below.
				var containingFolderType = GraphPickersGroup.TypeFromFolderAndFile(InitialDirectory, FileName);

				// By default the item named FileName is preselected; the LastFile case replaces
				// this with a path comparison against InitialDirectory.
				Func<IFileInfo, bool> comparerForItemSelect = (fsFromView) => fsFromView.Name == FileName;

				switch (PickerType)
				{
					case PickerType.SharePoint:

						// Single throws when zero or several enumerators carry this TypeName,
						// which the outer catch turns into the error label.
						_enumerateFiles = FileEnumerators.Single(item => item.TypeName == nameof(PickerType.SharePoint));

						if (containingFolderType == PickerType.SharePoint)
						{
							CurrentFolder = _enumerateFiles.CreateFileInfo(InitialDirectory, TypeFSItem.Folder);
						}
						break;

					case PickerType.OneDrive:

						_enumerateFiles = FileEnumerators.Single(item => item.TypeName == nameof(PickerType.OneDrive));

						if (containingFolderType == PickerType.OneDrive)
						{
							CurrentFolder = _enumerateFiles.CreateFileInfo(InitialDirectory, TypeFSItem.Folder);
						}
						break;

					case PickerType.LastFile:

						comparerForItemSelect = (fsFromView) => fsFromView.Path == InitialDirectory;
						_enumerateFiles = FileEnumerators.Single(item => item.TypeName == nameof(PickerType.LastFile));
						// LastFile hides the whole top bar with the folder path, copy, up and
						// add-folder buttons.
						panelTop.Visible = false;
						break;
				}

				if (CurrentFolder == null)
				{
					// With no matching start folder, the root "" is used, as a Drive for
					// SharePoint and LastFile and as a Folder for OneDrive.
					CurrentFolder = _enumerateFiles.CreateFileInfo("", (PickerType is PickerType.SharePoint or PickerType.LastFile) ? TypeFSItem.Drive : TypeFSItem.Folder);
				}

				if (Mode.CanAddFolder() == false || !_enumerateFiles.HasFolders)
				{
					// Removing the button from panelTop, not just hiding it, keeps FillListView's
					// later Visible = true from showing it.
					panelTop.Controls.Remove(addFolderButton);
				}

				await FillListView();

				// Selecting the match raises SelectedIndexChanged, which replaces ItemSelected
				// with that item.
				var firstmatch = listView1.Items.Cast<ListViewItem>().FirstOrDefault(item => comparerForItemSelect(LVToFS(item)));

				if (firstmatch != null)
				{
					firstmatch.Selected = true;
					listView1.EnsureVisible(firstmatch.Index);
					listView1.Focus();
				}


				upButton.Visible = _enumerateFiles.HasFolders;
			}
			finally
			{
				ShowLoading(false);
			}
		}
		catch (Exception ex)
		{
			// Runs after the finally block has hidden the panel, so the error label is what stays
			// visible.
			ShowError(true);
			_isInitialized = false;
			ex.TraceAndReportError();
		}
	}

	/// <summary>
	/// All three Show methods share panelMsg: true shows only their own label, while false hides
	/// the whole panel whichever label was shown.
	/// </summary>
	private void ShowLoading(bool value)
	{
		if (value)
		{
			lblMsgLoading.Visible = true;
			lblMsgError.Visible = false;
			lblMsgNoItems.Visible = false;
			panelMsg.Visible = true;
		}
		else
		{
			panelMsg.Visible = false;
		}
	}

	private void ShowError(bool value)
	{
		if (value)
		{
			lblMsgLoading.Visible = false;
			lblMsgError.Visible = true;
			lblMsgNoItems.Visible = false;
			panelMsg.Visible = true;
		}
		else
		{
			panelMsg.Visible = false;
		}
	}

	private void ShowNoItems(bool value)
	{
		if (value)
		{
			lblMsgLoading.Visible = false;
			lblMsgError.Visible = false;
			lblMsgNoItems.Visible = true;
			panelMsg.Visible = true;
		}
		else
		{
			panelMsg.Visible = false;
		}
	}

	[DefaultValue(false)]
	[Browsable(true)]
	public bool ShowItemPath { get; set; }

	[DefaultValue(false)]
	[Browsable(true)]
	public bool ShowGroups { get; set; }

	/// <summary>
	/// Clears the list, asks the enumerator for the items of CurrentFolder.Path, keeps only
	/// non-files in folder modes, adopts the path the enumerator reports, sorts if asked and builds
	/// one tile per item.
	/// </summary>
	private async Task FillListView()
	{
		// Cleared before the try, so after any failure the list stays empty.
		listView1.Items.Clear();

		try
		{
			ShowLoading(true);
			listView1.BeginUpdate();

			try
			{
				string[]? currentFilter = null;

				// Only file operations pass an extension filter; other modes pass null.
				if (Mode.IsFileOperation())
				{
					currentFilter = GetCurrentFilter();
				}

				var (listed, pathUnnormalized) = await _enumerateFiles.GetItems(new FileEnumeratorArgs(this.FindForm().ToIWindow(), currentFilter), CurrentFolder.Path);

				IEnumerable<IFileInfo> folders = listed;

				if (Mode.IsFolderOperation())
				{
					folders = folders.Where(item => item.Type.IsNotFile());
				}

				// A reported path is kept raw for the copy button, shown normalized in
				// labelFolder, and replaces CurrentFolder when it differs, keeping Type and
				// Metadata.
				if (!string.IsNullOrEmpty(pathUnnormalized))
				{
					_pathUnnormalized = pathUnnormalized;
					labelFolder.Text = UrlPath.GetNormalized(pathUnnormalized);
					if (CurrentFolder.Path != pathUnnormalized)
					{
						CurrentFolder = _enumerateFiles.CreateFileInfo(pathUnnormalized, CurrentFolder.Type, CurrentFolder.Metadata);
					}
				}

				if (_enumerateFiles.Sort)
				{
					// Orders by TypeFSItem value first and by name within each type.
					folders = folders.OrderBy(i => i.Type).ThenBy(i => i.Name);
				}

				var itemList = folders.ToList();

				foreach (var item in itemList)
				{
					// The second tile line holds the formatted last-modified date when
					// ShowItemPath is off and metadata has one, the normalized parent directory
					// when ShowItemPath is on, and is empty otherwise.
					string value = "";
					string path2 = UrlPath.GetNormalized(item.Path) ?? "";
					if (!ShowItemPath && item.Metadata != null)
					{
						value = item.Metadata.LastModified == null ? "" : string.Format(UI_Resources.FileModified, item.Metadata.LastModified);
					}
					else if (ShowItemPath)
					{
						value = string.IsNullOrEmpty(item.Path) ? "" : (UrlPath.GetNormalized(UrlPath.GetDirectoryName(item.Path)) ?? "");
					}

					// With UseItemStyleForSubItems off, only the name uses the big font and the
					// sub-item keeps its own style.
					var lv = new ListViewItem([item.Name, value])
					{
						Tag = item,
						ToolTipText = path2,
						Font = _fontBig,
						UseItemStyleForSubItems = false,
					};

					switch (item.Type)
					{

						case TypeFSItem.Folder:
							// "." is the folder icon key added in GraphPicker_Load; drives get no
							// image key.
							lv.ImageKey = ".";
							break;
						case TypeFSItem.File:
							{
								// Icons are keyed by extension, so "report.docx" uses ".docx"; an
								// icon is fetched once per extension and added to both lists, and
								// the key is set even when no icon was found.
								var key = Path.GetExtension(item.Name);
								if (!imageListLarge.Images.ContainsKey(key))
								{
									var iconSource = Factories.Instance.GetIconForFile(item.Name);
									var icon = iconSource?.ToGDI();
									if (icon != null)
									{
										imageListLarge.Images.Add(key, icon);
										imageListSmall.Images.Add(key, icon);
									}
								}
								lv.ImageKey = key;
								break;
							}
					}

					// Groups are created on demand by name, and the list's own ShowGroups is
					// switched on only when the first group is created.
					if (ShowGroups && !string.IsNullOrEmpty(item.Group))
					{
						var group = listView1.Groups.OfType<ListViewGroup>().FirstOrDefault(g => g.Name == item.Group);
						if (group == null)
						{
							//to enable Groups -> "ShowGroups=true"
							listView1.ShowGroups = true;
							group = new ListViewGroup(item.Group, item.Group);
							listView1.Groups.Add(group);
						}
						lv.Group = group;
					}

					listView1.Items.Add(lv);
				}

				// Only a Folder counts as inside; at a drive or root the add-folder button is
				// hidden.
				IsInsideFolder = CurrentFolder.Type == TypeFSItem.Folder;
				addFolderButton.Visible = IsInsideFolder;

				// After every refill listeners see the current folder as the selection until the
				// user picks an item.
				ItemSelected = CurrentFolder;
			}
			finally
			{
				ShowLoading(false);
				listView1.EndUpdate();
				// An empty list shows the no-items label; a catch below can still replace it with
				// the error label.
				if (listView1.Items.Count <= 0)
				{
					ShowNoItems(true);
				}
			}
		}
		catch (FileProviderException ex) when (!_fallbackToRoot)
		{
			var typenew = TypeFSItem.Folder;
			if (PickerType == PickerType.SharePoint)
			{
				typenew = TypeFSItem.Drive;
			}

			var msg = string.Format(BriveVik.Common.Controls.Properties.Resources.GraphPicker_FillListView__0__kann_nicht_geöffnet_werden_, 
				string.IsNullOrEmpty(CurrentFolder.Path) ? "/" : CurrentFolder.Path);

			msg += "\r\n\r\n" + ex.Message;
			TraceHelper.DisplayError(this.ToIWindow(), ex, msg);
			try
			{
				_fallbackToRoot = true;
				CurrentFolder = _enumerateFiles.CreateFileInfo("", typenew);
				await FillListView();
			}
			catch (Exception ex2)
			{
				ex2.TraceAndReportError();
			}
			finally
			{
				_fallbackToRoot = false;
			}
		}
		catch (Exception ex)
		{
			ShowError(true);
			ex.TraceAndReportError();
		}
	}

	/// <summary>
	/// Without Filter every file matches. FilterIndex values of 0 or below count as 1, and the pair
	/// at index idx - 1 supplies the extensions, so with "Docs|*.DOCX|All|*.*" and FilterIndex 2
	/// the second pair's extensions are used; an index past the last pair makes ElementAt throw.
	/// </summary>
	private string[] GetCurrentFilter()
	{
		if (Filter == null)
		{
			return ["*.*"];
		}

		var idx = FilterIndex;

		if (idx <= 0)
		{
			idx = 1;
		}

		var tuple = Filter.SplitFileDialogFilter().ElementAt(idx - 1);

		var filter = tuple.extensions.ToArray();

		return filter;
	}

	/// <summary>
	/// Every item built in FillListView carries its IFileInfo in Tag.
	/// </summary>
	private static IFileInfo LVToFS(ListViewItem lve)
	{
		var fsFromView = (IFileInfo)lve.Tag;
		return fsFromView;
	}

	private void listView1_Resize(object sender, EventArgs e)
	{
		// Setzt die Kachelgröße der ListView dynamisch basierend auf der verfügbaren Breite
		if (listView1.Width > SystemInformation.VerticalScrollBarWidth)
		{
			// Keeps one tile per row: with a width of 600 and a 17-pixel scrollbar the tiles
			// become 583 wide, at unchanged height.
			listView1.TileSize = new System.Drawing.Size(listView1.Width - SystemInformation.VerticalScrollBarWidth, listView1.TileSize.Height);
		}
	}

	/// <summary>
	/// Drives and folders become the new CurrentFolder and are listed, with Locked set during the
	/// refill; files only raise FileDoubleClicked.
	/// </summary>
	private async Task DoubleClickInner(IFileInfo fs)
	{
		switch (fs.Type)
		{
			case TypeFSItem.Drive:
			case TypeFSItem.Folder:
				Locked = true;
				CurrentFolder = _enumerateFiles.CreateFileInfo(fs.Path, fs.Type);

				await FillListView();
				Locked = false;
				break;

			case TypeFSItem.File:
				FileDoubleClicked?.Invoke(this, EventArgs.Empty);
				break;
		}
	}

	private async void up_click(object sender, EventArgs e)
	{
		// At the root (empty path) there is nothing to go up to.
		if (string.IsNullOrEmpty(CurrentFolder?.Path)) return;

		Locked = true;
		var ok = up_inner(out var newFolder, out var typeNewItem);

		if (ok)
		{
			CurrentFolder = _enumerateFiles.CreateFileInfo(newFolder.TrimEnd(Separators), typeNewItem);
			await FillListView();
		}
		Locked = false;
	}

	/// <summary>
	/// The default target is the parent as a Folder. OneDrive refuses a parent with fewer than four
	/// segments. Under "/sites/" a parent with three or fewer segments becomes a Drive, and with
	/// two or fewer it becomes the root; elsewhere a one-segment SharePoint path goes to the root
	/// as a Drive. The result tells whether the target differs from the current path.
	/// </summary>
	private bool up_inner(out string newFolder, out TypeFSItem typeNewItem)
	{
		var oldFolder = CurrentFolder.Path;

		newFolder = CurrentFolder.Path.GetDirectoryName()!;
		typeNewItem = TypeFSItem.Folder;

		switch (this.PickerType)
		{
			case PickerType.OneDrive:

				var segmentsone = newFolder.GetSegments();
				if (segmentsone.Length < 4)
				{
					newFolder = oldFolder;
				}
				break;

			case PickerType.SharePoint:

				if (newFolder.Contains("/sites/"))
				{
					var segmentsp = newFolder.GetSegments();
					if (segmentsp.Length - 1 <= 2)
					{
						typeNewItem = TypeFSItem.Drive;// Event Drive
					}
					
					if (segmentsp.Length <= 2)
					{
						newFolder = "";
					}
				}
				else
				{
					var segmentsp = oldFolder.GetSegments();
					if (segmentsp.Length == 1)
					{
						typeNewItem = TypeFSItem.Drive;// Event Drive

						newFolder = "";
					}
				}
				break;
		}

		return oldFolder != newFolder;
	}

	private void listView1_SelectedIndexChanged(object sender, EventArgs e)
	{
		// MultiSelect is off, so only the first selected item matters; an empty selection sets
		// ItemSelected to null.
		var lv = listView1.SelectedItems.Cast<ListViewItem>().ToList();

		if (lv.Any())
		{
			var fs = (IFileInfo)lv.First().Tag;
			ItemSelected = fs;
		}
		else
		{
			ItemSelected = null!;
		}
	}

	/// <summary>Path changed</summary>
	[Category("Behavior")]
	[Description("Path changed")]
	[Browsable(true)]
	public event EventHandler? ItemSelectedChanged;

	/// <summary>Double Clicked</summary>
	[Category("Behavior")]
	[Description("Double Clicked")]
	[Browsable(true)]
	public event EventHandler? FileDoubleClicked;

	/// <summary>
	/// Right-clicks open the context menu; in open mode a single left click acts like a
	/// double-click.
	/// </summary>
	private void listView1_MouseClick(object sender, MouseEventArgs e)
	{
		if (CheckForContext(e))
		{
			return;
		}

		if (Mode.IsOpen())
		{
			listView1_MouseDoubleClick(sender, e);
		}
	}

	private bool CheckForContext(MouseEventArgs e)
	{
		var handledByMe = false;

		if (e.Button == MouseButtons.Right)
		{
			// contextMenu.Tag holds the hit item, which is null over empty space, and
			// contextMenu_Opening cancels the menu in that case.
			var lvhit = listView1.HitTest(e.X, e.Y);

			if (lvhit == null)
				return false;

			contextMenu.Tag = lvhit.Item;
			contextMenu.Show(listView1, e.X, e.Y);
			handledByMe = true;
		}

		return handledByMe;
	}

	private void InvertIsPinned(IFileInfo lvToFs)
	{
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	[DefaultValue(false)]
	public PickerMode Mode { get; set; }

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	[DefaultValue(null)]
	public string? InitialDirectory { get; set; }

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	[DefaultValue(null)]
	public string? FileName { get; set; }

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	[DefaultValue(-1)]
	public int FilterIndex
	{
		// A changed index only flags a refresh; the list refills on the next Init call.
		get => _filterIndex;
		set
		{
			if (value != _filterIndex)
			{
				_filterIndex = value;
				_updateOnEnable = true;
			}
		}
	}

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public FileDialogArgs FileDialogArgs { get; set; }= null!;

	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Browsable(false)]
	public IFileInfo CurrentFolder { get; private set; }= null!;
	
	/// <summary>
	/// Last raw path reported by the enumerator, copied to the clipboard by copyButton.
	/// </summary>
	private string? _pathUnnormalized;
	private bool _fallbackToRoot;

	/// <summary>
	/// Outside design mode, builds the folder icon "." and the ".empx"/".empxs" icons at each image
	/// list's size against BackColor, then tiles a plain BackColor bitmap behind the list.
	/// </summary>
	private void GraphPicker_Load(object sender, EventArgs e)
	{
		if (!this.DesignMode)
		{

			var composedBitmap = XamlImageCache.Instance.GetBitmap(Resources.folder_open, imageListLarge.ImageSize.FromGDI(), this.BackColor.FromGDI());

			if (composedBitmap != null)
			{
				imageListLarge.Images.Add(".", composedBitmap.ToGDI());
			}

			composedBitmap = XamlImageCache.Instance.GetBitmap(Resources.folder_open, imageListSmall.ImageSize.FromGDI(), this.BackColor.FromGDI());

			if (composedBitmap != null)
			{
				imageListSmall.Images.Add(".", composedBitmap.ToGDI());
			}

			composedBitmap = XamlImageCache.Instance.GetBitmap(Resources.EMPX, imageListLarge.ImageSize.FromGDI(), this.BackColor.FromGDI());

			if (composedBitmap != null)
			{
				imageListLarge.Images.Add(".empx", composedBitmap.ToGDI());
				imageListLarge.Images.Add(".empxs", composedBitmap.ToGDI());
			}

			composedBitmap = XamlImageCache.Instance.GetBitmap(Resources.EMPX, imageListSmall.ImageSize.FromGDI(), this.BackColor.FromGDI());

			if (composedBitmap != null)
			{
				imageListSmall.Images.Add(".empx", composedBitmap.ToGDI());
				imageListSmall.Images.Add(".empxs", composedBitmap.ToGDI());
			}

			var bitmap = new Bitmap(50, 50, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

			using (var g = System.Drawing.Graphics.FromImage(bitmap))
			{
				g.Clear(this.BackColor);
			}

			listView1.BackgroundImage = bitmap;
			listView1.BackgroundImageTiled = true;

			var previewFactor = this.GetAutoScaleFactor();
			// A 16 by 16 folder icon scaled by the same factor used in the constructor.
			addFolderButton.Image = XamlImageCache.Instance.GetBitmap(Resources.folder_open, new BriveVik.Drawing.Size(16, 16).Scale(previewFactor.FromGDI()), addFolderButton.BackColor.FromGDI()).ToGDI();
		}
	}

	private void GraphPicker_Resize(object sender, EventArgs e)
	{
		Refresh();
	}

	/// <summary>
	/// Asks the enumerator whether the item's path exists, using the current filter.
	/// </summary>
	public async Task<bool> Exists(IFileInfo pickersGroupItemSelected)
	{
		var result = await _enumerateFiles.Exists(new FileEnumeratorArgs(this.ToIWindow(), GetCurrentFilter()), pickersGroupItemSelected.Path);

		return result;
	}

	/// <summary>
	/// The new folder is created inside the folder current when the button was clicked and the list
	/// is refilled; a cancelled name dialog changes nothing.
	/// </summary>
	private async void addFolderButton_Click(object sender, EventArgs e)
	{
		var currentFolderReminder = CurrentFolder;
		var folderReminder = currentFolderReminder.Path;

		var (result, newFolder) = EnterFolderName.PickNewName(this);

		if (result == DialogResult.OK)
		{
			await _enumerateFiles.CreateFolder(folderReminder, newFolder, this.FindForm().ToIWindow());
			await FillListView();
		}
	}

	public void UpdateOnEnable()
	{
		_updateOnEnable = true;
	}

	private bool ClickIsNotValid(MouseEventArgs e)
	{
		// Only left clicks with a selected item count, and none while Locked is set.
		if (e.Button != MouseButtons.Left || Locked || listView1.SelectedItems.Count <= 0) return true;
		return false;
	}


	private async void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
	{
		if (ClickIsNotValid(e)) return;

		// The window stays disabled until navigation or the FileDoubleClicked handlers finish.
		using (this.DisableWindow())
		{

			var lvi = (ListViewItem)listView1.SelectedItems[0];

			var fs = (IFileInfo)lvi.Tag;

			await DoubleClickInner(fs);
		}
	}


	private void contextMenu_Opening(object sender, CancelEventArgs e)
	{
		var item = (ListViewItem?)contextMenu.Tag;

		if(item == null)
		{
			e.Cancel = true;
			return;
		}

		var mruEnable = this.FileDialogArgs.MRUList != null;
		var isPinned = this.FileDialogArgs.MRUList?.IsPinned((IFileInfo)item.Tag) == true;

		// Each item's Tag mirrors its Visible flag; both items need the LastFile picker and an MRU
		// list, and the pin state chooses which one shows.
		toolPin.Tag = toolPin.Visible = !isPinned && 
			this.PickerType == PickerType.LastFile &&
			mruEnable;

		toolUnpin.Tag = toolUnpin.Visible = isPinned &&
			this.PickerType == PickerType.LastFile && 
			mruEnable;

		// The menu is cancelled when no item has Tag true, that is, when neither pin nor unpin
		// applies.
		e.Cancel = !contextMenu.GetAllItemsRecursive().Where(i => i.Tag is bool && (bool)i.Tag).Any();
	}

	private void toolPin_Click(object sender, EventArgs e)
	{
		var item = (ListViewItem?)contextMenu.Tag;

		if (item == null)
		{
			return;
		}

		// After pinning, a refill is started so the list reflects the new MRU state.
		this.FileDialogArgs.MRUList.Pin((IFileInfo)item.Tag);

		FillListView();
	}

	private void toolUnpin_Click(object sender, EventArgs e)
	{
		var item = (ListViewItem?)contextMenu.Tag;

		if (item == null)
		{
			return;
		}

		// Same as pinning: unpin the entry, then start a refill.
		this.FileDialogArgs.MRUList.UnPin((IFileInfo)item.Tag);

		FillListView();
	}

	private void copyButton_Click(object sender, EventArgs e)
	{
		if(!string.IsNullOrEmpty(_pathUnnormalized))
		Clipboard.SetText(_pathUnnormalized);
	}

	/// <summary>
	/// Gives the context menu the themed toolstrip renderer; other controls are ignored.
	/// </summary>
	private static void ApplyTheme(Control c, ApplyColorSchemeArgs e)
	{
		if (c is not GraphPicker ctl)
			return;

		var scheme = ThemedToolstripRenderer.Instance(ToolstripModes.Tools);
		ToolstripHelper.ApplyRenderer(scheme, ctl.contextMenu);
	}

	private static void ApplyThemeComplete(Control c, ApplyColorSchemeArgs e)
	{
		if (c is not GraphPicker ctl)
			return;
		// Matches the read-only folder box to the scheme's form background.
		ctl.labelFolder.BackColor = e.ColorScheme.Form.Default.Background;
	}

	/// <summary>
	/// Registers both theming handlers once for the GraphPicker type.
	/// </summary>
	static GraphPicker()
	{
		AmbientColorTheming.SetCustomTheming(typeof(GraphPicker), ApplyTheme);
		AmbientColorTheming.SetCustomThemingCompletedHandler(typeof(GraphPicker), ApplyThemeComplete);
	}
}
