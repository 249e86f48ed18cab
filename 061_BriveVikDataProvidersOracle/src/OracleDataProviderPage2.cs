/*
 * Second wizard page: it lists the tables or views of the provider's Oracle schema and previews
 * the selected one in a grid. When the SID has changed since the last activation it clears its
 * list and restarts at the first type entry; otherwise it validates the selection it kept.
 * FillList loads names for the chosen type, and ValidatePage stores the selected item as the
 * provider's TableName. It allows Next or Finish only when a preview loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Winforms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Controls;
using BriveVik.Common;
using BriveVik.Data.Providers.Common;
using BriveVik.Common.Logging;
namespace BriveVik.Data.Providers.Oracle
{
  /// <summary>
  /// Summary description for OracleDataProviderPage2.
  /// </summary>
  public class OracleDataProviderPage2 : PageChooseTable
  {
    /// <summary>
    /// SID seen at the last activation; starting at null makes the first activation with a set SID
    /// reset the page.
    /// </summary>
    string oldDatabaseName = null;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Last type index loaded by FillList; -1 means nothing loaded, so the next call always
    /// refills.
    /// </summary>
    int oldComboIndex = -1;


    /// <summary>
    /// Initializes a new instance of the OracleDataProviderPage2 class.
    /// </summary>
    public OracleDataProviderPage2()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      this.chkUseSpaltenbeschriftungen.Visible = false;

      // Automatic column sizing is off; ShowPreview sizes the columns once for each preview
      // instead.
      gridPreview.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.None;

      this.CaptionXamlImageDefinition = Resources.Oracle;
    }
    public override void Activate()
    {
      OracleDataProvider dp = (OracleDataProvider)this.Provider;
      if (dp.SID != this.oldDatabaseName)
      {
        lstItems.Items.Clear();
        this.oldComboIndex = -1;
        // oldComboIndex was reset just above, so loading index 0 refills the list even if tables
        // were the last type shown.
        this.comboTyp.SelectedIndex = 0;
        oldDatabaseName = dp.SID;
      }
      else
      {
        ValidatePage(false);
      }
      base.Activate();
    }

    protected override void FillCombo()
    {
      // Makes sure a type is selected before the base class fills the combo.
      if(this.comboTyp.SelectedIndex <0 && this.comboTyp.Items.Count>0) 
        this.comboTyp.SelectedIndex = 0;
      base.FillCombo();
    }

    /// <summary>
    /// Index 0 lists TableNames and index 1 ViewNames, matching the two comboTyp items. A repeated
    /// call for the same index returns without reloading.
    /// </summary>
    protected override void FillList(int comboIndex)
    {
      if (comboIndex == this.oldComboIndex) return;
      this.oldComboIndex = comboIndex;
      lstItems.Items.Clear();
     
      OracleDataProvider dp = (OracleDataProvider)this.Provider;

      using(WaitCursor wc = new WaitCursor())
      {
        if (comboIndex==0)
        {
          foreach (string s in dp.TableNames)
            lstItems.Items.Add(s);
        }
        if (comboIndex==1)
        {
          foreach (string s in dp.ViewNames)
            lstItems.Items.Add(s);
        }
        if (lstItems.Items.Count > 0)
          lstItems.SelectedIndex = 0;
      }
      base.FillList(comboIndex);
    }

    public override bool ValidatePage(bool MessageAllowed)
    {
      // A null selection leaves TableName null, so ShowPreview returns false and both Next and
      // Finish are disabled.
      this.Provider.TableName = (string)lstItems.SelectedItem;
      if (!ShowPreview(this.comboTyp.SelectedIndex, lstItems.SelectedIndex))
      {
        this.CanNext = false;
        this.CanFinish = false;
        return false;
      }
      return base.ValidatePage(MessageAllowed); 
    }

    protected override bool ShowPreview(int comboIndex, int listIndex)
    {
      // Without a table name there is nothing to preview, and the page counts as invalid.
      if (this.Provider.TableName == null || this.Provider.TableName == "") return false;
      using(WaitCursor wc = new WaitCursor())
      {
        this.gridPreview.DataSource = null;
        this.gridPreview.Columns.Clear();
        this.gridPreview.SelectionMode = DataGridViewSelectionMode.CellSelect;
        try
        {
          this.gridPreview.DataSource = this.Provider.Preview;
          try
          {
            // Errors from sizing are swallowed so the preview still shows. Columns wider than 300
            // pixels are cut to 300; for example, a width of 450 becomes 300.
            this.gridPreview.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
            foreach (DataGridViewColumn dgvc in gridPreview.Columns)
            {
              if(dgvc.Width>300)
                dgvc.Width = 300;
            }
          }
          catch{}
        }
        catch(Exception ex)
        {
          // A failed Preview clears the grid, shows the error and returns false, which makes
          // ValidatePage block navigation.
          this.gridPreview.DataSource = null;
          TraceHelper.DisplayError(this.ToIWindow(), ex, true);
          return false;
        }
      }
      return base.ShowPreview(comboIndex, listIndex);
    }



    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if(disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OracleDataProviderPage2));
      this.SuspendLayout();
      // 
      // comboTyp
      // 
      this.comboTyp.Items.AddRange(new object[] {
            resources.GetString("comboTyp.Items"),
            resources.GetString("comboTyp.Items1")});
      // 
      // OracleDataProviderPage2
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Name = "OracleDataProviderPage2";
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
