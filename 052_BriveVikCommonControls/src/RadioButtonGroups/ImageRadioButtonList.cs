/*
 * Shows one child control per radio item in a top-down, non-wrapping, scrolling panel, and keeps
 * an entries list in the same order as the item collection. The collection drives it through the
 * host interface to add, remove or clear entries. Separators become bold labels; other items
 * become entry panels with an image and text. checkedItem holds the selection: entry panels report
 * user clicks, CheckedItem stores the item, pushes Checked to every entry panel and raises
 * CheckedItemChanged. Item property changes refresh or replace the matching control, and panel
 * resizes stretch entry panels to the visible width.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using BriveVik.Common.Graphics;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.RadioButtonGroups
{
  /// <summary>
  /// Radio-button group that lists its items one below the other, each as an image button with
  /// its description beside it; exactly one item is checked at a time.
  /// </summary>
  [DefaultEvent("CheckedItemChanged")]
  public class ImageRadioButtonList : UserControl, IRadioButtonGroupControl, Internal.IRadioButtonGroupControlCollectionHost
  {
    private readonly FlowLayoutPanel panel;
    /// <summary>
    /// Index-aligned with Items and with panel.Controls; AddItem, RemoveItem and
    /// Item_PropertyChanged use the collection's index here, so all three must change together.
    /// </summary>
    private readonly List<Control> entries = new List<Control>();
    private RadioButtonItem checkedItem;
    private Size imageSize = new Size(32, 32);
    private ToolStripItemDisplayStyle displayStyle = ToolStripItemDisplayStyle.ImageAndText;
    /// <summary>
    /// Nesting depth of BeginInit/EndInit calls; layout is suspended only while it is above zero.
    /// </summary>
    private int initCount;

    public ImageRadioButtonList()
    {
      Items = new RadioButtonItemCollection(this);
      panel = new FlowLayoutPanel();
      panel.Dock = DockStyle.Fill;
      panel.FlowDirection = FlowDirection.TopDown;
      panel.WrapContents = false;
      panel.AutoScroll = true;
      // The panel fills the control, so resizing the control also stretches the entry panels
      // again.
      panel.SizeChanged += (s, e) => FitEntryWidths();
      Controls.Add(panel);
    }

    #region Properties

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public RadioButtonItemCollection Items { get; private set; }

    [DefaultValue(typeof(Size), "32,32")]
    public Size ImageSize
    {
      get => imageSize;
      set
      {
        if (imageSize == value)
          return;
        // Changing the size re-applies button width, minimum height and image to every entry
        // panel; separators are skipped.
        imageSize = value;
        foreach (var ctl in entries)
          if (ctl is Internal.ImageRadioButtonListEntryItemPanel entry)
            UpdateEntry((RadioButtonItem)entry.Tag, entry);
      }
    }

    [DefaultValue(ToolStripItemDisplayStyle.ImageAndText)]
    public ToolStripItemDisplayStyle DisplayStyle
    {
      get => displayStyle;
      set
      {
        if (displayStyle == value)
          return;
        displayStyle = value;
        foreach (var ctl in entries)
          if (ctl is Internal.ImageRadioButtonListEntryItemPanel entry)
            UpdateEntry((RadioButtonItem)entry.Tag, entry);
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public RadioButtonItem CheckedItem
    {
      get => checkedItem;
      set
      {
        // Assigning the item already checked raises no event.
        if (checkedItem == value)
          return;
        checkedItem = value;
        UpdateCheckStates();
        CheckedItemChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler CheckedItemChanged;

    #endregion

    #region ISupportInitialize

    public void BeginInit()
    {
      // Only the outermost pair suspends and resumes layout: Begin, Begin, End, End suspends once
      // and resumes on the last End.
      if (initCount++ == 0)
        panel.SuspendLayout();
    }

    public void EndInit()
    {
      // An EndInit without a matching BeginInit is ignored, so the count never goes below zero.
      if (initCount == 0)
        return;
      if (--initCount == 0)
      {
        panel.ResumeLayout(true);
        FitEntryWidths();
      }
    }

    #endregion

    #region IRadioButtonGroupControlCollectionHost

    void Internal.IRadioButtonGroupControlCollectionHost.AddItem(RadioButtonItem value, int index)
    {
      var ctl = CreateEntry(value);
      entries.Insert(index, ctl);
      panel.Controls.Add(ctl);
      // Add appends at the end, so the new control is moved to its index. For example, inserting
      // at 0 into three entries first lands at 3, then moves to 0.
      panel.Controls.SetChildIndex(ctl, index);
      // The handler is removed again in RemoveItem and ClearItems before the control is disposed.
      value.PropertyChanged += Item_PropertyChanged;
      UpdateEntry(value, ctl);
      FitEntryWidths();
    }

    void Internal.IRadioButtonGroupControlCollectionHost.ClearItems()
    {
      foreach (var ctl in entries)
      {
        if (ctl.Tag is RadioButtonItem itm)
          itm.PropertyChanged -= Item_PropertyChanged;
        ctl.Dispose();
      }
      entries.Clear();
      panel.Controls.Clear();
      // Raises CheckedItemChanged only if an item was checked.
      CheckedItem = null;
    }

    void Internal.IRadioButtonGroupControlCollectionHost.RemoveItem(int index)
    {
      var ctl = entries[index];
      entries.RemoveAt(index);
      panel.Controls.Remove(ctl);
      var itm = ctl.Tag as RadioButtonItem;
      if (itm != null)
        itm.PropertyChanged -= Item_PropertyChanged;
      ctl.Dispose();
      // Removing the checked item clears the selection and raises CheckedItemChanged; removing any
      // other item leaves the selection as it is.
      if (itm != null && itm == checkedItem)
        CheckedItem = null;
    }

    #endregion

    #region Implementation

    private Control CreateEntry(RadioButtonItem itm)
    {
      if (itm.ItemType == RadioButtonItemTypes.GroupSeparator)
        return new Label { Tag = itm, AutoSize = true, Font = new Font(Font, FontStyle.Bold), Margin = new Padding(2, 6, 2, 2) };
      var entry = new Internal.ImageRadioButtonListEntryItemPanel { Tag = itm };
      entry.SelectedStateChanged += Entry_SelectedStateChanged;
      return entry;
    }

    private void UpdateEntry(RadioButtonItem itm, Control ctl)
    {
      ctl.Text = itm.Text;
      ctl.Enabled = itm.Enabled;
      if (ctl is Internal.ImageRadioButtonListEntryItemPanel entry)
      {
        bool showImage = displayStyle == ToolStripItemDisplayStyle.Image || displayStyle == ToolStripItemDisplayStyle.ImageAndText;
        // The button is 6 pixels wider than the image, e.g. 32 gives 38. The height only grows (32
        // needs 42), so lowering ImageSize does not shrink entries.
        entry.ImageButtonWidth = imageSize.Width + 6;
        entry.Height = Math.Max(entry.Height, imageSize.Height + 10);
        // Only Image and ImageAndText show an image; the text is set for every display style.
        entry.Image = showImage ? GetImage(itm) : null;
        entry.Checked = itm == checkedItem;
      }
    }

    private Image GetImage(RadioButtonItem itm)
    {
      if (itm.IconProvider == null)
        return null;
      // The icon is requested at the current image size and back colour; a provider returning null
      // gives an entry without image.
      var args = new IconProviderArgs(imageSize.FromGDI(), BackColor.FromGDI(), WinformsFactory.Default);
      return itm.IconProvider.GetIcon(args)?.ToGDI();
    }

    private void FitEntryWidths()
    {
      // A scroll bar's width is always reserved. For example, a client width of 300 with no
      // padding and a 17-pixel scroll bar gives 283, and a margin of 3 on each side makes each
      // entry 277 wide.
      int width = panel.ClientSize.Width - panel.Padding.Horizontal - SystemInformation.VerticalScrollBarWidth;
      // Before the panel has a usable size, widths are left alone.
      if (width <= 0)
        return;
      foreach (var ctl in entries)
        if (ctl is Internal.ImageRadioButtonListEntryItemPanel)
          ctl.Width = width - ctl.Margin.Horizontal;
    }

    private void UpdateCheckStates()
    {
      foreach (var ctl in entries)
        if (ctl is Internal.ImageRadioButtonListEntryItemPanel entry)
          entry.Checked = entry.Tag == checkedItem && checkedItem != null;
    }

    private void Entry_SelectedStateChanged(object sender, EventArgs e)
    {
      var entry = (Internal.ImageRadioButtonListEntryItemPanel)sender;
      // Each entry holds its own radio button, so the others are unchecked here.
      if (entry.Checked)
        CheckedItem = (RadioButtonItem)entry.Tag;
    }

    private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      var itm = (RadioButtonItem)sender;
      // Matched by reference on Tag; changes from an item without an entry are ignored.
      int index = entries.FindIndex(_c => _c.Tag == itm);
      if (index < 0)
        return;
      var ctl = entries[index];
      if (e.PropertyName == nameof(RadioButtonItem.ItemType))
      {
        // Separator and entry are different controls: replace the old one.
        panel.Controls.Remove(ctl);
        ctl.Dispose();
        // The new control gets the same index in entries and in the panel; the item's own handler
        // stays subscribed.
        ctl = CreateEntry(itm);
        entries[index] = ctl;
        panel.Controls.Add(ctl);
        panel.Controls.SetChildIndex(ctl, index);
        FitEntryWidths();
      }
      // Runs for every property change, so text, enabled state, image and check state follow the
      // item.
      UpdateEntry(itm, ctl);
    }

    #endregion
  }
}
