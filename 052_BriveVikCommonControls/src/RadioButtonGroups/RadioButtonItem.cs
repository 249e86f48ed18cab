/*
 * Describes selectable radio-button entries and keeps a host control in step with the list of
 * entries. Each RadioButtonItem setter ignores unchanged values and otherwise raises
 * PropertyChanged with the property name, so listeners only hear about real changes.
 * RadioButtonItemCollection stores entries in its inner list and forwards every insert, removal
 * and clear to its host through AddItem, RemoveItem and ClearItems, using the same positions as
 * the list. ItemPanelItemComparer exposes one shared comparer instance for these entries.
 */
using System;
using System.Collections;
using System.ComponentModel;

using BriveVik.Common.Graphics;

namespace BriveVik.Common.Controls.RadioButtonGroups
{
  [TypeConverter(typeof(ExpandableObjectConverter))]
  public class RadioButtonItem : IComponent, INotifyPropertyChanged
  {
    private string _caption;
    private IIconProvider _iconProvider;
    private string _toolTipText;
    private bool _flowBreak;
    private RadioButtonItemTypes radioButtonItemTypes;

    /** Angezeigter Test */
    [DefaultValue(null), Localizable(true)]
    public string Text
    {
      get => _caption;
      set
      {
        if (Text == value)
          return;

        _caption = value;
        RaisePropertyChanged("Text");
      }
    }

    [DefaultValue(null)]
    public IIconProvider IconProvider
    {
      get => _iconProvider;
      set
      {
        if (IconProvider == value)
          return;

        _iconProvider = value;
        RaisePropertyChanged(nameof(IconProvider));
      }
    }

    /** Tooltip-Text */
    [DefaultValue(null), Localizable(true)]
    public string ToolTipText
    {
      get => _toolTipText; set
      {
        if (ToolTipText == value)
          return;

        _toolTipText = value;
        RaisePropertyChanged(nameof(ToolTipText));
      }
    }

    /** Wenn nicht <code>true</code>, ist der Eintrag nicht wählbar */
    [DefaultValue(true)]
    public bool Enabled { get => _enabled; set
      {
        if (Enabled == value)
          return;

        _enabled = value;
        RaisePropertyChanged(nameof(Enabled));
      }
    }

    /** Wenn true entsteht hinter dem Eintrag ein Zeilenumbruch */
    [DefaultValue(false)]
    public bool FlowBreak
    {
      get => _flowBreak;
      set
      {
        if (FlowBreak == value)
          return;
        _flowBreak = value;
        RaisePropertyChanged(nameof(FlowBreak));
      }
    }

    /** Divider können je nach <see cref="RadioButtonListDirection"/> andere Bedeutung haben. Z.B. wenn RadioButtonListDirection.Vertical, dann trennt ein Divider vertikal ***/
    [DefaultValue(RadioButtonItemTypes.Default)]
    public RadioButtonItemTypes ItemType
    {
      get => radioButtonItemTypes; set
      {
        if (ItemType == value)
          return;

        radioButtonItemTypes = value;
        RaisePropertyChanged(nameof(ItemType));
        // Turning an entry into a group separator also forces FlowBreak on, which raises a second
        // PropertyChanged for FlowBreak after the one for ItemType; switching back leaves
        // FlowBreak as it is.
        if (ItemType == RadioButtonItemTypes.GroupSeparator)
          FlowBreak = true;
      }
    }

    
    [DefaultValue(null)]
    public object Tag { get; set; }

    [DefaultValue(null)]
    public System.ComponentModel.ISite Site { get; set; }

    public event System.EventHandler Disposed;
    /// <summary>
    /// Gibt alle verwendeten Ressourcen frei.
    /// </summary>
    public void Dispose()
    {
      // Going through the property raises PropertyChanged for IconProvider if one was set, while
      // listeners are still attached.
      IconProvider = null;
      if (Disposed != null) Disposed(this, EventArgs.Empty);
      // Dropping both handler lists means changes made after disposal notify nobody.
      Disposed = null;
      PropertyChanged = null;
    }

    #region Implementation of INotifyPropertyChanged

    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Starts true so a new entry is selectable, matching the DefaultValue(true) on Enabled.
    /// </summary>
    private bool _enabled = true;

    private void RaisePropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion
  }

  public class ItemPanelItemComparer : BriveVik.Common.Comparison.PropertyComparer<RadioButtonItem>
  {
    public ItemPanelItemComparer() { }
    public static ItemPanelItemComparer Instance { get; private set; } = new ItemPanelItemComparer();
  }


  public class RadioButtonItemCollection : CollectionBase
  {
    /// <summary>
    /// The host receives every change so its displayed entries mirror this list.
    /// </summary>
    internal RadioButtonItemCollection(Internal.IRadioButtonGroupControlCollectionHost pt) => Parent = pt;

    private Internal.IRadioButtonGroupControlCollectionHost Parent { get; set; }
    public RadioButtonItem Add(RadioButtonItem si)
    {
      // An entry already in the list, found by Equals, is returned as is and the host is not
      // notified again.
      if (InnerList.Contains(si))
        return si;
      InnerList.Add(si);
      // The new entry sits last, so with three entries already present it is reported at index 3.
      OnInsert(InnerList.Count - 1, si);
      return si;
    }

    public RadioButtonItem Insert(int index, RadioButtonItem si)
    {
      if (InnerList.Contains(si))
        return si;
      InnerList.Insert(index, si);
      OnInsert(index, si);
      return si;
    }

    public void Remove(RadioButtonItem si)
    {
      int seekPosition = InnerList.IndexOf(si);
      if (seekPosition < 0)
        return;
      // Notification comes before removal so OnRemove can still find the entry's position.
      OnRemove(seekPosition, si);
      InnerList.Remove(si);
    }


    public RadioButtonItem this[int i]
    {
      get => (RadioButtonItem)InnerList[i];
      set => InnerList[i] = value;
    }

    public void AddRange(RadioButtonItem[] si)
    {
      // Existing count is the first new index: two entries plus an array of three report positions
      // 2, 3 and 4.
      int c = Count;
      ISupportInitialize steuerelement = Parent as ISupportInitialize;
      // A host supporting ISupportInitialize gets the whole batch between BeginInit and EndInit;
      // finally ensures EndInit runs even if a notification throws.
      steuerelement?.BeginInit();
      try
      {
        InnerList.AddRange(si);
        for (int p = 0; p < si.Length; p++) OnInsert(c + p, si[p]);
      }
      finally { steuerelement?.EndInit(); }
    }


    public RadioButtonItem[] GetValues()
    {
      // Returns a new array, so later changes to the collection don't alter it, though the entries
      // themselves are shared.
      var retval = new RadioButtonItem[InnerList.Count];
      InnerList.CopyTo(0, retval, 0, InnerList.Count);
      return retval;
    }

    #region Überschreibe CollectionBase

    protected override void OnInsert(int index, object value)
    {
      base.OnInsert(index, value);
      Parent.AddItem((RadioButtonItem)value, index);
    }
    protected override void OnClear()
    {
      base.OnClear();
      // CollectionBase calls this before emptying its list; the host discards all its entries at
      // once.
      Parent.ClearItems();
    }

    protected override void OnRemove(int index, object value)
    {
      base.OnRemove(index, value);

      // The position is looked up again in the list, which still holds the entry because
      // CollectionBase and Remove both call this before removing it.
      var seekPosition = InnerList.IndexOf((RadioButtonItem)value);
      if (seekPosition >= 0)
        Parent.RemoveItem(seekPosition);
    }

    #endregion
  }
}
