/*
 * Edits a list of styles: the list box holds the style objects, and whatever is selected there is
 * turned into edit objects and shown together in the property grid. Each listed style reports its
 * property changes through PropertyChanged, which marks the editor modified, repositions renamed
 * entries and is passed on as StylePropertyChanged. Creating, duplicating, deleting and pasting
 * are switched on per button and involve the owner through events that supply a new style, veto a
 * deletion or follow a copy. Services asked for by the grid are routed through the editor: first
 * EditServiceProvider, then menu commands merged from the selection, then the grid itself.
 * EditServiceProvider has to be set before the list is filled.
 */
using BriveVik.Common.CommandSupport;
using BriveVik.Common.ComponentModel.Design;
using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.HighDPI;
using BriveVik.Common.Controls.PropertyEditors;
using BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridInternals;
using BriveVik.Common.Controls.Toolstrips.XamlImageItems;
using BriveVik.Common.Interfaces;
using BriveVik.Common.Logging;
using BriveVik.Common.Serialization;
using BriveVik.Common.UIServices;
using BriveVik.Common.Xml;
using BriveVik.Maps.Layout.Styles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IPropertyGrid = BriveVik.Common.UIServices.IPropertyGrid;
namespace BriveVik.Maps.Layout.Styles.UI {
  [System.ComponentModel.ToolboxItem(false)]
  public partial class StylesEditor : System.Windows.Forms.UserControl, ICommitablePage, IMinimumSizeEx {
    #region Constructor

    public StylesEditor() {
      InitializeComponent();
      // Hides the copy and paste buttons; callers turn them back on through AllowCopyPaste.
      AllowCopyPaste = false;

      // Limits the list's height to 15 rows of its item height, so longer lists have to scroll.
      listBox1.MaximumSize = new Size(2048, listBox1.ItemHeight * 15);

      // Service Provider setzen...
      propertyGrid1.Site = new StylesEditorSite(propertyGrid1.Site, this);
    }

    public StylesEditor(IServiceProvider serviceProvider)
      : this() {
      // The provider must be stored before any style is listed, because Init asserts it and
      // GetEditedStyle hands it to every edit surrogate.
      InitEditServiceProvider(serviceProvider);
    }

    /// <summary>Ermöglicht das Setzen des EditServiceProviders, bevor der Control erzeugt wird</summary>
    public static StylesEditor CreateStylesEditor(IServiceProvider serviceProvider) {
      // A provider may hand out a prepared StylesEditor; a new one is built only when it offers
      // none. Both paths end with the provider stored as EditServiceProvider.
      var ed = serviceProvider.GetService<StylesEditor>();

      if (ed != null) {
        ed.InitEditServiceProvider(serviceProvider);
        return ed;
      }

      return new StylesEditor(serviceProvider);
    }

    protected override void OnLoad(EventArgs e) {
      base.OnLoad(e);
      // Categories exist only once the grid shows objects, so the collapse hook also runs after
      // load, not only on selection changes.
      AutoCollapseCategories();
    }


    public IServiceProvider EditServiceProvider { get; private set; }

    void InitEditServiceProvider(IServiceProvider editServiceProvider) {
      // Meant to run once, before Init fills the list; the assertion reports a second call or a
      // non-empty list.
      TraceHelper.Assert(EditServiceProvider == null && listBox1.Items.Count == 0, "Sollte nur zur Initialisierung gesetzt werden.");
      EditServiceProvider = editServiceProvider;
    }

    protected override object GetService(Type serviceType) {
      // The edit provider is asked first, so it can replace even the menu command service and the
      // grid returned below; a null provider falls through.
      var ep = EditServiceProvider?.GetService(serviceType);
      if (ep != null) return ep;

      // Umbiegen des Verbhandlings auf die Commands der markierten Items
      if (serviceType == typeof(IMenuCommandService)) {
        // Built anew on every request so the verbs match the current selection.
        return GetMenuCommandService();
      }

      if (serviceType == typeof(IPropertyGrid)) {
        // Lets editors reached through the grid's site find the grid itself.
        return propertyGrid1;
      }

      return base.GetService(serviceType);
    }
    #endregion



    #region IMenuCommandService zum Auswählen es ausgewählen Stils

    /// <summary>
    /// Merges edit commands by Name across all selected edit objects that implement IEditCommands:
    /// two selected styles each offering a command named "Reset" yield one MultiCommand "Reset"
    /// holding both. Objects without the interface add nothing; an empty selection gives an empty
    /// list.
    /// </summary>
    private IEnumerable<Command> GetCommandsForSelection(IServiceProvider serviceProvider) {
      var cmds = new Dictionary<string, MultiCommand>();

      foreach (var item in SelectedEditedStyles) {
        var provider = item as IEditCommands;
        if (provider == null) continue;

        var srcItems = provider.GetEditCommands(serviceProvider);
        foreach (var item1 in srcItems) {
          // Update ist notwendig, da manche Commands keinen CommandItem im Graphen haben
          item1.Update(this);

          // The first command of a name creates its group; later ones join it.
          if (!cmds.ContainsKey(item1.Name))
            cmds.Add(item1.Name, new MultiCommand { Name = item1.Name });

          cmds[item1.Name].Add(item1);
        }
      }

      return cmds.Values;
    }

    private IMenuCommandService GetMenuCommandService() {
      // The temporary site lets command handlers resolve services through this editor before the
      // editor's own site.
      var site = new StylesEditorSite(Site, this);
      var commands = GetCommandsForSelection(site);

      // Only commands still visible after their Update become verbs.
      return new CommandsAsVerbs(commands.Where(c => c.Visible), site);
    }
    #endregion



    public override Size GetPreferredSize(Size proposedSize) {
      if (AutoSize) return AutoSizeHelper.GetPreferredAutoSize(this);
      return PreferredSizeCalculations.CalcPreferredSizeFromChilds(this, proposedSize);
    }

    Size IMinimumSizeEx.GetScrollFreeMinimumSize() {
      return PreferredSizeCalculations.CalcScrollFreeMinimumSizeFromChilds(this);
    }

    protected override void OnAutoSizeChanged(EventArgs e) {
      base.OnAutoSizeChanged(e);
      AutoSizeHelper.HandleAutoSizeChanged(this);
    }

    #region Propeties
    public IEnumerable<IStyle> EditedStyles {
      get {
        // Reflects the list as it stands, including styles the user added, deleted or reordered;
        // setting replaces the whole list through Init.
        return listBox1.Items.OfType<IStyle>();
      }
      set {
        Init(value);
      }
    }

    [Localizable(true)]
    public string StylesListHeader {
      get { return splitContainer1.Title1; }
      set { splitContainer1.Title1 = value; }
    }

    [Localizable(true)]
    public string StylePropertiesHeader {
      get { return splitContainer1.Title2; }
      set { splitContainer1.Title2 = value; }
    }

    [DefaultValue(true)]
    public bool MaintainStyleOrder {
      // Inverts the list's Sorted flag: keeping the order means no alphabetic sorting.
      get { return !listBox1.Sorted; }
      set { listBox1.Sorted = !value; }
    }

    [DefaultValue(false)]
    public bool AllowReorder {
      get { return listBox1.AllowDrop; }
      // MouseMove and DragDrop check this flag as well.
      set { listBox1.AllowDrop = value; }
    }

    [DefaultValue(false)]
    public bool AllowCreateNew {
      get { return toolStripButtonNew.Available; }
      set { toolStripButtonNew.Available = value; }
    }


    [DefaultValue(false)]
    public bool AllowDuplicate {
      get { return toolStripButtonDuplicate.Available; }
      set { toolStripButtonDuplicate.Available = value; }
    }

    [DefaultValue(false)]
    public bool AllowDelete {
      get { return toolStripButtonDelete.Available; }
      set { toolStripButtonDelete.Available = value; }
    }

    [DefaultValue(false)]
    public bool AllowCopyPaste {
      get { return toolStripButtonCopy.Available; }
      set {
        // Copy and paste are switched together because paste reads the clipboard format that copy
        // writes.
        toolStripButtonCopy.Available = value;
        toolStripButtonPaste.Available = value;
      }
    }
    #endregion

    #region Austausch von Styles

    /// <summary>
    /// Styles added here, by New, by Duplicate or by Paste are subscribed to PropertyChanged, and
    /// Dispose unsubscribes every listed item.
    /// </summary>
    protected void Init(IEnumerable<IStyle> editedStyles) {
      // Old styles are detached before clearing, otherwise they would keep calling
      // etd_LabelChanged after leaving the list.
      foreach (INotifyPropertyChanged oldItem in listBox1.Items) {
        oldItem.PropertyChanged -= etd_LabelChanged;
      }
      listBox1.Items.Clear();
      // Selecting the first item below builds edit surrogates with EditServiceProvider, so it must
      // be set by now.
      TraceHelper.Assert(EditServiceProvider != null);

      foreach (var etd in editedStyles) {
        listBox1.Items.Add(etd);
        etd.PropertyChanged += etd_LabelChanged;
      }
      // Setting index 0 raises SelectedIndexChanged, which loads the first style into the grid; an
      // empty list selects nothing.
      if (listBox1.Items.Count > 0)
        listBox1.SelectedIndex = 0;

      propertyGrid1.RemoveSelectedGridItem();
    }


    /// <summary>
    /// Stelle den ausgewählten Stil in der Liste der Styles
    /// </summary>
    /// <param name="s"></param>
    public void SelectStyle(IStyle s) {
      // Clearing first leaves the match as the only selected style; matching is by reference, and
      // if s is not listed nothing stays selected.
      listBox1.ClearSelected();

      for (int i = 0; i < listBox1.Items.Count; ++i) {
        if (s == listBox1.Items[i]) {
          listBox1.SelectedItem = listBox1.Items[i];
        }
      }
    }
    #endregion


    protected override void Dispose(bool disposing) {
      // Detaches from every listed style so styles that outlive the editor stop holding references
      // to it.
      foreach (INotifyPropertyChanged item in listBox1.Items) {
        item.PropertyChanged -= etd_LabelChanged;
      }

      if (disposing && (components != null)) {
        components.Dispose();
      }

      // Dropping the subscribers releases the objects that handle commit, creation and deletion.
      CommitChanges = null;
      CreateNewStyleRequest = null;
      StyleDeleteRequest = null;

      base.Dispose(disposing);
    }

    #region StylesEditorSite
    /// <summary>
    /// Forwards every ISite member to the wrapped site, tolerating a null one, but sends service
    /// requests to the editor's GetService first and to the wrapped site only when that returns
    /// null.
    /// </summary>
    private class StylesEditorSite : ISite, IServiceProvider {
      public StylesEditorSite(ISite innerSite, StylesEditor serviceProvider) {
        InnerSite = innerSite;
        ServiceProvider = serviceProvider;
      }

      public ISite InnerSite { get; private set; }

      public StylesEditor ServiceProvider { get; private set; }

      public IComponent Component {
        get { return InnerSite?.Component; }
      }

      public IContainer Container {
        get { return InnerSite?.Container; }
      }

      public bool DesignMode {
        // Without a wrapped site the component counts as not in design mode.
        get { return InnerSite?.DesignMode ?? false; }
      }

      public string Name {
        get { return InnerSite?.Name; }
        set {
          if (InnerSite != null) InnerSite.Name = value;
        }
      }

      public object GetService(Type serviceType) {
        var sp = ServiceProvider?.GetService(serviceType);
        if (sp != null) return sp;

        return InnerSite?.GetService(serviceType);
      }
    }
    #endregion

    #region StylePropertyChanged
    public class StylePropertyChangedEventArgs : PropertyChangedEventArgs {
      public IStyle Style;

      public StylePropertyChangedEventArgs(string propertyName, IStyle style)
        : base(propertyName) {
        Style = style;
      }
    }

    /// <summary>Meldet Änderungen einer Eigenschaft des angegebenen Darstellungsstil-Objektes</summary>
    public event EventHandler<StylePropertyChangedEventArgs> StylePropertyChanged;

    /// <summary>
    /// Handles PropertyChanged of every listed style: marks the editor modified, forwards the
    /// change, and on a rename refreshes the entry's text and position.
    /// </summary>
    private void etd_LabelChanged(object sender, PropertyChangedEventArgs e) {
      SetModifiedSinceCommit(true);
      // A sender that is not an IStyle is still forwarded, with Style set to null.
      if (StylePropertyChanged != null) StylePropertyChanged(this, new StylePropertyChangedEventArgs(e.PropertyName, sender as IStyle));

      if (e.PropertyName != nameof(IStyle.Name)) return;
      var item = sender as IStyle;
      if (item == null) return;

      // Remembered so the grid is reloaded afterwards only if the remove and re-add changed how
      // many entries are selected.
      var slctCnt = listBox1.SelectedIndices.Count;
      // Suppresses listBox1_SelectedIndexChanged while the entry is removed and re-added, so the
      // grid is not reloaded with a passing selection.
      _ignoreSelectedIndexChanged++;

      try {

        // Matchendes Item finden bzw carrend setzen
        for (int i = 0; i < listBox1.Items.Count; ++i) {
          if (listBox1.Items[i] == item) {
            var srcItem = listBox1.Items[i];
            var srcSlctd = listBox1.SelectedIndices.Contains(i);

            // Removing and re-adding makes the list show the new name; in a sorted list Add
            // returns the new alphabetical index, e.g. with Beta, Gamma listed, renaming Gamma to
            // Alpha removes index 1 and Add returns 0. Unsorted lists get the entry back at index
            // i.
            listBox1.Items.RemoveAt(i);
            var ni = i;
            if (listBox1.Sorted) ni = listBox1.Items.Add(srcItem);
            else listBox1.Items.Insert(i, srcItem);

            // An unselected entry stays unselected; a selected one is reselected at its new index
            // ni.
            if (!srcSlctd) break;
            listBox1.SetSelected(ni, true);

            break;
          }
        }
      }
      finally {
        _ignoreSelectedIndexChanged--;
        // When the selection count differs, the suppressed handler runs once now so the grid
        // matches the list.
        if (slctCnt != listBox1.SelectedIndices.Count)
          listBox1_SelectedIndexChanged(listBox1, EventArgs.Empty);
      }
    }
    #endregion



    /// <summary>Versteckt das Panel mit der Liste der Styles</summary>
    /// <param name="bOnlyIfUnique">Nur dann verstecken, wenn nur eind Style bearbeitet wird</param>
    public bool HideSelectionPanel(bool bOnlyIfUnique) {
      // Style-Auswahl ist nur dann sinnvoll, wenn mehrere Stile zur Auswahl stehen...
      if (listBox1.Items.Count > 1 & bOnlyIfUnique) return false;

      // Listbox-Spalte verstecken
      splitContainer1.SplitState = SplitState.MinimizePanel1;

      // Collapses the list panel and removes splitter bars and border, leaving only the grid
      // visible.
      splitContainer1.Panel1Collapsed = true;
      splitContainer1.SplitBarsVisible = false;
      splitContainer1.BorderStyle = BorderStyle.None;

      // im Zweifel alle selektieren...
      for (int i = 0; i < listBox1.Items.Count; ++i) {
        // With the list hidden nothing can be chosen, so every style is selected and shown in the
        // grid; each SetSelected raises SelectedIndexChanged.
        listBox1.SetSelected(i, true);
      }

      // False is returned only when more than one style is listed and bOnlyIfUnique is set.
      return true;
    }

    #region Commit & modified

    public event EventHandler CommitChanges;

    public bool Commit() {
      // Subscribers write the edits back; the flag is cleared afterwards whether or not a handler
      // is attached, and the result is always true.
      if (CommitChanges != null) CommitChanges(this, EventArgs.Empty);
      SetModifiedSinceCommit(false);
      return true;
    }

    public bool HasModifications() {
      return _modifiedSinceCommit;
    }
    public event EventHandler HasModificationsChanged;

    private void SetModifiedSinceCommit(bool value) {
      if (_modifiedSinceCommit == value)
        return;

      _modifiedSinceCommit = value;
      // Fires only on the change to modified; clearing by Commit raises nothing, so listeners read
      // HasModifications after committing.
      if (value && HasModificationsChanged != null)
        HasModificationsChanged(this, EventArgs.Empty);
    }

    /// <summary>
    /// Set by style property changes and by paste, cleared only by Commit.
    /// </summary>
    bool _modifiedSinceCommit;
    #endregion



    /// <summary>
    /// Liefert die ausgewählten Darstellungsstile
    /// </summary>
    public IEnumerable<IStyle> SelectedStyles {
      // The original styles in the list, as opposed to the edit objects in SelectedEditedStyles.
      get { return listBox1.SelectedItems.OfType<IStyle>(); }
    }

    /// <summary>
    /// Liefert die ausgewählten, transformierten Darstellungsstile
    /// </summary>
    public IEnumerable<object> SelectedEditedStyles {
      get {
        // The objects built by GetEditedStyle, which may be edit surrogates rather than the styles
        // themselves.
        return propertyGrid1.SelectedObjects;
      }
    }

    protected virtual object GetEditedStyle(object originalStyle) {
      // A style implementing IEditSurrogateProvider is edited through the object it returns,
      // created with EditServiceProvider; any other style is edited directly.
      IEditSurrogateProvider p = originalStyle as IEditSurrogateProvider;
      if (p != null) {
        return p.GetEditSurrogate(new EditSurrogateArgs(EditServiceProvider));
      }

      return originalStyle;
    }

    protected virtual bool AutoCollapseItem(string categoryName, int categoryCount) {
      // Hook for derived editors: true collapses the named category; categoryCount is the number
      // of top-level categories found.
      return false;
    }

    protected void AutoCollapseCategories() {
      // Snapshot of the grid's top-level categories; BeginInit and EndInit bracket the collapses.
      var cats = propertyGrid1.SettingsGrid.GridItems.OfType<SettingsGridCategoryItem>().ToArray();

      propertyGrid1.BeginInit();
      try {
        foreach (var cat in cats) {
          if (AutoCollapseItem(cat.PropertyName, cats.Length)) {
            propertyGrid1.SettingsGrid.SetExpanded(cat, false);
          }
        }
      }
      finally {
        propertyGrid1.EndInit();
      }
    }

    protected virtual bool CanMultiEditStyles(IEnumerable<IStyle> styles) {
      // Hook: returning false leaves the grid empty for that selection.
      return true;
    }

    /// <summary>
    /// Above zero while etd_LabelChanged re-adds a renamed entry; SelectedIndexChanged is then
    /// ignored.
    /// </summary>
    int _ignoreSelectedIndexChanged;

    private void listBox1_SelectedIndexChanged(object sender, EventArgs e) {
      if (_ignoreSelectedIndexChanged > 0) return;
      // One edit object per selected style, in SelectedItems order, built anew on every selection
      // change.
      var lst = new object[listBox1.SelectedIndices.Count];
      var i = 0;
      foreach (var item in listBox1.SelectedItems) {
        lst[i++] = GetEditedStyle((IStyle)item);
      }

      // The hook receives the original styles, not the edit objects.
      if (CanMultiEditStyles(SelectedStyles)) {
        propertyGrid1.SelectedObjects = lst;
      }
      else propertyGrid1.SelectedObjects = null;


      // The new objects may bring other categories, so collapsing is applied again.
      AutoCollapseCategories();
    }
    #region New Style

    public class CreateNewStyleEventArgs : EventArgs {
      public IStyle CreatedStyle;
    }

    public event EventHandler<CreateNewStyleEventArgs> CreateNewStyleRequest;

    public event EventHandler StyleListChanged;

    private void RaiseStyleListChanged() {
      StyleListChanged?.Invoke(this, EventArgs.Empty);
    }

    private void toolStripButtonNew_Click(object sender, EventArgs e) {
      CreateNewStyleEventArgs ev = new CreateNewStyleEventArgs();
      // A handler must fill CreatedStyle; with no handler or none filled, an error message is
      // shown and nothing is added.
      if (CreateNewStyleRequest != null) CreateNewStyleRequest(this, ev);

      if (ev.CreatedStyle == null) {
        MessageBox.Show(localizedTextErrDarstellungAnlegen);
        return;
      }

      // An empty name is replaced by the localized placeholder text before listing.
      if (string.IsNullOrEmpty(ev.CreatedStyle.Name)) ev.CreatedStyle.Name = localizedTextNeuGeklammert;

      listBox1.Items.Add(ev.CreatedStyle);
      // The new style becomes the only selection, which loads it into the grid.
      listBox1.ClearSelected();
      listBox1.SelectedItem = ev.CreatedStyle;
      ev.CreatedStyle.PropertyChanged += etd_LabelChanged;
      RaiseStyleListChanged();
    }
    #endregion
    #region Duplicate Style

    public class StyleDuplicatedEventArgs : EventArgs {
      public IStyle SourceStyle;
      public IStyle CreatedStyle;
    }
    /// <summary>
    /// Auszulösendes Event, wenn eine Darstellung repliziert werden soll.
    /// Source ist die originale Darstellung
    /// </summary>
    public event EventHandler<StyleDuplicatedEventArgs> StyleDuplicated;

    private void toolStripButtonDuplicate_Click(object sender, EventArgs e) {
      // Each pass clears the selection and selects the new copy, so the loop runs over a copy of
      // the selection taken beforehand.
      foreach (var selItem in listBox1.SelectedItems.Cast<object>().ToArray()) {
        var strt = (IStyle)selItem;
        var itm = strt.CloneTyped();

        // The copy's name is the source name inside the localized format; a format such as "Copy
        // of {0}" turns "Red" into "Copy of Red".
        itm.Name = string.Format(localizedTextFmtKopieVon, itm.Name);

        // Raised before the copy is listed, so handlers see source and copy together.
        if (StyleDuplicated != null) {
          var ev = new StyleDuplicatedEventArgs();
          ev.SourceStyle = strt;
          ev.CreatedStyle = itm;
          StyleDuplicated(this, ev);
        }

        listBox1.Items.Add(itm);
        // Each copy becomes the only selection, so after the loop only the last copy is selected.
        listBox1.ClearSelected();
        listBox1.SelectedItem = itm;
        itm.PropertyChanged += etd_LabelChanged;
      }
      RaiseStyleListChanged();
    }
    #endregion
    #region Delete Style

    public class DeleteRequestEventArgs : EventArgs {
      public IStyle StyleToDelete;
      public bool CanDelete;
      public string ShowReason;
    }

    public event EventHandler<DeleteRequestEventArgs> StyleDeleteRequest;

    private void toolStripButtonDelete_Click(object sender, EventArgs e) {
      // Only No cancels.
      if (MessageBox.Show(this, localizedTextAskDelete, Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
        return;

      var cntOK = false;
      string msg = null;

      // Walks backwards so RemoveAt does not shift the indices still to be checked: removing index
      // 3 leaves 0 to 2 in place.
      for (int i = listBox1.Items.Count - 1; i >= 0; --i) {
        if (!listBox1.SelectedIndices.Contains(i)) continue;

        var itm = (IStyle)listBox1.Items[i];

        // With a handler attached CanDelete starts false, so the handler has to set it to true for
        // the style to go; without a handler every selected style is removed.
        if (StyleDeleteRequest != null) {
          var ev = new DeleteRequestEventArgs();
          ev.StyleToDelete = itm;
          StyleDeleteRequest(this, ev);

          if (!ev.CanDelete) {
            cntOK = true;
            // Only the first non-null reason is kept; later vetoes just keep cntOK set.
            if (msg != null) continue;
            msg = ev.ShowReason;
            continue;
          }
        }

        itm.PropertyChanged -= etd_LabelChanged;
        listBox1.Items.RemoveAt(i);
      }

      if (cntOK) {
        // The fixed localized message comes first, a handler's reason follows on its own line.
        if (msg == null) msg = localizedTextMsgNichtAlleGeloescht;
        else msg = string.Format("{0}\n{1}", localizedTextMsgNichtAlleGeloescht, msg);
        MessageBox.Show(this, msg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }

      // Raised even when every deletion was vetoed.
      RaiseStyleListChanged();
    }
    #endregion
    #region Copy and Paste
    private string GetClipboardFormat() {
      // With nothing selected the "Unknown" format is used, so paste then looks for that format.
      if (listBox1.SelectedIndices.Count == 0) return "Darstellungen_Unknown";
      var tp = listBox1.Items[0].GetType();
      // Named after the type of the first listed style, not the selected ones: a first item of
      // class X gives "Darstellungen_X".
      return "Darstellungen_" + tp.Name;
    }

    private void toolStripButtonCopy_Click(object sender, EventArgs e) {
      if (listBox1.SelectedIndices.Count == 0) return;

      var selItems = listBox1.SelectedIndices.Cast<int>().Select(_idx => listBox1.Items[_idx]);

      SerializableList<IStyle> selList = new SerializableList<IStyle>(selItems.OfType<IStyle>());

      DataObject dat = new DataObject();
      // Stored as an XML string under the type-specific format, so paste accepts it only in a list
      // whose first item has the same type.
      string xml = ObjectToStringConverter.ToXmlString(selList, EditServiceProvider);
      dat.SetData(GetClipboardFormat(), xml);

      Clipboard.SetDataObject(dat);
      // Enables paste at once, since the clipboard now holds matching data.
      CheckEnablePaste();
    }


    public bool CanPaste() {
      return Clipboard.ContainsData(GetClipboardFormat());
    }

    private void CheckEnablePaste() {
      // Re-checked after copy and whenever the mouse enters the editor, because the clipboard can
      // change outside this control.
      toolStripButtonPaste.Enabled = CanPaste();
    }

    private void toolStripButtonPaste_Click(object sender, EventArgs e) {
      if (!CanPaste()) return;

      if (!Clipboard.ContainsData(GetClipboardFormat())) {
        throw new System.InvalidOperationException("Clipboard enthält keine passenden Daten");
      }

      var dat = Clipboard.GetDataObject();
      if (dat == null) return;

      var xml = dat.GetData(GetClipboardFormat());
      if (xml == null || !(xml is string)) {
        throw new System.InvalidOperationException("Clipboard enthält keine passenden Daten");
      }

      // Read back with the same provider used for copying; the result is expected to be a
      // SerializableList of styles.
      var tp = ObjectToStringConverter.FromXmlString(xml.ToString(), EditServiceProvider);

      SerializableList<IStyle> lst = tp as SerializableList<IStyle>;

      foreach (var item in lst.OfType<IStyle>()) {
        // Pasted styles are reported with no source, which tells handlers they come from the
        // clipboard.
        if (StyleDuplicated != null) {
          var ev = new StyleDuplicatedEventArgs();
          ev.SourceStyle = null; // Einfügen
          ev.CreatedStyle = item;
          StyleDuplicated(this, ev);
        }

        // Pasted items are subscribed to PropertyChanged like new or duplicated ones, so their
        // edits mark the editor as modified.
        listBox1.Items.Add(item);
        item.PropertyChanged += etd_LabelChanged;
      }

      listBox1.ClearSelected();
      // Selects the last list entry; in a sorted list that is the alphabetically last one, which
      // need not be pasted.
      if (listBox1.Items.Count > 0) listBox1.SelectedIndex = listBox1.Items.Count - 1;


      // Paste marks the editor modified at once.
      SetModifiedSinceCommit(true);
    }

    private void SymboldarstellungenEditor_MouseEnter(object sender, EventArgs e) {
      CheckEnablePaste();
    }
    #endregion



    #region listBox1 drag and drop reorder

    Type _draggedDataType;
    int _dragIndex = -1;

    private void listBox1_MouseDown(object sender, MouseEventArgs e) {
      // Remembers the entry under the pointer as drag source, or -1 when the press is below the
      // last entry.
      _dragIndex = listBox1.IndexFromPoint(e.Location);
    }

    private void listBox1_MouseMove(object sender, MouseEventArgs e) {
      // A drag starts only with the left button held over a listed entry and reordering allowed.
      if ((e.Button == MouseButtons.Left) && _dragIndex >= 0 && AllowReorder &&
          listBox1.Items[_dragIndex] != null) {

        // Stored because DragDrop fetches the dragged data by this type.
        _draggedDataType = listBox1.Items[_dragIndex].GetType();
        listBox1.DoDragDrop(listBox1.Items[_dragIndex], DragDropEffects.Move);
      }
    }

    private void listBox1_DragOver(object sender, DragEventArgs e) {
      e.Effect = DragDropEffects.Move;
    }

    private void listBox1_DragDrop(object sender, DragEventArgs e) {
      TraceHelper.Assert(AllowReorder);

      // quell- und zielelemente ermitteln et
      Point point = listBox1.PointToClient(new Point(e.X, e.Y));
      // Screen coordinates are converted to list coordinates; a drop below the last entry gives -1
      // and moves the item to the end.
      int index = listBox1.IndexFromPoint(point);

      if (index < 0) index = listBox1.Items.Count - 1;

      // Data of another type yields null and the drop is ignored.
      object data = e.Data.GetData(_draggedDataType);
      if (data != null) {
        // Selection taken before moving, since Remove and Insert change which entries are
        // selected.
        var selected = listBox1.SelectedItems.Cast<object>().ToArray();

        listBox1.Items.Remove(data);
        // With A, B, C listed, dropping A onto C (index 2) removes A to give B, C and inserts it
        // at 2 to give B, C, A.
        listBox1.Items.Insert(index, data);

        for(int i=0; i< selected.Length; ++i) {
          // Previously selected styles are reselected by reference at their new indices.
          listBox1.SetSelected(listBox1.Items.IndexOf(selected[i]), true);
        }

        RaiseStyleListChanged();
      }
    }
    #endregion
  }
}
