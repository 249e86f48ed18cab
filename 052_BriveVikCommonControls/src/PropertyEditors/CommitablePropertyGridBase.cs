using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridInternals;

namespace BriveVik.Common.Controls.PropertyEditors {
  /// <summary>
  /// Property grid on a <see cref="PropertyEditors.SettingsGrid"/>: shows the browsable properties of
  /// the selected objects as <see cref="TypeDescriptorSettingsGridItem"/> rows, grouped under
  /// category rows or sorted as <see cref="PropertySort"/> says. With several objects selected only
  /// the properties they share are shown; an edit is written to all of them.
  /// </summary>
  public class CommitablePropertyGridBase : UserControl, ISupportInitialize, IPropertyGrid {
    private readonly SettingsGrid _settingsGrid;
    private object[] _selectedObjects = new object[0];
    private PropertySort _propertySort = PropertySort.CategorizedAlphabetical;
    private int _initCount;
    private bool _refreshPending;

    #region lifecycle..

    public CommitablePropertyGridBase() {
      _settingsGrid = new SettingsGrid();
      _settingsGrid.Dock = DockStyle.Fill;
      Controls.Add(_settingsGrid);
    }

    public CommitablePropertyGridBase(IContainer container)
      : this() {
      if (container != null) {
        container.Add(this);
      }
    }

    protected override void Dispose(bool disposing) {
      if (disposing) {
        ClearItems();
      }
      base.Dispose(disposing);
    }

    #endregion lifecycle..

    /// <summary>The grid showing the rows.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public SettingsGrid SettingsGrid {
      get { return _settingsGrid; }
    }

    /// <summary>The rows shown, category rows included.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public SettingsGridItemCollection GridItems {
      get { return _settingsGrid.GridItems; }
    }

    [DefaultValue(null)]
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object SelectedObject {
      get { return _selectedObjects.Length > 0 ? _selectedObjects[0] : null; }
      set { SelectedObjects = value == null ? new object[0] : new object[] { value }; }
    }

    /// <summary>The objects edited; never null.</summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object[] SelectedObjects {
      get { return (object[])_selectedObjects.Clone(); }
      set {
        _selectedObjects = value == null ? new object[0] : value.Where(o => o != null).ToArray();
        BuildItems();
        OnSelectedObjectsChanged(EventArgs.Empty);
      }
    }

    public event EventHandler SelectedObjectsChanged;

    protected virtual void OnSelectedObjectsChanged(EventArgs e) {
      if (SelectedObjectsChanged != null) {
        SelectedObjectsChanged(this, e);
      }
    }

    [DefaultValue(PropertySort.CategorizedAlphabetical)]
    public PropertySort PropertySort {
      get { return _propertySort; }
      set {
        if (_propertySort == value) {
          return;
        }
        _propertySort = value;
        BuildItems();
      }
    }

    /// <summary>
    /// Called after the user changed a property of the selected objects through the row
    /// <paramref name="item"/>.
    /// </summary>
    protected virtual void OnPropertyChanged(SettingsGridItem item) {
    }

    /// <summary>
    /// Writes the value the user gave a row to the selected objects (<paramref name="write"/>); a grid
    /// of components whose host records their changes makes it one action.
    /// </summary>
    protected virtual void WriteValue(Action write) {
      if (ValueWriter != null) {
        ValueWriter(write);
      } else {
        write();
      }
    }

    /// <summary>
    /// Writes a row's value in place of <see cref="WriteValue"/>'s plain write when set: a page of several components'
    /// merged objects makes it one action of their host.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public Action<Action> ValueWriter { get; set; }

    /// <summary>The row under a point in client coordinates, or null.</summary>
    public SettingsGridItem GetGridItemFromPoint(Point pt) {
      Point inGrid = _settingsGrid.PointToClient(PointToScreen(pt));
      return _settingsGrid.GetItemAt(inGrid);
    }

    private bool _enabledChanging;

    // Mono's OnEnabledChanged calls Refresh, .NET's only repaints: a modal dialog, disabling the
    // window, does not make the rows anew.
    protected override void OnEnabledChanged(EventArgs e) {
      _enabledChanging = true;
      try {
        base.OnEnabledChanged(e);
      } finally {
        _enabledChanging = false;
      }
    }

    /// <summary>Reads all values from the selected objects again.</summary>
    public override void Refresh() {
      if (!_enabledChanging) {
        BuildItems();
      }
      base.Refresh();
    }

    public void BeginInit() {
      _initCount++;
      _settingsGrid.BeginInit();
    }

    public void EndInit() {
      _settingsGrid.EndInit();
      if (_initCount > 0) {
        _initCount--;
      }
      if (_initCount == 0) {
        BuildItems();
      }
    }

    private void ClearItems() {
      SettingsGridItem[] old = _settingsGrid.GridItems.Cast<SettingsGridItem>().ToArray();
      _settingsGrid.GridItems.Clear();
      foreach (SettingsGridItem item in old) {
        item.Dispose();
      }
    }

    private void BuildItems() {
      if (_initCount > 0 || IsDisposed) {
        return;
      }
      _settingsGrid.BeginInit();
      try {
        ClearItems();
        if (_selectedObjects.Length == 0) {
          return;
        }
        List<PropertyDescriptor> props = GetCommonProperties();
        if (_propertySort == PropertySort.Alphabetical || _propertySort == PropertySort.CategorizedAlphabetical) {
          props = props.OrderBy(pd => pd.DisplayName, StringComparer.CurrentCultureIgnoreCase).ToList();
        }
        if (_propertySort == PropertySort.Categorized || _propertySort == PropertySort.CategorizedAlphabetical) {
          // Categories appear in the order of their first property, sorted by name when the
          // properties are.
          IEnumerable<IGrouping<string, PropertyDescriptor>> groups = props.GroupBy(pd => pd.Category ?? string.Empty);
          if (_propertySort == PropertySort.CategorizedAlphabetical) {
            groups = groups.OrderBy(g => g.Key, StringComparer.CurrentCultureIgnoreCase);
          }
          foreach (IGrouping<string, PropertyDescriptor> group in groups) {
            _settingsGrid.GridItems.Add(new SettingsGridCategoryItem(group.Key));
            foreach (PropertyDescriptor pd in group) {
              AddItem(pd, 1);
            }
          }
        } else {
          foreach (PropertyDescriptor pd in props) {
            AddItem(pd, 0);
          }
        }
      } finally {
        _settingsGrid.EndInit();
      }
    }

    private void AddItem(PropertyDescriptor pd, int indent) {
      MultiObjectPropertyDescriptor multi = new MultiObjectPropertyDescriptor(pd, _selectedObjects);
      CommitablePropertyGridTypeDescriptorSettingsGridItem item =
        new CommitablePropertyGridTypeDescriptorSettingsGridItem(
          _selectedObjects.Length == 1 ? _selectedObjects[0] : _selectedObjects, multi, indent);
      multi.ValueSet = () => ItemValueSet(item);
      multi.Write = WriteValue;
      item.PropertyValueApplyError += Item_PropertyValueApplyError;
      _settingsGrid.GridItems.Add(item);
    }

    private void Item_PropertyValueApplyError(object sender, PropertyValueApplyErrorEventArgs e) {
      // A value the object refuses is shown as the row's error instead of being thrown out of
      // the edit control.
      e.GridItem.SetError(e.Exception.InnerException != null ? e.Exception.InnerException.Message : e.Exception.Message);
      e.RethrowException = false;
    }

    private void ItemValueSet(CommitablePropertyGridTypeDescriptorSettingsGridItem item) {
      item.SetError(null);
      OnPropertyChanged(item);
      RefreshProperties mode = item.GetRefreshPropertiesMode();
      // A row the grid replaced while its editor was open is no longer shown: the rows then read the
      // value anew.
      if (mode == RefreshProperties.None && _settingsGrid.GridItems.IndexOf(item) >= 0) {
        // The other rows may follow the value set (a text element's Bezeichnung its Inhalt): they read theirs again.
        ReadValues();
        return;
      }
      // The rows are rebuilt after the edit control that set the value has finished.
      if (_refreshPending || !IsHandleCreated) {
        return;
      }
      _refreshPending = true;
      BeginInvoke(new MethodInvoker(() => {
        _refreshPending = false;
        if (!IsDisposed) {
          BuildItems();
        }
      }));
    }

    // The rows read their values from the objects again, as after a change the objects report; no rows are made anew.
    private void ReadValues() {
      foreach (TypeDescriptorSettingsGridItem item in _settingsGrid.GridItems.OfType<TypeDescriptorSettingsGridItem>().ToArray()) {
        ((MultiObjectPropertyDescriptor)item.PropertyDescriptor).ReadAgain(item.Component);
      }
    }

    // A row may follow a value set on another page (the Allgemein tab's Bezeichnung the Einstellungen tab's Inhalt): a
    // grid shown again reads its values.
    protected override void OnVisibleChanged(EventArgs e) {
      base.OnVisibleChanged(e);
      if (Visible) {
        ReadValues();
      }
    }

    /// <summary>
    /// The browsable properties shown for the selection: for one object those its type
    /// converter or type descriptor gives, for several the ones all of them have (same name and
    /// type) and that are not marked MergableProperty(false).
    /// </summary>
    private List<PropertyDescriptor> GetCommonProperties() {
      Attribute[] filter = new Attribute[] { BrowsableAttribute.Yes };
      List<PropertyDescriptor> result = GetProperties(_selectedObjects[0], filter).Cast<PropertyDescriptor>().ToList();
      for (int i = 1; i < _selectedObjects.Length; i++) {
        PropertyDescriptorCollection other = GetProperties(_selectedObjects[i], filter);
        result = result.Where(pd => {
          if (!pd.Attributes.Contains(MergablePropertyAttribute.Yes)) {
            return false;
          }
          PropertyDescriptor o = other.Find(pd.Name, false);
          return o != null && o.PropertyType == pd.PropertyType;
        }).ToList();
      }
      return result;
    }

    private static PropertyDescriptorCollection GetProperties(object component, Attribute[] filter) {
      System.ComponentModel.TypeConverter tc = TypeDescriptor.GetConverter(component);
      if (tc != null && tc.GetPropertiesSupported()) {
        PropertyDescriptorCollection props = tc.GetProperties(null, component, filter);
        if (props != null) {
          return props;
        }
      }
      return TypeDescriptor.GetProperties(component, filter);
    }

    /// <summary>
    /// Reads a property from the first of the selected objects and writes it to all of them; tells
    /// the grid about each write (only the user's edits are written).
    /// </summary>
    private sealed class MultiObjectPropertyDescriptor : PropertyDescriptor {
      private readonly PropertyDescriptor _inner;
      private readonly object[] _components;

      public MultiObjectPropertyDescriptor(PropertyDescriptor inner, object[] components)
        : base(inner) {
        _inner = inner;
        _components = components;
      }

      public Action ValueSet { get; set; }

      public Action<Action> Write { get; set; }

      private object Target(object component) {
        object[] arr = component as object[];
        return arr != null && arr.Length > 0 ? arr[0] : component;
      }

      private PropertyDescriptor For(object target) {
        // Several objects of different types share the property by name only.
        if (_inner.ComponentType.IsInstanceOfType(target)) {
          return _inner;
        }
        return TypeDescriptor.GetProperties(target).Find(_inner.Name, false) ?? _inner;
      }

      public override Type ComponentType {
        get { return _inner.ComponentType; }
      }

      // The inner descriptor may give its texts itself (e.g. from resources) rather than by attributes.
      public override string DisplayName {
        get { return _inner.DisplayName; }
      }

      public override string Description {
        get { return _inner.Description; }
      }

      public override string Category {
        get { return _inner.Category; }
      }

      public override bool IsReadOnly {
        get { return _inner.IsReadOnly; }
      }

      public override Type PropertyType {
        get { return _inner.PropertyType; }
      }

      public override System.ComponentModel.TypeConverter Converter {
        get { return _inner.Converter; }
      }

      public override object GetEditor(Type editorBaseType) {
        return _inner.GetEditor(editorBaseType);
      }

      public override bool CanResetValue(object component) {
        return _inner.CanResetValue(Target(component));
      }

      public override object GetValue(object component) {
        object target = Target(component);
        return For(target).GetValue(target);
      }

      public override void ResetValue(object component) {
        foreach (object target in _components) {
          For(target).ResetValue(target);
        }
        OnValueChanged(component, EventArgs.Empty);
      }

      public override void SetValue(object component, object value) {
        Write(() => {
          foreach (object target in _components) {
            For(target).SetValue(target, value);
          }
        });
        OnValueChanged(component, EventArgs.Empty);
        if (ValueSet != null) {
          ValueSet();
        }
      }

      /// <summary>Tells the row of <paramref name="component"/> to read the value again.</summary>
      public void ReadAgain(object component) {
        OnValueChanged(component, EventArgs.Empty);
      }

      public override bool ShouldSerializeValue(object component) {
        return _inner.ShouldSerializeValue(Target(component));
      }
    }
  }
}
