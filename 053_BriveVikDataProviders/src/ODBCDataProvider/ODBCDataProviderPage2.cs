/*
 * Wizard page that lists the tables or views of the chosen ODBC connection and previews the
 * selected one in a grid. Activate resets the list and the type combo only when the provider's
 * connection string differs from the one seen at the last activation. FillList skips reloading
 * when the combo index is the same as last time. ValidatePage copies the selected item into the
 * provider's TableName and then shows the preview, disabling Next and Finish if the preview fails.
 */
using Resources = BriveVik.Data.Providers.Properties.Resources;
using System;
using System.Collections.Generic;
using System.Text;

using System.ComponentModel;
 
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.Properties;

namespace BriveVik.Data.Providers.ODBCDataProvider
{
   public class ODBCDataProviderPage2 : PageChooseTable 
   {
      private IContainer components;

      /// <summary>
      /// -1 means nothing has been loaded yet, so the first FillList call always loads, even for
      /// index 0.
      /// </summary>
      int oldComboIndex = -1;
      /// <summary>
      /// Starts null, so the first activation resets the page unless the connection string is also
      /// null.
      /// </summary>
      private string oldFilename;

      public ODBCDataProviderPage2()
      {
         InitializeComponent();

         CaptionXamlImageDefinition = Resources.ODBC;
         this.chkUseSpaltenbeschriftungen.Visible = false;
         // Automatic sizing is off because ShowPreview sizes and caps the column widths itself.
         this.gridPreview.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
      }

      public override void Activate()
      {
         ODBCDataProvider p = (ODBCDataProvider)Provider;

         if (p.ConnectionString != oldFilename)
         {
            this.lstItems.Items.Clear();
            // Cleared so that the next FillList reloads even if the combo stays at index 0.
            oldComboIndex = -1;
            this.comboTyp.SelectedIndex = 0;
            oldFilename = p.ConnectionString;
         }
         else
            ValidatePage(false);
       
         base.Activate();
      }

      protected override void FillCombo()
      {
         // Makes sure a type is selected before the base fills the combo.
         if (this.comboTyp.SelectedIndex < 0 && this.comboTyp.Items.Count > 0)
            this.comboTyp.SelectedIndex = 0;
 

         base.FillCombo();
      }

      protected override void FillList(int comboIndex)
      {
         if (comboIndex == oldComboIndex)
            return;

         oldComboIndex = comboIndex;
         lstItems.Items.Clear();

         ODBCDataProvider p = (ODBCDataProvider)Provider;
         using (new WaitCursor())
         {
            // Index 0 lists tables and index 1 lists views, matching the two combo items; any
            // other index leaves the list empty.
            if (comboIndex == 0)
               foreach (var table in p.TableNames)
                  lstItems.Items.Add(table);

            if (comboIndex == 1)
               foreach (var table in p.ViewNames)
                  lstItems.Items.Add(table);

           
            if (lstItems.Items.Count > 0)
               lstItems.SelectedIndex = 0;
         }

         base.FillList(comboIndex);
      }

      public override bool ValidatePage(bool MessageAllowed)
      {
			// An empty list gives a null SelectedItem, so TableName becomes null and ShowPreview
			// then returns false.
			Provider.TableName = (string)lstItems.SelectedItem;

         if (!ShowPreview(comboTyp.SelectedIndex, lstItems.SelectedIndex))
         {
            CanNext = false;
            CanFinish = false;
            return false;
         }
         
         return base.ValidatePage(MessageAllowed);
      }

      protected override bool ShowPreview(int comboIndex, int listIndex)
      {
         using (new WaitCursor())
         {


            // The old preview is cleared first, so a missing table name leaves an empty grid.
            gridPreview.DataSource = null;
            gridPreview.Columns.Clear();

            if (string.IsNullOrEmpty(Provider.TableName))
               return false;

            gridPreview.SelectionMode = DataGridViewSelectionMode.CellSelect;
            try
            {
               gridPreview.DataSource = Provider.Preview;
               try
               {
                  // Widths are capped at 300, so a column sized to 450 becomes 300. Errors from
                  // resizing are ignored and the loaded data stays.
                  gridPreview.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells); 
                  foreach(DataGridViewColumn col in gridPreview.Columns)
                  {
                     if(col.Width > 300)
                        col.Width = 300;
                  }
               }
               catch
               {
               }
            }
            catch (Exception ex)
            {
               // On a load failure, the grid is emptied, the error is shown, and the page becomes
               // invalid.
               gridPreview.DataSource = null;
               TraceHelper.DisplayError(this.ToIWindow(), ex, true);
               return false;
            }
         }
         return base.ShowPreview(comboIndex, listIndex);
      }


		#region Component Designer generated code

      /// <summary> 
      /// Verwendete Ressourcen bereinigen.
      /// </summary>
      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if(components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }

      /// <summary> 
      /// Erforderliche Methode für die Designerunterstützung. 
      /// Der Inhalt der Methode darf mit dem Code-Editor nicht geändert werden.
      /// </summary>
      private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ODBCDataProviderPage2));
			this.SuspendLayout();
			// 
			// comboTyp
			// 
			this.comboTyp.Items.AddRange(new object[] {
            resources.GetString("comboTyp.Items"),
            resources.GetString("comboTyp.Items1")});
			// 
			// ODBCDataProviderPage2
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "ODBCDataProviderPage2";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

	}
}
