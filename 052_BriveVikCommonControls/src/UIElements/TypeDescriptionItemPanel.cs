/*
 * A user control that fills a radio-button item panel from any enumerable data source, turning
 * each element into an item through the type description that Descriptor returns for it. Image
 * size, display style and colorization pass straight through to the inner panel. Setting
 * DataSource, LineBreakOptions or GroupLabellingOptions rebuilds every item through FillItems.
 * FillItems sorts items by group name, inserts a labelled separator at each group change when
 * ShowCategories is set, and sets a flow break where the line category changes. Selection is
 * exposed as the Tag of the checked item, and the panel's checked-item change is re-raised as
 * SelectedItemChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.RadioButtonGroups;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.UIElements
{
  public class TypeDescriptionItemPanel : UserControl
  {
    public TypeDescriptionItemPanel()
    {
      this.InitializeComponent();
    }

    private RadioButtonGroups.ItemPanel ItemPanel
    {
      get { return this.itemPanel1; }
    }

    public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
    {
      return this.ItemPanel.GetPreferredSize(proposedSize);
    }

    [DefaultValue(typeof(System.Drawing.Size), "16,16")]
    public System.Drawing.Size ImageSize
    {
      get { return this.ItemPanel.ImageSize; }
      set { this.ItemPanel.ImageSize = value; }
    }

    [DefaultValue(ToolStripItemDisplayStyle.Image)]
    public ToolStripItemDisplayStyle DisplayStyle
    {
      get { return this.ItemPanel.DisplayStyle; }
      set { this.ItemPanel.DisplayStyle = value; }
    }

    [DefaultValue(ItemPanelColorizationModes.Uni)]
    public ItemPanelColorizationModes ColorizationMode
    {
      get { return this.ItemPanel.ColorizationMode; }
      set { this.ItemPanel.ColorizationMode = value; }
    }

    /// <summary>
    /// Chooses which category of each description decides where flow breaks fall. An unchanged
    /// value skips the rebuild.
    /// </summary>
    private CategoryOptions lineBreakOptions = CategoryOptions.AllCategories;
    [DefaultValue(CategoryOptions.AllCategories)]
    public CategoryOptions LineBreakOptions
    {
      get { return this.lineBreakOptions; }
      set
      {
        if (this.lineBreakOptions == value)
          return;
        this.lineBreakOptions = value;
        this.FillItems();
      }
    }

    /// <summary>
    /// Chooses which category names the groups that items are sorted by and labelled with.
    /// </summary>
    private CategoryOptions groupLabellingOptions = CategoryOptions.AllCategories;
    [DefaultValue(CategoryOptions.AllCategories)]
    public CategoryOptions GroupLabellingOptions
    {
      get { return this.groupLabellingOptions; }
      set
      {
        if (this.groupLabellingOptions == value)
          return;
        this.groupLabellingOptions = value;
        this.FillItems();
      }
    }

    private object _dataSource;
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object DataSource
    {
      get { return this._dataSource; }
      set
      {
        // Every assignment rebuilds the items, even when the same object is assigned again.
        this._dataSource = value;
        this.FillItems();
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public object SelectedItem
    {
      get { return ((ItemPanel.CheckedItem != null) ? ItemPanel.CheckedItem.Tag : null); }
      set
      {
        // Matching uses reference equality on object, so the value must be the same instance that
        // came from the data source. When nothing matches, the current check stays as it is.
        RadioButtonItem itm = ItemPanel.Items.Cast<RadioButtonItem>().Where(
          (_itm) => (_itm.Tag == value)).FirstOrDefault();
        if (itm != null)
          this.ItemPanel.CheckedItem = itm;
      }
    }

    /// <summary>
    /// Read only inside FillItems, so a new descriptor takes effect at the next rebuild.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public UITypeDescriptor Descriptor { get; set; } = UITypeDescriptor.Default;

    /// <summary>
    /// Also read only during FillItems; changing it alone does not rebuild the items.
    /// </summary>
    public bool ShowCategories { get; set; }

    public void SelectFirstItem()
    {
      this.ItemPanel.CheckFirstItem();
    }

    public event EventHandler SelectedItemChanged;
    private void RaiseSelectedItemChanged()
    {
      if (SelectedItemChanged != null)
        SelectedItemChanged(this, EventArgs.Empty);
    }

    private void ItemPanel1_CheckedItemChanged(object sender, EventArgs e)
    {
      this.RaiseSelectedItemChanged();
    }

    /// <summary>
    /// None gives an empty string, AllCategories takes the last category and any other option takes
    /// the first. For example, categories [A, B] under AllCategories yield B's FullCaption. A
    /// missing category or a null caption becomes an empty string, so the group and line
    /// comparisons never see null.
    /// </summary>
    private static string GetCategoryName(TypeDescription td, CategoryOptions co)
    {
      if (co == CategoryOptions.None)
        return string.Empty; ;
      TypeDescription cat;
      if (co == CategoryOptions.AllCategories)
        cat = td.Categories.LastOrDefault();
      else
        cat = (TypeDescription)td.Categories.FirstOrDefault();
      return ((cat != null) ? cat.FullCaption : null) ?? string.Empty;
    }

    private string GetGroupName(TypeDescription td)
    {
      return GetCategoryName(td, this.GroupLabellingOptions);
    }

    private string GetLineCategoryName(TypeDescription td)
    {
      return GetCategoryName(td, this.LineBreakOptions);
    }

    /// <summary>
    /// Keeps each source object beside its description, so the query can filter and sort on the
    /// description and still put the original object into Tag.
    /// </summary>
    class _ObjDescTuple
    {
      public _ObjDescTuple(object obj, TypeDescription td)
      {
        this.Object = obj;
        this.TypeDescription = td;
      }

      public object Object { get; private set; }
      public TypeDescription TypeDescription { get; private set; }
    };

    private void FillItems()
    {
      // The panel is cleared first, so a null or non-enumerable source leaves it empty.
      this.ItemPanel.Items.Clear();
      if (this.DataSource == null)
        return;
      var dataEnum = this.DataSource as IEnumerable;
      if (dataEnum == null)
        return;
      var imgSize = this.ItemPanel.ImageSize.FromGDI();
      // Elements with no description are dropped. LINQ orderby is stable, so items keep their
      // source order within a group.
      var weightedObjects =
        (from _obj in dataEnum.Cast<object>()
         select new _ObjDescTuple(_obj, this.Descriptor.GetTypeDescription(_obj, null, imgSize, false))
         into _tupel
         where _tupel.TypeDescription != null
         orderby GetGroupName(_tupel.TypeDescription)
         select _tupel);
      // Both hold the values of the previous item. Because category is still null for the first
      // item, that item never triggers a flow break.
      string category = null;
      string group = null;
      var itms = new List<RadioButtonItem>();
      foreach (var tupel in weightedObjects)
      {
        // The index is taken before any separator is added, so insertPos - 1 always points at the
        // previous real item. For example, if X was under line category A and the current item is
        // under B, X gets FlowBreak and the new separator follows it.
        int insertPos = itms.Count;
        var td = tupel.TypeDescription;
        string gr = this.GetGroupName(td);
        string cat = this.GetLineCategoryName(td);
        // Because group starts as null, the first item that has categories always gets a
        // separator, even when its label is empty.
        if (ShowCategories && (td.Categories.Count > 0) && (group != gr))
        {
          RadioButtonItem separator = new RadioButtonItem();
          separator.ItemType = RadioButtonItemTypes.GroupSeparator;
          separator.Text = gr;
          itms.Add(separator);
        }
        var item = new RadioButtonItem();
        item.Text = td.Caption;
        item.IconProvider = td.IconProvider;
        item.Tag = tupel.Object;
        item.ToolTipText = td.ToolTipText;
        if (((category != null) && (td.Categories.Count > 0)) && (category != cat))
          itms[insertPos - 1].FlowBreak = true;
        group = gr;
        category = cat;
        itms.Add(item);
      }
      // All items, separators included, are added to the panel in a single call.
      this.ItemPanel.Items.AddRange(itms.ToArray());
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.itemPanel1 = new BriveVik.Common.Controls.RadioButtonGroups.ItemPanel();
      this.SuspendLayout();
      this.itemPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.itemPanel1.Location = new System.Drawing.Point(0, 0);
      this.itemPanel1.Name = "itemPanel1";
      this.itemPanel1.Size = new System.Drawing.Size(575, 349);
      this.itemPanel1.TabIndex = 0;
      this.itemPanel1.CheckedItemChanged += new System.EventHandler(this.ItemPanel1_CheckedItemChanged);
      this.Controls.Add(this.itemPanel1);
      this.Name = "TypeDescriptionItemPanel";
      this.Size = new System.Drawing.Size(575, 349);
      this.ResumeLayout(false);
    }

    private System.ComponentModel.IContainer components;
    private BriveVik.Common.Controls.RadioButtonGroups.ItemPanel itemPanel1;
  }
}
