/*
 * Holds a property grid that tracks edits so that a hosting page can commit or discard them.
 * Selecting objects takes an ObjectState snapshot of each one. A value change reported by the base
 * grid sets a modified flag and raises PropertyValueChanged. Commit forwards to selected objects
 * implementing ICommitablePage, re-snapshots them and clears the flag. Discard forwards to
 * IDiscardablePage objects, then restores the snapshots and clears the flag.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BriveVik.Common.Controls.Containers;
using BriveVik.Common.Controls.PropertyEditors.CommitablePropertyGridInternals;
using BriveVik.Common.Interfaces;
using BriveVik.Common.PropertyGrid;

namespace BriveVik.Common.Controls.PropertyEditors {
  public class CommitablePropertyGrid : CommitablePropertyGridBase, ICommitablePage, IDiscardablePage, IMinimumSizeEx {
    [DefaultValue(true)]
    public bool UseCompatibleTextRendering { get; set; } = true;

    #region lifecycle..

    public CommitablePropertyGrid() {
    }

    public CommitablePropertyGrid(IContainer container)
      : base(container) {
    }

    #endregion lifecycle..

    /// <summary>
    /// Validation stops at the first selected object whose ValidatePage(true) returns false and
    /// cancels the event. In that case base.OnValidating is skipped, so its handlers run only when
    /// every IValidationSupport object passes.
    /// </summary>
    protected override void OnValidating(CancelEventArgs e) {
      if (SelectedObjects != null) {
        foreach (object item in SelectedObjects) {
          if (item is IValidationSupport validate) {
            if (!validate.ValidatePage(true)) {
              e.Cancel = true;
              return;
            }
          }
        }
      }

      base.OnValidating(e);
    }

    /// <summary>
    /// While disposing, returns a fixed 100x100 without querying the control. Otherwise the height
    /// comes from the preferred size for a 100x100 proposal. The width ignores that preferred width
    /// and takes the larger of GetDpiAware(200) and MinimumSize.Width.
    /// </summary>
    Size IMinimumSizeEx.GetScrollFreeMinimumSize() {
      if (Disposing || IsDisposed)
        return new Size(100, 100);
      Size isize = new Size(100, 100);
      Size size = GetPreferredSize(isize);
      size.Width = Math.Max(this.GetDpiAware(200), MinimumSize.Width);
      return size;
    }

    public static EventHandler<PropertyValueChangedEventArgs> _PropertyValueChanged;

    /// <summary>
    /// Raised after a value was changed in the grid; the grid items are no WinForms GridItems, so
    /// the arguments carry none.
    /// </summary>
    public event PropertyValueChangedEventHandler PropertyValueChanged;

    /// <summary>
    /// The flag is set before PropertyValueChanged is raised. On the first edit after a commit or
    /// discard, HasModificationsChanged therefore fires first; later edits raise only
    /// PropertyValueChanged.
    /// </summary>
    protected override void OnPropertyChanged(SettingsGridItem item) {
      base.OnPropertyChanged(item);
      SetModifiedSinceCommit(true);
      PropertyValueChanged?.Invoke(this, new PropertyValueChangedEventArgs(null, null));
    }

    protected override void OnSelectedObjectsChanged(EventArgs e) {
      base.OnSelectedObjectsChanged(e);
      SaveObjects(SelectedObjects);
    }

    private ObjectState[] objectStates;

    /// <summary>
    /// Replaces the whole snapshot array. Index i of objectStates corresponds to index i of the
    /// selected objects, which Discard relies on when restoring.
    /// </summary>
    private void SaveObjects(object[] objekte) {
      objectStates = new ObjectState[objekte.Length];

      for (int i = 0; i < objekte.Length; i++) {
        ObjectState objState = new ObjectState(objekte[i]);
        objState.SaveState();
        objectStates[i] = objState;
      }
    }

    /// <summary>
    /// Because of &amp;=, every selected committable object is committed even after one fails, and
    /// the result is true only if all succeed. The re-snapshot makes a later Discard return to the
    /// committed state. The flag is cleared even when a commit returned false.
    /// </summary>
    public bool Commit() {
      bool commitSuccess = true;

      if (SelectedObjects != null) {
        foreach (object item in SelectedObjects) {
          if (item is ICommitablePage cmp_commit) {
            commitSuccess &= cmp_commit.Commit();
          }
        }
      }
      SaveObjects(SelectedObjects);
      SetModifiedSinceCommit(false);
      return commitSuccess;
    }

    private bool _modifiedSinceCommit;

    /// <summary>
    /// The objects' own Discard runs before the snapshots are restored, so restored values win
    /// where both touch the same state.
    /// </summary>
    public void Discard() {
      if (SelectedObjects != null) {
        foreach (object item in SelectedObjects) {
          if (item is IDiscardablePage cmp_commit) {
            cmp_commit.Discard();
          }
        }
      }
      if (objectStates != null) {
        for (int i = 0; i < objectStates.Length; i++) {
          if (objectStates[i] != null) {
            objectStates[i].RestoreState();
          }
        }
      }
      SetModifiedSinceCommit(false);
    }

    public bool HasModifications() {
      return _modifiedSinceCommit;
    }

    public event EventHandler HasModificationsChanged;

    /// <summary>
    /// The early return suppresses the event when the flag already has the requested value.
    /// </summary>
    private void SetModifiedSinceCommit(bool value) {
      if (_modifiedSinceCommit == value) {
        return;
      }
      _modifiedSinceCommit = value;
      // Every change of the flag raises HasModificationsChanged, including clearing it through
      // Commit or Discard.
      if (HasModificationsChanged != null) {
        HasModificationsChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Reports the same flag as HasModifications.
    /// </summary>
    public bool HasRollbacks() {
      return _modifiedSinceCommit;
    }

    public Color CommandsForeColor { get; set; }

    public Color CategoryForeColor { get; set; }

    [DefaultValue(false)]
    public bool ToolbarVisible { get; set; }

    [DefaultValue(false)]
    public bool HelpVisible { get; set; }

    [DefaultValue(false)]
    public bool ExpandCollapseOnReturnKey { get; set; }

    [DefaultValue(0)]
    public static int ExtraRowHeight { get; set; }

    /// <summary>
    /// The default category name is read from a parameterless CategoryAttribute and cached in a
    /// static field. If no category item has a different name, PropertySort becomes NoSort so no
    /// category headers are shown.
    /// </summary>
    public void HideCategoriesIfNotDefined() {
      if (_defaultCategory == null) {
        CategoryAttribute catAttr = new CategoryAttribute();
        _defaultCategory = catAttr.Category;
      }
      bool propsCount = GridItems.Cast<SettingsGridItem>()
        .OfType<SettingsGridCategoryItem>()
        .Where(_itm => _itm.PropertyName != _defaultCategory)
        .Any();

      if (!propsCount) {
        PropertySort = PropertySort.NoSort;
      }
    }

    static string _defaultCategory;

    public void ShowReadOnlyAsEnabled() {
    }

    public void ExpandAllGridItems() {
    }

    public void OrderCommands() {
    }

    public void RemoveSelectedGridItem() {
    }

    /// <summary>
    /// Null when the edited item is not a TypeDescriptorSettingsGridItem.
    /// </summary>
    public TypeDescriptorSettingsGridItem SelectedGridItem {
      get {
        return SettingsGrid.EditedGridItem as TypeDescriptorSettingsGridItem;
      }
    }

    /// <summary>
    /// Hides the base method and yields null for items of any other type.
    /// </summary>
    public new TypeDescriptorSettingsGridItem GetGridItemFromPoint(Point pt) {
      var item = base.GetGridItemFromPoint(pt);
      TypeDescriptorSettingsGridItem result = item as TypeDescriptorSettingsGridItem;
      return result;
    }
  }
}
