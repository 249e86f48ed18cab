/*
 * Provides the second Excel wizard page: the user picks a table or view from the chosen workbook
 * and sees a preview. The page also edits header use, rows to skip, empty-row handling and culture
 * on the provider. Activate rebuilds the list only when the provider's file differs from the last
 * one seen; otherwise it revalidates. FillList loads lstItems from TableNames for combo index 0 or
 * ViewNames for index 1. ValidatePage pushes the selection into the provider and blocks Next and
 * Finish when the preview fails. Every control change writes straight to the provider.
 */
using Resources = BriveVik.Data.Providers.Properties.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Data.Common.FormatSettings;
using BriveVik.Data.FormatSettings;
using BriveVik.Drawing.Winforms;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.Properties;

namespace BriveVik.Data.Providers.ExcelDataProvider
{
	public class ExcelDataProviderPage2 : PageChooseTable
	{
		private IContainer components;
		private ComboBoxPlus cmbCultures;
		private Label label3;
		private NumericUpDown cntSkipRows;
		private Label label1;
		private CheckBox chkDumpEmptyRows;

		#region Konstruktor
		public ExcelDataProviderPage2()
		{
			//
			// Erforderlich für die Unterstützung des Windows Form-Designers
			//
			InitializeComponent();
			// The inherited header checkbox is shown and wired here; toggling it stores UseHeaders
			// and redraws the preview.
			chkUseSpaltenbeschriftungen.Visible = true;
			chkUseSpaltenbeschriftungen.CheckedChanged += this.chkUseSpaltenbeschriftungen_CheckedChanged;

			cmbCultures.DisplayMember = "DisplayName";
			// Every specific culture is offered, shown by DisplayName and sorted by the designer
			// setting.
			cmbCultures.Items.AddRange(CultureInfo.GetCultures(CultureTypes.SpecificCultures));
			gridPreview.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

			this.CaptionImageIconProvider = new IconSupport(Resources.MSEXCEL.FromGDI());
		}

		#endregion Konstruktor

		/// <summary>
		/// -1 matches no combo index, so the first FillList call always loads; Activate resets it
		/// after a file change to force a reload.
		/// </summary>
		int oldComboIndex = -1;
		private string oldFilename;

		private void chkUseSpaltenbeschriftungen_CheckedChanged(object sender, EventArgs e)
		{
			ExcelDataProvider dataSource = (ExcelDataProvider)Provider;
			dataSource.UseHeaders = chkUseSpaltenbeschriftungen.Checked;
			ShowPreview(this.comboTyp.SelectedIndex, this.lstItems.SelectedIndex);
		}

		#region Activate
		public override void Activate()
		{
			ExcelDataProvider dataSource = (ExcelDataProvider)Provider;
			// A changed file clears the list and reselects the tables entry so FillList loads
			// names from the new workbook; the same file only revalidates the current choice.
			if(dataSource.Filename != this.oldFilename)
			{
				this.chkUseSpaltenbeschriftungen.Checked = dataSource.UseHeaders;
				this.lstItems.Items.Clear();
				this.oldComboIndex = -1;
				this.comboTyp.SelectedIndex = 0;
				this.oldFilename = dataSource.Filename;
			}
			else
			{
				ValidatePage(false);
			}
			// Inside an ImportWizard the culture is also the wizard's target culture; both fall
			// back to the current culture when either is unset.
			if (ParentWizard is ImportWizard)
			{
				if (this.cmbCultures.SelectedItem == null || ((ImportWizard)ParentWizard).TargetCultureInfo == null)
				{
					((ImportWizard) ParentWizard).TargetCultureInfo = CultureInfo.CurrentCulture; 
					((ExcelDataProvider) Provider).CultureInfo = CultureInfo.CurrentCulture; ;
					this.cmbCultures.SelectedItem = CultureInfo.CurrentCulture;
				}
			}
			else
			{
				if (this.cmbCultures.SelectedItem == null)
				{
					((ExcelDataProvider) Provider).CultureInfo = CultureInfo.CurrentCulture; ;
					this.cmbCultures.SelectedItem = CultureInfo.CurrentCulture;
				}
			}
			// Setting these controls fires their change handlers when the value differs; those
			// handlers write the same values back, and the skip-row handler redraws the preview.
			cntSkipRows.Value = dataSource.SkipRows;
			chkDumpEmptyRows.Checked = dataSource.DumpEmptyRows;
			base.Activate();
		}
		#endregion Activate

		protected override void FillCombo()
		{
			// Makes sure an entry is selected before the base fills the combo.
			if(comboTyp.SelectedIndex < 0 && comboTyp.Items.Count > 0) 
			{
				comboTyp.SelectedIndex= 0;
			}
			base.FillCombo();
		}

		#region Table/Viewauswahl
		protected override void FillList(int comboIndex)
		{
            // A repeated index returns early, so reselecting the same entry does not reload names
            // from the workbook.
            if (comboIndex == oldComboIndex) { return; }
			oldComboIndex = comboIndex;
            this.lstItems.Items.Clear();
			ExcelDataProvider dataSource = (ExcelDataProvider)Provider;
            using (new BriveVik.Common.WaitCursor())
            {
                if (comboIndex == 0)
                {
                    foreach (string tableOrViewName in dataSource.TableNames)
                    {
                        lstItems.Items.Add(tableOrViewName);
                    }
                }
                if (comboIndex == 1)
                {
                    foreach (string tableOrViewName in dataSource.ViewNames)
                    {
                        lstItems.Items.Add(tableOrViewName);
                    }
                }
                // The first name is preselected so validation and preview have a table to work
                // with.
                if (lstItems.Items.Count > 0) { lstItems.SelectedIndex = 0; }
            }

			base.FillList(comboIndex);
		}
		#endregion Table/Viewauswahl

		#region Weiter-Button kontrollieren
		public override bool ValidatePage(bool MessageAllowed)
		{
			// Runs only when the name or type changed, so repeated validation does not reload the
			// preview. TableType is compared with and set from the combo index, so the combo order
			// must match the enum's values.
			if(Provider.TableName != (string)lstItems.SelectedItem || (int)((ExcelDataProvider)Provider).TableType != comboTyp.SelectedIndex)
			{
				Provider.TableName = (string)lstItems.SelectedItem;
				((ExcelDataProvider)Provider).TableType = (TableType) comboTyp.SelectedIndex;
			
				if(!ShowPreview(comboTyp.SelectedIndex, lstItems.SelectedIndex))
				{
					CanNext = false;
					CanFinish = false;
					return false;
				}
			}
			return base.ValidatePage (MessageAllowed);
		}
		#endregion Weiter-Button kontrollieren

		protected override bool ShowPreview(int comboIndex, int listIndex)
		{
            using (new BriveVik.Common.WaitCursor())
            {
                // The grid is cleared first so a failed or empty selection leaves no stale rows; a
                // null or empty table name returns false.
                gridPreview.DataSource = null;
                gridPreview.Columns.Clear();
                if (Provider.TableName == null || Provider.TableName == "")
                {
                    return false;
                }
                gridPreview.SelectionMode = DataGridViewSelectionMode.CellSelect;
                try
                {
              
                    gridPreview.DataSource = Provider.Preview;
                    try
                    {
                        // Columns are sized to the visible cells and then capped at 300 pixels;
                        // resize errors are ignored, while errors while loading Preview are shown
                        // and make the method return false.
                        gridPreview.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
                        foreach (DataGridViewColumn dc in gridPreview.Columns)
                        {
                            if (dc.Width > 300) { dc.Width = 300; }
                        }
                    }
                    catch
                    {
                    }
                }
                catch (Exception exc)
                {
                    gridPreview.DataSource = null;
                    TraceHelper.DisplayError(this.ToIWindow(), exc, true);
                    return false;
                }
            }
			return base.ShowPreview(comboIndex, listIndex);
		}

		#region Control-Handling
		private void cmbCultures_Format(object sender, ListControlConvertEventArgs e)
		{
			CultureInfo ci = e.ListItem as CultureInfo;
            // The culture's currency formatting is appended to the display name, for example
            // "English (United States) ($1,234.56)".
            String Add = " (" + 1234.56.ToString("C", ci) + ")";
			e.Value = e.Value?.ToString() + Add;
		}

		/// <summary>
		/// With nothing selected, the "as" cast gives null, and null is stored in the wizard and
		/// the provider.
		/// </summary>
		private void cmbCultures_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (ParentWizard is ImportWizard)
			{
				((ImportWizard) ParentWizard).TargetCultureInfo = this.cmbCultures.SelectedItem as CultureInfo;
			}
			((ExcelDataProvider)Provider).CultureInfo = this.cmbCultures.SelectedItem as CultureInfo;
		}
		#endregion Control-Handling

		private void cntSkipRows_ValueChanged(object sender, EventArgs e)
		{
			ExcelDataProvider dataSource = (ExcelDataProvider)Provider;
			// The designer caps the spinner at 10000, so the cast to int cannot overflow.
			dataSource.SkipRows = (int)cntSkipRows.Value;
			ShowPreview(this.comboTyp.SelectedIndex, this.lstItems.SelectedIndex);
		}

		private void chkDumpEmptyRows_CheckedChanged(object sender, EventArgs e)
		{
			ExcelDataProvider dataSource = (ExcelDataProvider)Provider;
			dataSource.DumpEmptyRows = chkDumpEmptyRows.Checked;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Windows Form-Designer generierter Code
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ExcelDataProviderPage2));
			this.cmbCultures = new ComboBoxPlus();
			this.label3 = new Label();
			this.cntSkipRows = new NumericUpDown();
			this.label1 = new Label();
			this.chkDumpEmptyRows = new CheckBox();
			((ISupportInitialize)(this.cntSkipRows)).BeginInit();
			this.SuspendLayout();
			// 
			// chkUseSpaltenbeschriftungen
			// 
			resources.ApplyResources(this.chkUseSpaltenbeschriftungen, "chkUseSpaltenbeschriftungen");
			// 
			// comboTyp
			// 
			this.comboTyp.Items.AddRange(new object[] {
				resources.GetString("comboTyp.Items"),
				resources.GetString("comboTyp.Items1")});
			resources.ApplyResources(this.comboTyp, "comboTyp");
			// 
			// lstItems
			// 
			resources.ApplyResources(this.lstItems, "lstItems");
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			// 
			// cmbCultures
			// 
			resources.ApplyResources(this.cmbCultures, "cmbCultures");
			this.cmbCultures.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbCultures.FormattingEnabled = true;
			this.cmbCultures.Name = "cmbCultures";
			this.cmbCultures.Sorted = true;
			this.cmbCultures.SelectedIndexChanged += new EventHandler(this.cmbCultures_SelectedIndexChanged);
			this.cmbCultures.Format += new ListControlConvertEventHandler(this.cmbCultures_Format);
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// cntSkipRows
			// 
			resources.ApplyResources(this.cntSkipRows, "cntSkipRows");
			this.cntSkipRows.Maximum = new decimal(new int[] {
				10000,
				0,
				0,
				0});
			this.cntSkipRows.Name = "cntSkipRows";
			this.cntSkipRows.ValueChanged += new EventHandler(this.cntSkipRows_ValueChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// chkDumpEmptyRows
			// 
			resources.ApplyResources(this.chkDumpEmptyRows, "chkDumpEmptyRows");
			this.chkDumpEmptyRows.Name = "chkDumpEmptyRows";
			this.chkDumpEmptyRows.UseVisualStyleBackColor = true;
			this.chkDumpEmptyRows.CheckedChanged += new EventHandler(this.chkDumpEmptyRows_CheckedChanged);
			// 
			// ExcelDataProviderPage2
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.cmbCultures);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.cntSkipRows);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.chkDumpEmptyRows);
			this.Name = "ExcelDataProviderPage2";
			this.Controls.SetChildIndex(this.cbExtended, 0);
			this.Controls.SetChildIndex(this.chkDumpEmptyRows, 0);
			this.Controls.SetChildIndex(this.label1, 0);
			this.Controls.SetChildIndex(this.cntSkipRows, 0);
			this.Controls.SetChildIndex(this.label3, 0);
			this.Controls.SetChildIndex(this.cmbCultures, 0);
			this.Controls.SetChildIndex(this.groupBox1, 0);
			this.Controls.SetChildIndex(this.chkUseSpaltenbeschriftungen, 0);
			this.Controls.SetChildIndex(this.comboTyp, 0);
			this.Controls.SetChildIndex(this.lstItems, 0);
			((ISupportInitialize)(this.cntSkipRows)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

    }
}
