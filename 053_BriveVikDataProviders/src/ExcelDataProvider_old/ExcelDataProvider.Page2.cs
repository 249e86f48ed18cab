/*
 * Runs a wizard page that lets the user pick an Excel table or view, shows a preview grid of it,
 * and writes the import options (column headers, culture, rows to skip, empty-rows flag) straight
 * into the ExcelDataProvider. Activate reloads the item list only when the provider's file name
 * differs from the one last seen, and otherwise just revalidates. FillList remembers the last
 * combo index so it only reloads on a change. ValidatePage copies the selected item into
 * Provider.TableName and redraws the preview. Every option handler except the empty-rows one also
 * redraws the preview.
 */
using Resources = BriveVik.Data.Providers.Properties.Resources;
using System;
using BriveVik.WinApi;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Graphics;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls.Boxes;
using BriveVik.Drawing.Winforms;
using BriveVik.Data.Providers.Common;
using BriveVik.Data.Providers.Properties;

#nullable enable
namespace BriveVik.Data.Providers.ExcelDataProvider_old;

public class ExcelDataProviderPage2 : PageChooseTable
{
	/// <summary>
	/// -1 means no list is loaded yet; Activate sets it back to -1 on a file change so that index 0
	/// is not skipped as unchanged.
	/// </summary>
	private int oldComboIndex = -1;
	/// <summary>
	/// Starts null, so the first Activate with a file name set takes the file-change path.
	/// </summary>
	private string? oldFilename;

	private System.ComponentModel.IContainer? components = null;
	private ComboBoxPlus cmbCultures = null!;
	private Label label3 = null!;
	private NumericUpDown cntSkipRows = null!;
	private Label label1 = null!;
	private CheckBox chkDumpEmptyRows = null!;

	public ExcelDataProviderPage2()
	{
		InitializeComponent();

		this.chkUseSpaltenbeschriftungen.Visible = true;
		this.chkUseSpaltenbeschriftungen.CheckedChanged += this.chkUseSpaltenbeschriftungen_CheckedChanged;

		this.cmbCultures.DisplayMember = "DisplayName";
		// Only specific cultures are listed; because the combo is Sorted they appear ordered by
		// display text.
		this.cmbCultures.Items.AddRange(System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.SpecificCultures));

		// mache die Vorschau breit
		this.gridPreview.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

		base.CaptionImageIconProvider =
			new IconSupport(
				Resources.MSEXCEL.FromGDI());
	}

	private void chkUseSpaltenbeschriftungen_CheckedChanged(object? sender, EventArgs? e)
	{
		ExcelDataProvider provider = (ExcelDataProvider)this.Provider;
		provider.UseHeaders = this.chkUseSpaltenbeschriftungen.Checked;

		// Preview neu zeichnen
		this.ShowPreview(this.comboTyp.SelectedIndex, this.lstItems.SelectedIndex);
	}

	public override void Activate()
	{
		ExcelDataProvider provider = (ExcelDataProvider)this.Provider;

		// Datei wechsel ?
		if (provider.Filename != this.oldFilename)
		{
			this.chkUseSpaltenbeschriftungen.Checked = provider.UseHeaders;
			this.lstItems.Items.Clear();

			this.oldComboIndex = -1;
			this.comboTyp.SelectedIndex = 0;

			this.oldFilename = provider.Filename;
		}
		else
		{
			// check only...
			this.ValidatePage(false);
		}


		if (this.ParentWizard is ImportWizard importWizard)
		{
			// Falls back to the current culture when either the combo or the wizard has no culture
			// yet; the combo choice is overwritten even if only the wizard's value is null.
			if (this.cmbCultures.SelectedItem is null || importWizard.TargetCultureInfo is null)
			{
				importWizard.TargetCultureInfo = System.Globalization.CultureInfo.CurrentCulture;
				provider.CultureInfo = System.Globalization.CultureInfo.CurrentCulture;
				this.cmbCultures.SelectedItem = System.Globalization.CultureInfo.CurrentCulture;
			}
		}
		else
		{
			if (this.cmbCultures.SelectedItem is null)
			{
				provider.CultureInfo = System.Globalization.CultureInfo.CurrentCulture;
				this.cmbCultures.SelectedItem = System.Globalization.CultureInfo.CurrentCulture;
			}
		}

		// Assigning these controls can raise their change handlers, which write the same values
		// back into the provider.
		this.cntSkipRows.Value = provider.SkipRows;
		this.chkDumpEmptyRows.Checked = provider.DumpEmptyRows;

		base.Activate();
	}


	protected override void FillCombo()
	{
		// Makes sure a type is selected before the base class fills the list.
		if (this.comboTyp.SelectedIndex < 0 && this.comboTyp.Items.Count > 0)
		{
			this.comboTyp.SelectedIndex = 0;
		}

		base.FillCombo();
	}


	protected override void FillList(int comboIndex)
	{
		if (comboIndex == this.oldComboIndex)
			return;

		this.oldComboIndex = comboIndex;
		this.lstItems.Items.Clear();

		ExcelDataProvider provider = (ExcelDataProvider)this.Provider;

		using (new WaitCursor())
		{
			// Index 0 lists tables and 1 lists views; any other index leaves the list empty.
			if (comboIndex == 0) // Tabellen
			{
				foreach (string s in provider.TableNames)
					this.lstItems.Items.Add(s);
			}
			if (comboIndex == 1) // Abfragen
			{
				foreach (string s in provider.ViewNames)
					this.lstItems.Items.Add(s);
			}

			if (this.lstItems.Items.Count > 0)
				this.lstItems.SelectedIndex = 0;
		}

		base.FillList(comboIndex);
	}


	public override bool ValidatePage(bool MessageAllowed)
	{
		#region Bearbeiten?

		// Only a changed selection updates TableName and redraws; a failed preview disables Next
		// and Finish and skips the base validation.
		if (this.Provider.TableName != (string?)this.lstItems.SelectedItem)
		{
			// die Tabelle, die gerade berafbeitet wird, ändert sich
			this.Provider.TableName = (string?)this.lstItems.SelectedItem;
			if (!this.ShowPreview(this.comboTyp.SelectedIndex, this.lstItems.SelectedIndex))
			{
				this.CanNext = false;
				this.CanFinish = false;

				return false;
			}
		}

		#endregion

		return base.ValidatePage(MessageAllowed);
	}

	protected override bool ShowPreview(int comboIndex, int listIndex)
	{
		using (new WaitCursor())
		{
			this.gridPreview.DataSource = null;
			this.gridPreview.Columns.Clear();

			// A null or empty table name counts as failure, so the base preview is not called.
			if (this.Provider.TableName is null or "")
				return false;

			// da keine Zeilen angezeigt werden
			this.gridPreview.SelectionMode = DataGridViewSelectionMode.CellSelect;

			// Reading Provider.Preview may throw; the outer catch clears the grid, shows the error
			// and reports failure.
			try
			{
				this.gridPreview.DataSource = this.Provider.Preview;

				// Sizing errors are swallowed here, so the preview still counts as a success.
				try
				{
					this.gridPreview.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
					foreach (DataGridViewColumn column in this.gridPreview.Columns)
					{
						// Caps wide columns, e.g. a column auto-sized to 450 pixels is cut to 300.
						if (column.Width > 300)
							column.Width = 300;
					}
				}
				catch
				{
					// für den Fall das gridview einen Fehler hat oder den Vorschau nicht verwendet werden kann
				}
			}
			catch (Exception ex)
			{
				this.gridPreview.DataSource = null;
				TraceHelper.DisplayError(this.ToIWindow(), ex, true);

				return false;
			}
		}

		return base.ShowPreview(comboIndex, listIndex);
	}

	private void cmbCultures_Format(object sender, ListControlConvertEventArgs e)
	{
		// Appends a sample currency amount in the item's culture to its display name; for en-US
		// the entry reads "English (United States) ($1,234.56)".
		var culture = e.ListItem as System.Globalization.CultureInfo;

		string formattedValue =
			String.Concat(
				" (",
				1234.56.ToString("C", culture),
				")");

		e.Value += formattedValue;
	}

	private void cmbCultures_SelectedIndexChanged(object sender, EventArgs? e)
	{
		if (this.ParentWizard is ImportWizard importWizard)
		{
			// Only an import wizard as parent takes the choice as its target culture; the provider
			// takes it in any wizard.
			importWizard.TargetCultureInfo = this.cmbCultures.SelectedItem as System.Globalization.CultureInfo;
		}
		((ExcelDataProvider)this.Provider).CultureInfo = this.cmbCultures.SelectedItem as System.Globalization.CultureInfo;
	}

	private void cntSkipRows_ValueChanged(object sender, EventArgs? e)
	{
		ExcelDataProvider provider = (ExcelDataProvider)this.Provider;

		// The control's Maximum is 10000, so the decimal always fits in an int.
		provider.SkipRows = (int)this.cntSkipRows.Value;

		// Preview neu zeichnen
		this.ShowPreview(this.comboTyp.SelectedIndex, this.lstItems.SelectedIndex);
	}

	private void chkDumpEmptyRows_CheckedChanged(object sender, EventArgs? e)
	{
		// not updating the preview
		ExcelDataProvider provider = (ExcelDataProvider)this.Provider;

		provider.DumpEmptyRows = this.chkDumpEmptyRows.Checked;
	}


	#region IDispoable
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}
	#endregion

	/// <summary>
	/// Each SetChildIndex(…, 0) brings a control to the front, so the last control moved ends up on
	/// top of the z-order.
	/// </summary>
	private void InitializeComponent()
	{
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExcelDataProviderPage2));
		this.cmbCultures = new ComboBoxPlus();
		this.label3 = new Label();
		this.cntSkipRows = new NumericUpDown();
		this.label1 = new Label();
		this.chkDumpEmptyRows = new CheckBox();
		((System.ComponentModel.ISupportInitialize)this.cntSkipRows).BeginInit();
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
		this.cmbCultures.SelectedIndexChanged += this.cmbCultures_SelectedIndexChanged;
		this.cmbCultures.Format += this.cmbCultures_Format;
		//
		// label3
		//
		resources.ApplyResources(this.label3, "label3");
		this.label3.Name = "label3";
		//
		// cntSkipRows
		//
		resources.ApplyResources(this.cntSkipRows, "cntSkipRows");
		this.cntSkipRows.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
		this.cntSkipRows.Name = "cntSkipRows";
		this.cntSkipRows.ValueChanged += this.cntSkipRows_ValueChanged;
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
		this.chkDumpEmptyRows.CheckedChanged += this.chkDumpEmptyRows_CheckedChanged;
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
		((System.ComponentModel.ISupportInitialize)this.cntSkipRows).EndInit();
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
