/*
 * A wizard page where the user builds a sort order from the provider's schema columns. Activate
 * fills cmbColumns from Provider.Schema. Add, Remove, Up, Down and the direction combo edit
 * lstItems, whose entries are column names with an optional " DESC" suffix, and each edit queues a
 * deferred ValidatePage. ValidatePage rebuilds the provider's OrderBy from the list in its shown
 * order and then reloads the preview grid from Provider.Preview. Provider must be set before
 * Activate, and it must be an SQLBasedDataProvider when ValidatePage runs, because it is cast
 * directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Common.Utilities;
using BriveVik.Common.Winforms;

namespace BriveVik.Data.Providers.Common
{
  public class PageChooseOrder : WizardPage
  {
    private IContainer components;
    protected DataGridView gridPreview;
    protected ComboBoxPlus cmbColumns;
    protected ListBox lstItems;
    protected GroupBox groupBox1;
    protected Button btnAdd;
    protected Button btnRemove;
    protected ComboBoxPlus cmbDirection;
    protected Button btnUp;
    protected Button btnDown;

    public PageChooseOrder()
    {
      InitializeComponent();
      // InitializeComponent sets AllCells here. None lets ShowPreview size the columns once from
      // the displayed cells and then cap their widths.
      this.gridPreview.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

      // Events
      NextPressed += PageChooseOrder_NextPressed;
      // Finish goes through the same handler as Next.
      FinishPressed += PageChooseOrder_NextPressed;
      // InitializeComponent leaves both flags false. They are turned on because this page always
      // allows moving on: an empty list just gives an empty OrderBy.
      CanNext = true;
      CanFinish = true;
    }

    IDataProvider provider;
    public IDataProvider Provider
    {
      get
      {
        return provider;
      }
      set
      {
        provider = value;
      }
    }

    bool gridScaled;
    /// <summary>
    /// gridPreview is scaled once, and only when the design-time scaling dimensions differ from the
    /// current ones. gridScaled stops later ScaleControl calls from scaling it again.
    /// </summary>
    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      base.ScaleControl(factor, specified);
      if (AutoScaleDimensions != CurrentAutoScaleDimensions && gridPreview != null && !gridScaled)
      {
        gridPreview.ScaleControl(factor, false);
        gridScaled = true;
      }
    }

    /// <summary>
    /// Throws if Provider is null. Activate catches the error and reports it.
    /// </summary>
    protected virtual void FillCombo()
    {
      IDataProvider oProv = Provider;
      DataTable oSchema = oProv.Schema;

      cmbColumns.Items.Clear();
      foreach (DataColumn oC in oSchema.Columns)
      {
        cmbColumns.Items.Add(oC.ColumnName);
      }

      // Clearing the items removes the selection, so the first column gets selected whenever the
      // schema has any columns.
      if (cmbColumns.SelectedIndex < 0 &&
        cmbColumns.Items.Count > 0)
        cmbColumns.SelectedIndex = 0;
    }

    /// <summary>
    /// Leaves the grid untouched when no table name is set. Any error from Preview unbinds the grid
    /// and is reported. Errors while sizing the columns are ignored, so a grid that is already
    /// bound stays visible.
    /// </summary>
    protected virtual void ShowPreview()
    {
      if (Provider == null || Provider.TableName == null || Provider.TableName == "")
        return;

      using (new WaitCursor())
      {
        // Unbinding and clearing the columns first drops the previous result's columns, since the
        // new result can have a different shape.
        this.gridPreview.DataSource = null;
        this.gridPreview.Columns.Clear();
        this.gridPreview.SelectionMode = DataGridViewSelectionMode.CellSelect;

        try
        {
          gridPreview.DataSource = Provider.Preview;
          try
          {
            gridPreview.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
            foreach (DataGridViewColumn c in gridPreview.Columns)
              if (c.Width > 300)
                c.Width = 300;
          }
          catch { }
        }
        catch (Exception ex)
        {
          gridPreview.DataSource = null;
          TraceHelper.DisplayError(this.ToIWindow(), ex, true);
        }
      }
    }

    public override void Activate()
    {
      try
      {
        FillCombo();
      }
      catch (Exception ex)
      {
        TraceHelper.DisplayError(this.ToIWindow(), ex);
      }
      finally
      {
        // base.Activate runs in finally, so it still runs when FillCombo fails.
        base.Activate();
      }
    }

    /// <summary>
    /// Example with items ["Name", "Date DESC"]: with UseSQLBrackets the result is "[Name], [Date]
    /// DESC", and without it "Name, Date DESC". The 5-character " DESC" suffix is stripped before
    /// bracketing so the brackets enclose only the name.
    /// </summary>
    public override bool ValidatePage(bool MessageAllowed)
    {
      SQLBasedDataProvider prov = (SQLBasedDataProvider)Provider;
      prov.OrderBy = "";
      foreach (object o in lstItems.Items)
      {
        string name;
        if(o.ToString().EndsWith(" DESC"))
          name = o.ToString().Substring(0, o.ToString().Length - 5);
        else
          name = o.ToString();

        if (prov.OrderBy.Length > 0)
          prov.OrderBy += ", ";

        if (prov.UseSQLBrackets)
          prov.OrderBy += "[";
        prov.OrderBy += name;
        if (prov.UseSQLBrackets)
          prov.OrderBy += "]";

        // A name shorter than its list entry means the suffix was stripped, so the direction is
        // added back after the closing bracket.
        if (name.Length < o.ToString().Length)
          prov.OrderBy += " DESC";
      }
      ShowPreview();
      FireChanged();
      bool res = base.ValidatePage(MessageAllowed);
      return res;
    }

    #region Formular-Events

    /// <summary>
    /// Up is disabled on the first entry and Down on the last. Setting cmbDirection.SelectedIndex
    /// fires cmbDirection_SelectedIndexChanged, which rewrites the same entry unchanged and queues
    /// validation.
    /// </summary>
    protected virtual void lstItems_SelectedIndexChanged(object sender, EventArgs e)
    {
      bool enable = lstItems.SelectedIndex >= 0;
      btnDown.Enabled = enable && lstItems.SelectedIndex < lstItems.Items.Count - 1;
      btnUp.Enabled = enable && lstItems.SelectedIndex > 0;
      btnRemove.Enabled = 
        cmbDirection.Enabled = enable;

      if (lstItems.SelectedIndex == -1)
        return;

      var orderBy = lstItems.SelectedItem.ToString();
      if (orderBy.EndsWith(" DESC"))
        cmbDirection.SelectedIndex = 1;
      else
        cmbDirection.SelectedIndex = 0;
    }

    private void lstItems_DoubleClick(object sender, EventArgs e)
    {
      if (lstItems.SelectedIndex >= 0)
      {
        // Validates before advancing so that OrderBy reflects the current list.
        ValidatePage(true);
        ParentWizard.GoNext();
      }
    }

    private void PageChooseOrder_Load(object sender, EventArgs e)
    {
      cmbColumns.Focus();
      cmbColumns.Select();
      ShowPreview();
    }

    private void gridPreview_RowErrorTextNeeded(object sender, DataGridViewRowErrorTextNeededEventArgs e)
    {
    }

    /// <summary>
    /// Stops the grid from throwing on bad cell values and reports the error through tracing
    /// instead.
    /// </summary>
    private void gridPreview_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
      e.ThrowException = false;
      e.Exception.TraceAndReportError(true, true);
    }

    private void PageChooseOrder_NextPressed(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (e.Cancel)
        return;
    }


    protected virtual void btnAdd_Click(object sender, EventArgs e)
    {
      // A column already listed in either direction is not added a second time. New entries start
      // ascending and become selected. Validation is queued even when nothing was added.
      string newItem = cmbColumns.Items[cmbColumns.SelectedIndex].ToString();
      if(!lstItems.Items.Contains(newItem) && !lstItems.Items.Contains(newItem + " DESC"))
        lstItems.SelectedIndex = lstItems.Items.Add(newItem);
      Deferrer.EnqueueDeferredAction("ValidatePage", ()
         => ValidatePage(true));
    }

    protected virtual void btnRemove_Click(object sender, EventArgs e)
    {
      if (lstItems.SelectedIndex >= 0)
        lstItems.Items.RemoveAt(lstItems.SelectedIndex);
      Deferrer.EnqueueDeferredAction("ValidatePage", ()
         => ValidatePage(true));
    }

    protected virtual void btnUp_Click(object sender, EventArgs e)
    {
      // The button is enabled only when SelectedIndex > 0. The entry is removed, inserted one slot
      // higher and reselected, so the buttons and the direction combo follow it.
      string item = lstItems.SelectedItem.ToString();
      int index = lstItems.SelectedIndex;
      lstItems.Items.RemoveAt(index);
      lstItems.Items.Insert(index - 1, item);
      lstItems.SelectedIndex = index - 1;
      Deferrer.EnqueueDeferredAction("ValidatePage", ()
         => ValidatePage(true));
    }

    protected virtual void btnDown_Click(object sender, EventArgs e)
    {
      // The button is enabled only when the entry is not last. The entry moves one slot lower and
      // stays selected.
      string item = lstItems.SelectedItem.ToString();
      int index = lstItems.SelectedIndex;
      lstItems.Items.RemoveAt(index);
      lstItems.Items.Insert(index + 1, item);
      lstItems.SelectedIndex = index + 1;
      Deferrer.EnqueueDeferredAction("ValidatePage", ()
         => ValidatePage(true));
    }

    protected virtual void cmbDirection_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (lstItems.SelectedIndex == -1)
        return;

      // Example: "Price" with direction index 1 becomes "Price DESC". Index 0 turns "Price DESC"
      // back into "Price".
      string item = lstItems.SelectedItem.ToString();
      if (item.EndsWith(" DESC"))
        item = item.Substring(0, item.Length - 5);
      if (cmbDirection.SelectedIndex == 1)
        item += " DESC";
      lstItems.Items[lstItems.SelectedIndex] = item;
      Deferrer.EnqueueDeferredAction("ValidatePage", ()
         => ValidatePage(true));
    }
    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(PageChooseOrder));
      DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
      this.cmbColumns = new ComboBoxPlus();
      this.lstItems = new ListBox();
      this.groupBox1 = new GroupBox();
      this.gridPreview = new DataGridView();
      this.btnAdd = new Button();
      this.btnRemove = new Button();
      this.cmbDirection = new ComboBoxPlus();
      this.btnUp = new Button();
      this.btnDown = new Button();
      this.groupBox1.SuspendLayout();
      ((ISupportInitialize)this.gridPreview).BeginInit();
      this.SuspendLayout();
      // 
      // cmbColumns
      // 
      resources.ApplyResources(this.cmbColumns, "cmbColumns");
      this.cmbColumns.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cmbColumns.FormattingEnabled = true;
      this.cmbColumns.Name = "cmbColumns";
      // 
      // lstItems
      // 
      resources.ApplyResources(this.lstItems, "lstItems");
      this.lstItems.FormattingEnabled = true;
      this.lstItems.Name = "lstItems";
      this.lstItems.SelectedIndexChanged += new EventHandler(this.lstItems_SelectedIndexChanged);
      this.lstItems.DoubleClick += new EventHandler(this.lstItems_DoubleClick);
      // 
      // groupBox1
      // 
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Controls.Add(this.gridPreview);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // gridPreview
      // 
      this.gridPreview.AllowUserToAddRows = false;
      this.gridPreview.AllowUserToDeleteRows = false;
      this.gridPreview.AllowUserToResizeColumns = false;
      this.gridPreview.AllowUserToResizeRows = false;
      this.gridPreview.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
      headerStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
      headerStyle.BackColor = SystemColors.Control;
      headerStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      headerStyle.ForeColor = SystemColors.WindowText;
      headerStyle.SelectionBackColor = SystemColors.Highlight;
      headerStyle.SelectionForeColor = SystemColors.HighlightText;
      headerStyle.WrapMode = DataGridViewTriState.False;
      this.gridPreview.ColumnHeadersDefaultCellStyle = headerStyle;
      this.gridPreview.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      resources.ApplyResources(this.gridPreview, "gridPreview");
      this.gridPreview.Name = "gridPreview";
      this.gridPreview.ReadOnly = true;
      this.gridPreview.SelectionMode = DataGridViewSelectionMode.CellSelect;
      this.gridPreview.ShowCellErrors = false;
      this.gridPreview.ShowRowErrors = false;
      this.gridPreview.DataError += new DataGridViewDataErrorEventHandler(this.gridPreview_DataError);
      this.gridPreview.RowErrorTextNeeded += new DataGridViewRowErrorTextNeededEventHandler(this.gridPreview_RowErrorTextNeeded);
      // 
      // btnAdd
      // 
      resources.ApplyResources(this.btnAdd, "btnAdd");
      this.btnAdd.Name = "btnAdd";
      this.btnAdd.UseVisualStyleBackColor = true;
      this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
      // 
      // btnRemove
      // 
      resources.ApplyResources(this.btnRemove, "btnRemove");
      this.btnRemove.Name = "btnRemove";
      this.btnRemove.UseVisualStyleBackColor = true;
      this.btnRemove.Click += new EventHandler(this.btnRemove_Click);
      // 
      // cmbDirection
      // 
      resources.ApplyResources(this.cmbDirection, "cmbDirection");
      this.cmbDirection.DropDownStyle = ComboBoxStyle.DropDownList;
      this.cmbDirection.FormattingEnabled = true;
      this.cmbDirection.Items.AddRange(new object[] {
        resources.GetString("cmbDirection.Items"),
        resources.GetString("cmbDirection.Items1")});
      this.cmbDirection.Name = "cmbDirection";
      this.cmbDirection.SelectedIndexChanged += new EventHandler(this.cmbDirection_SelectedIndexChanged);
      // 
      // btnUp
      // 
      resources.ApplyResources(this.btnUp, "btnUp");
      this.btnUp.Name = "btnUp";
      this.btnUp.UseVisualStyleBackColor = true;
      this.btnUp.Click += new EventHandler(this.btnUp_Click);
      // 
      // btnDown
      // 
      resources.ApplyResources(this.btnDown, "btnDown");
      this.btnDown.Name = "btnDown";
      this.btnDown.UseVisualStyleBackColor = true;
      this.btnDown.Click += new EventHandler(this.btnDown_Click);
      // 
      // PageChooseOrder
      // 
      this.AutoScaleMode = AutoScaleMode.Inherit;
      this.CanFinish = false;
      this.CanNext = false;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.btnDown);
      this.Controls.Add(this.btnUp);
      this.Controls.Add(this.cmbDirection);
      this.Controls.Add(this.btnRemove);
      this.Controls.Add(this.btnAdd);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.lstItems);
      this.Controls.Add(this.cmbColumns);
      this.Name = "PageChooseOrder";
      this.Load += new EventHandler(this.PageChooseOrder_Load);
      this.groupBox1.ResumeLayout(false);
      ((ISupportInitialize)this.gridPreview).EndInit();
      this.ResumeLayout(false);
    }
  }
}
