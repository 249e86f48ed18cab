/*
 * Second wizard page for the Access provider: a two-entry combo picks between table names and view
 * names of the database file, the list shows them, and the selected item is previewed in a grid.
 * Activate compares the provider's connection string with the last one seen; when it differs it
 * empties the list and forgets the last combo index, so the next FillList reads the names again.
 * Otherwise it only validates again. ValidatePage stores the selected item as the provider's table
 * name and previews it; a failed preview disables Next and Finish before base validation runs.
 */
using Resources = BriveVik.Data.Providers.Properties.Resources;
using System;
using System.Windows.Forms;

using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Data.Providers.Common;

namespace BriveVik.Data.Providers.AccessDataProvider
{
   /// <summary>
   /// Second page of the Access wizard: a table or query of the database file, with a preview.
   /// The list is read again when the file changed.
   /// </summary>
   public class AccessDataProviderPage2 : PageChooseTable
   {
      /// <summary>
      /// -1 matches no combo index, so the first FillList call always reads the names.
      /// </summary>
      int oldComboIndex = -1;
      private string oldFilename;

      public AccessDataProviderPage2()
      {
         CaptionImageIconProvider = new IconSupport(BriveVik.Drawing.Winforms.Extensions.FromGDI(Resources.MSACCESS));
         this.chkUseSpaltenbeschriftungen.Visible = false;
         this.comboTyp.Items.Clear();
         this.comboTyp.Items.AddRange(new object[] { "Tabellen", "Abfragen" });
      }

      public override void Activate()
      {
         AccessDataProvider p = (AccessDataProvider)Provider;

         if (p.ConnectionString != oldFilename)
         {
            this.lstItems.Items.Clear();
            // Without this reset FillList would return early for an unchanged combo index and
            // leave the list empty for the new file.
            oldComboIndex = -1;
            this.comboTyp.SelectedIndex = 0;
            oldFilename = p.ConnectionString;
         }
         else
            ValidatePage(false);

         base.Activate();
      }

      protected override void FillList(int comboIndex)
      {
         if (comboIndex == oldComboIndex)
            return;

         oldComboIndex = comboIndex;
         lstItems.Items.Clear();

         AccessDataProvider p = (AccessDataProvider)Provider;
         using (new WaitCursor())
         {
            // Index 1 reads ViewNames; any other index reads TableNames.
            var names = comboIndex == 1 ? p.ViewNames : p.TableNames;
            if (names != null)
               foreach (var name in names)
                  lstItems.Items.Add(name);

            if (lstItems.Items.Count > 0)
               lstItems.SelectedIndex = 0;
         }

         base.FillList(comboIndex);
      }

      public override bool ValidatePage(bool MessageAllowed)
      {
         // SelectedItem is null when the list is empty, so TableName becomes null and ShowPreview
         // returns false.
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
            // The grid is emptied first, so a failed or empty selection shows no rows from the
            // previous table.
            gridPreview.DataSource = null;
            gridPreview.Columns.Clear();

            if (string.IsNullOrEmpty(Provider.TableName))
               return false;

            gridPreview.SelectionMode = DataGridViewSelectionMode.CellSelect;
            try
            {
               gridPreview.DataSource = Provider.Preview;
               gridPreview.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
            }
            catch (Exception ex)
            {
               // An error while reading the preview is shown to the user and turns into a failed
               // preview instead of an exception.
               TraceHelper.DisplayError(this.ToIWindow(), ex);
               return false;
            }
         }
         return true;
      }
   }
}
