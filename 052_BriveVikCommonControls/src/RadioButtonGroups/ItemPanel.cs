/*
 * Shows a RadioButtonItemCollection as a single-choice strip of tool strip items and keeps the two
 * in step. Changes to the collection arrive through the host methods, which create, insert, remove
 * or dispose a matching tool strip item at the same index and subscribe to each item's
 * PropertyChanged. Property changes then flow back into the button through UpdateButton. The
 * checked item lives in one field: clicking a button sets CheckedItem, which re-marks every button
 * and raises CheckedItemChanged.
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
  /// Radio-button group that shows its items as buttons on a flowing tool strip; exactly one
  /// item is checked at a time. Group separators appear as labels on a line of their own.
  /// </summary>
  [DefaultEvent("CheckedItemChanged")]
  public class ItemPanel : UserControl, IRadioButtonGroupControl, Internal.IRadioButtonGroupControlCollectionHost
  {
    /// <summary>
    /// Fills the control with flow layout and no overflow, so items wrap onto further lines instead
    /// of hiding in an overflow menu.
    /// </summary>
    private readonly ToolStrip toolStrip;
    /// <summary>
    /// Mirrors toolStrip.Items index for index, and each entry's Tag holds its RadioButtonItem; the
    /// host methods rely on both lists keeping the same order.
    /// </summary>
    private readonly List<ToolStripItem> buttons = new List<ToolStripItem>();
    /// <summary>
    /// Null when nothing is checked; the buttons' Checked flags are derived from this field alone.
    /// </summary>
    private RadioButtonItem checkedItem;
    private ToolStripItemDisplayStyle displayStyle = ToolStripItemDisplayStyle.Image;
    private ItemPanelColorizationModes colorizationMode = ItemPanelColorizationModes.Uni;
    /// <summary>
    /// Nesting depth of BeginInit calls: layout is suspended on the first call and resumed only
    /// when the count returns to zero.
    /// </summary>
    private int initCount;

    public ItemPanel()
    {
      // The collection gets this panel as its host, which receives the AddItem, RemoveItem and
      // ClearItems calls below.
      Items = new RadioButtonItemCollection(this);
      toolStrip = new ToolStrip();
      toolStrip.Dock = DockStyle.Fill;
      toolStrip.GripStyle = ToolStripGripStyle.Hidden;
      toolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
      toolStrip.CanOverflow = false;
      toolStrip.ImageScalingSize = new Size(16, 16);
      toolStrip.ShowItemToolTips = true;
      // Installed before any item exists, so every button is drawn by the chosen renderer from the
      // start.
      ApplyColorizationMode();
      Controls.Add(toolStrip);
    }

    #region Properties

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public RadioButtonItemCollection Items { get; private set; }

    [DefaultValue(typeof(Size), "16,16")]
    public Size ImageSize
    {
      get => toolStrip.ImageScalingSize;
      set
      {
        if (toolStrip.ImageScalingSize == value)
          return;
        toolStrip.ImageScalingSize = value;
        // Icons are requested from the providers at ImageSize, so each button's image is fetched
        // again at the new size.
        RefreshImages();
      }
    }

    [DefaultValue(ToolStripItemDisplayStyle.Image)]
    public ToolStripItemDisplayStyle DisplayStyle
    {
      get => displayStyle;
      set
      {
        if (displayStyle == value)
          return;
        displayStyle = value;
        // Only buttons take the style; separator labels keep showing their text.
        foreach (var btn in buttons)
          if (btn is Internal.ItemPanelToolStripButton)
            btn.DisplayStyle = value;
      }
    }

    [DefaultValue(ItemPanelColorizationModes.Uni)]
    public ItemPanelColorizationModes ColorizationMode
    {
      get => colorizationMode;
      set
      {
        if (colorizationMode == value)
          return;
        colorizationMode = value;
        ApplyColorizationMode();
      }
    }

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public RadioButtonItem CheckedItem
    {
      get => checkedItem;
      set
      {
        if (checkedItem == value)
          return;
        checkedItem = value;
        // Buttons are re-marked before the event is raised, so handlers see a matching strip; a
        // null value unchecks them all.
        UpdateCheckStates();
        CheckedItemChanged?.Invoke(this, EventArgs.Empty);
      }
    }

    public event EventHandler CheckedItemChanged;

    #endregion

    /// <summary>
    /// Checks the first enabled item that is not a group separator.
    /// </summary>
    public void CheckFirstItem()
    {
      foreach (RadioButtonItem itm in Items)
      {
        // If no item qualifies, CheckedItem keeps its value and no event fires.
        if (itm.ItemType == RadioButtonItemTypes.Default && itm.Enabled)
        {
          CheckedItem = itm;
          return;
        }
      }
    }

    public override Size GetPreferredSize(Size proposedSize)
    {
      var size = toolStrip.GetPreferredSize(proposedSize);
      // The strip's own size plus this control's padding, e.g. a strip preferring 120 x 25 with
      // padding 2 on every side gives 124 x 29.
      return new Size(size.Width + Padding.Horizontal, size.Height + Padding.Vertical);
    }

    #region ISupportInitialize

    public void BeginInit()
    {
      // Post-increment: only the call that moves the count from 0 to 1 suspends layout.
      if (initCount++ == 0)
        toolStrip.SuspendLayout();
    }

    public void EndInit()
    {
      // An EndInit without a matching BeginInit is ignored, so the count never goes negative.
      if (initCount == 0)
        return;
      if (--initCount == 0)
        toolStrip.ResumeLayout(true);
    }

    #endregion

    #region IRadioButtonGroupControlCollectionHost

    void Internal.IRadioButtonGroupControlCollectionHost.AddItem(RadioButtonItem value, int index)
    {
      var btn = CreateButton(value);
      buttons.Insert(index, btn);
      toolStrip.Items.Insert(index, btn);
      value.PropertyChanged += Item_PropertyChanged;
      // Runs only after insertion because UpdateButton looks up the button's index to set flow
      // breaks.
      UpdateButton(value, btn);
    }

    void Internal.IRadioButtonGroupControlCollectionHost.ClearItems()
    {
      foreach (var btn in buttons)
      {
        // Only tagged items are unsubscribed, so cleared items no longer reach buttons that are
        // disposed.
        if (btn.Tag is RadioButtonItem itm)
          itm.PropertyChanged -= Item_PropertyChanged;
        btn.Dispose();
      }
      buttons.Clear();
      toolStrip.Items.Clear();
      // Goes through the setter, so CheckedItemChanged fires if an item was checked.
      CheckedItem = null;
    }

    void Internal.IRadioButtonGroupControlCollectionHost.RemoveItem(int index)
    {
      var btn = buttons[index];
      buttons.RemoveAt(index);
      toolStrip.Items.Remove(btn);
      var itm = btn.Tag as RadioButtonItem;
      // Unsubscribing before disposal keeps later changes of the removed item from reaching this
      // panel.
      if (itm != null)
        itm.PropertyChanged -= Item_PropertyChanged;
      btn.Dispose();
      // Removing the checked item clears the selection and raises CheckedItemChanged; removing any
      // other item leaves the selection alone.
      if (itm != null && itm == checkedItem)
        CheckedItem = null;
    }

    #endregion

    #region Implementation

    private ToolStripItem CreateButton(RadioButtonItem itm)
    {
      if (itm.ItemType == RadioButtonItemTypes.GroupSeparator)
        return new ToolStripLabel { Tag = itm, Font = new Font(Font, FontStyle.Bold) };
      // ImageScaling None draws the provider's image at its own size instead of stretching it.
      var btn = new Internal.ItemPanelToolStripButton { Tag = itm, DisplayStyle = displayStyle, ImageScaling = ToolStripItemImageScaling.None };
      btn.Click += Button_Click;
      return btn;
    }

    private ToolStripItem FindButton(RadioButtonItem itm)
    {
      // Linear search by reference on Tag; returns null when the item has no button.
      foreach (var btn in buttons)
        if (btn.Tag == itm)
          return btn;
      return null;
    }

    private void UpdateButton(RadioButtonItem itm, ToolStripItem btn)
    {
      btn.Text = itm.Text;
      btn.ToolTipText = itm.ToolTipText;
      btn.Enabled = itm.Enabled;
      // A separator starts its own line; an item with FlowBreak ends the line behind it.
      int index = buttons.IndexOf(btn);
      if (itm.ItemType == RadioButtonItemTypes.GroupSeparator && index > 0)
        SetFlowBreak(buttons[index - 1], true);
      // Set on every update, so clearing the item's FlowBreak flag removes the break again.
      SetFlowBreak(btn, itm.FlowBreak);
      if (btn is Internal.ItemPanelToolStripButton button)
      {
        button.Image = GetImage(itm);
        // Labels get neither image nor check mark.
        button.Checked = itm == checkedItem;
      }
    }

    private void SetFlowBreak(ToolStripItem btn, bool value)
    {
      // Under the Flow layout style the settings are FlowLayoutSettings; under any other style the
      // break is skipped.
      if (toolStrip.LayoutSettings is FlowLayoutSettings fls)
        fls.SetFlowBreak(btn, value);
    }

    private Image GetImage(RadioButtonItem itm)
    {
      if (itm.IconProvider == null)
        return null;
      // The icon is requested at the current ImageSize and against the control's BackColor, both
      // converted to the drawing library's types.
      var args = new IconProviderArgs(ImageSize.FromGDI(), BackColor.FromGDI(), WinformsFactory.Default);
      // A provider that returns no icon leaves the button without an image.
      return itm.IconProvider.GetIcon(args)?.ToGDI();
    }

    private void RefreshImages()
    {
      foreach (var btn in buttons)
        if (btn is Internal.ItemPanelToolStripButton && btn.Tag is RadioButtonItem itm)
          btn.Image = GetImage(itm);
    }

    private void UpdateCheckStates()
    {
      foreach (var btn in buttons)
        if (btn is Internal.ItemPanelToolStripButton button)
          button.Checked = button.Tag == checkedItem && checkedItem != null;
    }

    private void ApplyColorizationMode()
    {
      // Sunken uses the nested renderer; every other mode uses the professional renderer with
      // square corners.
      toolStrip.Renderer = colorizationMode == ItemPanelColorizationModes.Sunken
        ? new SunkenRenderer()
        : (ToolStripRenderer)new ToolStripProfessionalRenderer { RoundedEdges = false };
    }

    private void Button_Click(object sender, EventArgs e)
    {
      var btn = (ToolStripItem)sender;
      // CheckOnClick would uncheck the checked item; a radio group keeps it checked.
      CheckedItem = (RadioButtonItem)btn.Tag;
      // When the clicked item is already checked the setter returns early, so this call re-applies
      // the check marks anyway.
      UpdateCheckStates();
    }

    private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      var itm = (RadioButtonItem)sender;
      // Events from items that have no button are ignored.
      var btn = FindButton(itm);
      if (btn == null)
        return;
      if (e.PropertyName == nameof(RadioButtonItem.ItemType))
      {
        // Separator and button are different tool strip items: replace the old one.
        int index = buttons.IndexOf(btn);
        btn.Dispose();
        toolStrip.Items.Remove(btn);
        btn = CreateButton(itm);
        buttons[index] = btn;
        toolStrip.Items.Insert(index, btn);
      }
      // Runs for every property change, also right after a replacement, so the new item receives
      // text, tooltip, enabled state, flow break and image.
      UpdateButton(itm, btn);
    }

    /// <summary>
    /// Draws checked and pressed buttons recessed instead of highlighted.
    /// </summary>
    private class SunkenRenderer : ToolStripSystemRenderer
    {
      protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
      {
        var btn = e.Item as ToolStripButton;
        // Bounds are in the item's own coordinates, so they start at the origin.
        var bounds = new Rectangle(Point.Empty, e.Item.Size);
        // Checked or pressed buttons are drawn sunken and a hovered item raised; anything else is
        // drawn by the system renderer.
        if (btn != null && (btn.Checked || btn.Pressed))
        {
          ControlPaint.DrawBorder3D(e.Graphics, bounds, Border3DStyle.Sunken);
          return;
        }
        if (e.Item.Selected)
        {
          ControlPaint.DrawBorder3D(e.Graphics, bounds, Border3DStyle.RaisedInner);
          return;
        }
        base.OnRenderButtonBackground(e);
      }

      protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
      {
        // no border around the group
      }
    }

    #endregion
  }
}
