/*
 * A drop-down control whose owner-drawn list box shows each element of the data source through the
 * type description that Descriptor returns. DataRefresh runs on Load, refills the list with the
 * raw objects and sizes the drop-down from the longest caption and the item count. Each row is
 * painted from a freshly requested description. Selecting a row raises the selection event and
 * closes the drop-down.
 */
using System;
using BriveVik.Common.UIElements;
using BriveVik.Drawing;
using BriveVik.Drawing.Winforms;

namespace BriveVik.Common.Controls.UIElements
{
  public class TypeDescriptionList : Boxes.DropDownControl
  {
    public TypeDescriptionList()
    {
      InitializeComponent();
    }

    protected System.Windows.Forms.ListBox ListBox
    {
      get { return listBox1; }
    }

    protected override void ScaleControl(System.Drawing.SizeF factor, System.Windows.Forms.BoundsSpecified specified)
    {
      base.ScaleControl(factor, specified);
      if (this.ListBox != null)
      {
        // Fixed owner-draw rows are scaled by the height factor and truncated, so 18 at factor
        // 1.25 becomes 22.
        this.ListBox.ItemHeight = (int)(this.ListBox.ItemHeight * factor.Height);
      }
    }

    /// <summary>
    /// The getter reads the list box selection while the setter goes to the base. Row highlighting
    /// compares against base.SelectedItem.
    /// </summary>
    public override object SelectedItem
    {
      get
      {
        if (this.ListBox.SelectedItem == null)
          return null;
        return this.ListBox.SelectedItem;
      }
      set
      {
        base.SelectedItem = value;
      }
    }

    private void TypeDescriptionList_Load(object sender, EventArgs e)
    {
      this.DataRefresh();
    }

    public void DataRefresh()
    {
      this.ListBox.Items.Clear();
      // The longest caption is chosen by character count, not by measured width. With no source,
      // the list is left empty and the sizes are not changed.
      string longestCaption = "";
      if (this.DataSourceAsEnumerable == null)
        return;

      int objCount = 0;
      foreach (var obj in this.DataSourceAsEnumerable)
      {
        var td = this.Descriptor.GetTypeDescription(obj, null, default(Drawing.Size), false);
        var caption = td.FullCaption;
        if (caption.Length > longestCaption.Length)
          longestCaption = caption;
        this.ListBox.Items.Add(obj);
        objCount++;
      }
      using (var gfx = this.CreateGraphics())
      {
        var size = gfx.MeasureString(longestCaption, this.ListBox.Font);
        // The drop-down is widened only when the caption is wider than the control, with 20 pixels
        // of padding and a cap of 800. For example, a 350-pixel caption gives 370.
        if (Width < size.Width)
        {
          this.DropDownWidth = Math.Min((int)size.Width + 20, 800);
        }
      }
      // Ten rows of 18 give 181; twenty rows would give 361 and are capped at 300.
      this.DropDownHeight = Math.Min((objCount * this.ListBox.ItemHeight) + 1, 300);
    }

    private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Only a non-null selection fires the event and closes the drop-down.
      if (this.SelectedItem != null)
      {
        this.FireSelectedItemChanged();
        this.Close();
      }
    }

    protected virtual void OnDrawItemBackground(System.Windows.Forms.DrawItemEventArgs e, bool isSelectedItem)
    {
      e.DrawBackground();
      if (isSelectedItem)
      {
        e.Graphics.FillRectangle(System.Drawing.SystemBrushes.Highlight, e.Bounds);
      }
    }

    protected virtual void OnDrawItem(System.Windows.Forms.DrawItemEventArgs e, object item, bool isSelectedItem)
    {
      // The brush comes from the row's fore color, and selected rows switch to the system
      // highlight text brush.
      Brush textBrush = new SolidBrush(e.ForeColor.FromGDI());
      if (isSelectedItem)
        textBrush = SystemBrushes.HighlightText;
      var td = this.Descriptor.GetTypeDescription(item, null, default(Drawing.Size), false);

      DrawTypeDescriptionArgs dra = new DrawTypeDescriptionArgs();
      dra.Graphics = e.Graphics.FromGDI();
      dra.Font = e.Font.FromGDI();
      dra.Brush = textBrush;
      dra.Bounds = e.Bounds.FromGDI();
      dra.BackColor = this.listBox1.BackColor.FromGDI();
      td.Draw( dra);
    }

    private void listBox1_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
    {
      object item = null;
      // An index of -1 means there is no row to paint, so only the background is drawn.
      if (e.Index >= 0)
        item = this.listBox1.Items[e.Index];
      bool isSelected = ((item != null) && (base.SelectedItem == item));
      this.OnDrawItemBackground(e, isSelected);
      if (item == null)
        return;
      this.OnDrawItem(e, item, isSelected);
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
      this.listBox1 = new System.Windows.Forms.ListBox();
      this.SuspendLayout();
      this.listBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.listBox1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.listBox1.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
      this.listBox1.FormattingEnabled = true;
      this.listBox1.ItemHeight = 18;
      this.listBox1.Location = new System.Drawing.Point(0, 0);
      this.listBox1.Name = "listBox1";
      this.listBox1.Size = new System.Drawing.Size(254, 228);
      this.listBox1.TabIndex = 0;
      this.listBox1.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBox1_DrawItem);
      this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.listBox1);
      this.Name = "TypeDescriptionList";
      this.Size = new System.Drawing.Size(254, 228);
      this.Load += new System.EventHandler(this.TypeDescriptionList_Load);
      this.ResumeLayout(false);
    }

    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.ListBox listBox1;
  }
}
