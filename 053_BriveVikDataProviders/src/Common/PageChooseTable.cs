/*
 * A wizard page where the user picks a table from lstItems and gets a preview grid, plus a
 * checkbox shown only with debug features that adds or removes the order and filter pages.
 * Activate calls FillCombo and then FillList; here FillCombo and ShowPreview are empty virtual
 * methods. FillList only reselects the table name stored in the registry for the provider's type.
 * Each selection change queues ValidatePage, which enables Next and Finish only for a selected
 * table with a bound, non-empty preview. On Next or Finish the chosen table and the checkbox state
 * are written to the registry under the provider type's full name.
 */
using System;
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
  public class PageChooseTable : WizardPage
  {
    private IContainer components;
    protected DataGridView gridPreview;
    protected CheckBox chkUseSpaltenbeschriftungen;
    protected ComboBoxPlus comboTyp;
    protected ListBox lstItems;
    protected GroupBox groupBox1;
    protected CheckBox cbExtended;

    public PageChooseTable()
    {
      InitializeComponent();
      // Replaces the designer's AllCells sizing with None.
      this.gridPreview.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

      // Events
      NextPressed += PageChooseTable_NextPressed;
      FinishPressed += PageChooseTable_NextPressed;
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

    protected virtual void FillList(int comboIndex)
    {
      // Needs a non-null Provider. A stored name that is missing from the list leaves the
      // selection as it is.
      string lastTable = Registry.Default.ReadValue(Provider.GetType().FullName,
          "LastTableName", "");
      if (!String.IsNullOrEmpty(lastTable))
      {
        int index = lstItems.Items.IndexOf(lastTable);
        if (index >= 0)
        {
          lstItems.SelectedIndex = index;
        }
      }
      lstItems.Focus();
    }

    bool gridScaled;
    /// <summary>
    /// Scales the grid only once, and only when the design-time and current scaling dimensions
    /// differ.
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

    protected virtual void FillCombo()
    {
    }

    protected virtual bool ShowPreview(int comboIndex, int listIndex)
    {
      return true;
    }

    public override void Activate()
    {
      if (GlobalConfig.DebugFeatures)
      {
        // The checkbox appears only for providers that support ordering or filtering, and its
        // previous state is restored from "ExtendedOptions".
        cbExtended.Visible = Provider is IOffersExtendedDataProviderOptions &&
          ((Provider as IOffersExtendedDataProviderOptions).SupportsOrdering ||
          (Provider as IOffersExtendedDataProviderOptions).SupportsFiltering);

        if (cbExtended.Visible)
          cbExtended.Checked = Registry.Default.ReadValue(Provider.GetType().FullName,
            "ExtendedOptions", false);
      }

      try
      {
        FillCombo();
        // Falls back to index 0 when nothing is selected in comboTyp.
        FillList(comboTyp.SelectedIndex >= 0 ? comboTyp.SelectedIndex : 0);
      }
      catch (Exception ex)
      {
        TraceHelper.DisplayError(this.ToIWindow(), ex);
        // A failed fill blocks both Next and Finish.
        CanNext = false;
        CanFinish = false;
      }
      finally
      {
        base.Activate();
      }
    }

    public override bool ValidatePage(bool MessageAllowed)
    {
      // Both flags need a selected table plus a bound grid with at least one column. A failing
      // base validation then clears both of them.
      CanNext = lstItems.SelectedIndex >= 0 && gridPreview.DataSource != null && gridPreview.Columns.Count > 0;
      CanFinish = lstItems.SelectedIndex >= 0 && gridPreview.DataSource != null && gridPreview.Columns.Count > 0;
      FireChanged();
      bool res = base.ValidatePage(MessageAllowed);
      if (!res)
      {
        CanNext = false;
        CanFinish = false;
      }
      return res;
    }

    #region Formular-Events

    protected virtual void lstItems_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Validation is queued rather than run right away.
      Deferrer.EnqueueDeferredAction("ValidatePage", ()
         => ValidatePage(true));
    }

    protected virtual void comboTyp_SelectedIndexChanged(object sender, EventArgs e)
    {
      try
      {
        FillList(comboTyp.SelectedIndex);
      }
      catch (Exception ex)
      {
        // Returns without queuing validation, so Next and Finish stay disabled after a failed
        // fill.
        TraceHelper.DisplayError(this.ToIWindow(), ex);
        CanNext = false;
        CanFinish = false;
        return;
      }
      Deferrer.EnqueueDeferredAction("ValidatePage", ()
        => ValidatePage(true));
    }

    private void lstItems_DoubleClick(object sender, EventArgs e)
    {
      if (lstItems.SelectedIndex >= 0)
      {
        // Validates first so that the Next and Finish flags are current before advancing.
        ValidatePage(true);
        ParentWizard.GoNext();
      }
    }

    private void PageChooseTable_Load(object sender, EventArgs e)
    {
      lstItems.Focus();
      lstItems.Select();
    }

    private void gridPreview_RowErrorTextNeeded(object sender, DataGridViewRowErrorTextNeededEventArgs e)
    {
    }

    private void gridPreview_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
      e.ThrowException = false;
      // Prevents the grid's exception dialog and reports the error through tracing.
      e.Exception.TraceAndReportError(true, true);
    }

    private void PageChooseTable_NextPressed(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (e.Cancel)
        return;
      
      // The table is remembered only when the page allowed moving on.
      if (CanNext || CanFinish)
      {
        if (lstItems.SelectedItem != null)
          Registry.Default.WriteValue(Provider.GetType().FullName,
            "LastTableName", Convert.ToString(lstItems.SelectedItem));
      }

      if (GlobalConfig.DebugFeatures)
      {
        if (CanNext || CanFinish)
        {
          if (cbExtended.Visible)
          {
            // Unchecked removes the order and filter pages after the active page, and checked
            // inserts the missing ones. NextPage is then recomputed from the changed page list:
            // the page after the active one, or null when the active page is last.
            Registry.Default.WriteValue(Provider.GetType().FullName,
              "ExtendedOptions", cbExtended.Checked);
            if (Provider is IOffersExtendedDataProviderOptions)
            {
              if (!cbExtended.Checked)
              {
                // We must remove the "Order" and "Filter" pages
                for (int pageCount = ParentWizard.ActiveIndex; pageCount < ParentWizard.PageCount; pageCount++)
                {
                  // RemoveAt(pageCount--) steps back so the page that shifts into the freed slot
                  // is checked next. Example: in [Table, Order, Filter, End] with active index 0,
                  // Order is removed at 1, the index returns to 1, and Filter is found there and
                  // removed too.
                  if (ParentWizard.Pages[pageCount] is PageChooseFilter ||
                    ParentWizard.Pages[pageCount] is PageChooseOrder)
                    ParentWizard.Pages.RemoveAt(pageCount--);
                }
              }
              else
              {
                // We must insert the pages
                if ((Provider as IOffersExtendedDataProviderOptions).SupportsOrdering &&
                   (Provider as SQLBasedDataProvider).PageOrder != null &&
                   !ParentWizard.Pages.Contains((Provider as SQLBasedDataProvider).PageOrder))
                  ParentWizard.Pages.Insert(ParentWizard.ActiveIndex + 1,
                    (Provider as SQLBasedDataProvider).PageOrder);
                // Both pages are inserted at ActiveIndex + 1. The filter page goes in second, so
                // it ends up first: [Table, Filter, Order, ...].
                if ((Provider as IOffersExtendedDataProviderOptions).SupportsFiltering &&
                  (Provider as SQLBasedDataProvider).PageFilter != null &&
                  !ParentWizard.Pages.Contains((Provider as SQLBasedDataProvider).PageFilter))
                  ParentWizard.Pages.Insert(ParentWizard.ActiveIndex + 1,
                    (Provider as SQLBasedDataProvider).PageFilter);
              }

              // as we have inserted, we must recalculate "NextPage"
              ParentWizard.NextPage = ParentWizard.ActiveIndex < ParentWizard.PageCount - 1 ?
                ParentWizard.Pages[ParentWizard.ActiveIndex + 1] : null;
            }
          }
        }
      }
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
      ComponentResourceManager resources = new ComponentResourceManager(typeof(PageChooseTable));
      DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
      this.comboTyp = new ComboBoxPlus();
      this.lstItems = new ListBox();
      this.groupBox1 = new GroupBox();
      this.gridPreview = new DataGridView();
      this.chkUseSpaltenbeschriftungen = new CheckBox();
      this.cbExtended = new CheckBox();
      this.groupBox1.SuspendLayout();
      ((ISupportInitialize)this.gridPreview).BeginInit();
      this.SuspendLayout();
      // 
      // comboTyp
      // 
      resources.ApplyResources(this.comboTyp, "comboTyp");
      this.comboTyp.DropDownStyle = ComboBoxStyle.DropDownList;
      this.comboTyp.FormattingEnabled = true;
      this.comboTyp.Name = "comboTyp";
      this.comboTyp.SelectedIndexChanged += new EventHandler(this.comboTyp_SelectedIndexChanged);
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
      // chkUseSpaltenbeschriftungen
      // 
      resources.ApplyResources(this.chkUseSpaltenbeschriftungen, "chkUseSpaltenbeschriftungen");
      this.chkUseSpaltenbeschriftungen.Name = "chkUseSpaltenbeschriftungen";
      this.chkUseSpaltenbeschriftungen.UseVisualStyleBackColor = true;
      // 
      // cbExtended
      // 
      resources.ApplyResources(this.cbExtended, "cbExtended");
      this.cbExtended.Name = "cbExtended";
      this.cbExtended.UseVisualStyleBackColor = true;
      // 
      // PageChooseTable
      // 
      this.AutoScaleMode = AutoScaleMode.Inherit;
      this.CanFinish = false;
      this.CanNext = false;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this.cbExtended);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.lstItems);
      this.Controls.Add(this.comboTyp);
      this.Controls.Add(this.chkUseSpaltenbeschriftungen);
      this.Name = "PageChooseTable";
      this.Load += new EventHandler(this.PageChooseTable_Load);
      this.groupBox1.ResumeLayout(false);
      ((ISupportInitialize)this.gridPreview).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
