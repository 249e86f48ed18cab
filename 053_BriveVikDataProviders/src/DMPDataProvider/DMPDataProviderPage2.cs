/*
 * Table-selection wizard page for the DMP provider: a two-entry combo picks which stream of the
 * provider's file to read, and the list shows that stream's table names. Activate resets the combo
 * and list whenever the provider's file name changed since the last visit, and otherwise
 * revalidates the current choice. The selected list entry becomes the provider's table name, and
 * the page is valid only if a preview of that table loads into the grid.
 */
using BriveVik.Common;
using BriveVik.Common.Logging;
using BriveVik.Data.Providers.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;

namespace BriveVik.Data.Providers.DMPDataProvider
{
    public class DMPDataProviderPage2 : Common.PageChooseTable
    {
        /// <summary>
        /// Last combo index FillList loaded; -1 means nothing is loaded, so the next FillList
        /// always reloads.
        /// </summary>
        private int oldComboIndex = -1;
        /// <summary>
        /// Provider file name seen at the last Activate, used to notice that a different file was
        /// chosen.
        /// </summary>
        private string oldFilename;
        private IContainer components = null;

        public DMPDataProviderPage2()
        {
            InitializeComponent();
            this.chkUseSpaltenbeschriftungen.Visible = false;
            this.gridPreview.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
        }

        public override void Activate()
        {
            DMPDataProvider p = (DMPDataProvider)Provider;
            if (p.Filename != oldFilename)
            {
                lstItems.Items.Clear();
                this.oldComboIndex = -1;
                // oldComboIndex was reset just above, so a following FillList(0) is not skipped as
                // a repeat.
                comboTyp.SelectedIndex = 0;
                this.oldFilename = p.Filename;
            }
            else
            {
                this.ValidatePage(false);
            }

            base.Activate();
        }

        protected override void FillCombo()
        {
            // Defaults to the first entry when nothing is selected, so a stream type is chosen
            // before the base fill runs.
            if (this.comboTyp.SelectedIndex < 0 && this.comboTyp.Items.Count > 0)
            {
                this.comboTyp.SelectedIndex = 0;
            }
            base.FillCombo();
        }

        protected override void FillList(int comboIndex)
        {
            // Choosing the same combo entry again keeps the current list and its selection instead
            // of reloading.
            if (comboIndex == this.oldComboIndex)
            {
                return;
            }
            this.oldComboIndex = comboIndex;
            this.lstItems.Items.Clear();

            DMPDataProvider p = (DMPDataProvider)Provider;

            using (new WaitCursor())
            {
                // Index 0 reads the Daten stream and index 1 the Standorte stream, with StreamName
                // assigned before the table names are enumerated; any other index leaves the list
                // empty.
                if (comboIndex == 0)
                {
                    p.StreamName = "Daten";
                    foreach (string s in p.TableNames)
                    {
                        this.lstItems.Items.Add(s);
                    }
                }
                if (comboIndex == 1)
                {
                    p.StreamName = "Standorte";
                    foreach (string s in p.StandortTableNames)
                    {
                        this.lstItems.Items.Add(s);
                    }
                }

                if (this.lstItems.Items.Count > 0)
                {
                    // Preselects the first table so ValidatePage has a table name to preview.
                    this.lstItems.SelectedIndex = 0;
                }
            }
            base.FillList(comboIndex);
        }

        public override bool ValidatePage(bool MessageAllowed)
        {
            // With nothing selected this sets a null table name, which makes ShowPreview fail.
            Provider.TableName = (string)lstItems.SelectedItem;
            if (!this.ShowPreview(comboTyp.SelectedIndex, lstItems.SelectedIndex))
            {
                // A failed preview blocks both Next and Finish.
                base.CanNext = false;
                base.CanFinish = false;
                return false;
            }


            return base.ValidatePage(MessageAllowed);
        }

        protected override bool ShowPreview(int comboIndex, int listIndex)
        {
            if (Provider.TableName == null || Provider.TableName == "")
            {
                return false;
            }
            using (new WaitCursor())
            {
                // The grid is cleared first so columns from the previous table do not remain.
                gridPreview.DataSource = null;
                gridPreview.Columns.Clear();
                gridPreview.SelectionMode = DataGridViewSelectionMode.CellSelect;
                try
                {
                    gridPreview.DataSource = Provider.Preview;
                    // Errors while sizing columns are swallowed; only a failure to load the
                    // preview makes the page invalid.
                    try
                    {
                        gridPreview.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
                        foreach (DataGridViewColumn c in gridPreview.Columns)
                        {
                            // Widths are capped at 300 pixels so one long value cannot make a
                            // column fill the grid.
                            if (c.Width > 300)
                            {
                                c.Width = 300;
                            }
                        }
                    }
                    catch { }
                }
                catch (Exception ex)
                {
                    // Errors from reading Preview are shown to the user and the page is reported
                    // invalid.
                    gridPreview.DataSource = null;
                    TraceHelper.DisplayError(this.ToIWindow(), ex, true);
                    return false;
                }
            }
            return base.ShowPreview(comboIndex, listIndex);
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DMPDataProviderPage2));
            this.SuspendLayout();
            // 
            // comboTyp
            // 
            this.comboTyp.Items.AddRange(new object[] {
            resources.GetString("comboTyp.Items"),
            resources.GetString("comboTyp.Items1")});
            // 
            // DMPDataProviderPage2
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DMPDataProviderPage2";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
