/*
 * Wizard page where the user types a filter expression for an SQL-based provider and sees a
 * read-only preview of the filtered data. On activation the provider's current expression is
 * copied into the text box. Validation, also queued by the Accept button, writes the text back
 * into the provider, rebuilds the preview and raises a change notification. Next and Finish are
 * enabled from construction, and their handler does nothing.
 */
#region Using Directives

using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using BriveVik.Data.Providers;
using BriveVik.Common.Logging;

#endregion
namespace BriveVik.Data.Providers.Common
{
	/// <summary>
	/// Summary description for PageChooseFilter.
	/// </summary>
	public class PageChooseFilter : BriveVik.Common.Controls.Wizard.WizardPage
	{
		#region Designer Fields
		
		/// <summary>
		/// Keeps the grid from being scaled more than once when ScaleControl runs repeatedly.
		/// </summary>
		private bool gridScaled;
		protected System.Windows.Forms.DataGridView gridPreview;
		protected System.Windows.Forms.GroupBox groupBox1;
		protected System.Windows.Forms.Button btnAccept;
		private System.Windows.Forms.TextBox txtFilterExpression;

		#endregion

		private IDataProvider provider;
		private System.ComponentModel.IContainer components;

		public PageChooseFilter()
		{
			InitializeComponent();
			// Replaces the designer's AllCells mode, so the manual sizing and width cap in
			// ShowPreview are not undone.
			gridPreview.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
			this.NextPressed += new CancelEventHandler(PageChooseFilter_NextPressed);
			this.FinishPressed += PageChooseFilter_NextPressed;
			// These override the false values InitializeComponent sets.
			this.CanNext = true;
			this.CanFinish = true;
		}
		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			base.ScaleControl (factor, specified);
			if ( this.AutoScaleDimensions != CurrentAutoScaleDimensions
				&& gridPreview != null
				&&  ! gridScaled)
			{
				gridPreview.ScaleControl(factor, false);
				gridScaled = true;
			}
		}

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

		virtual protected void FillExpression()
		{
			// Provider must be an SQLBasedDataProvider or this throws; Activate catches and
			// reports that.
			txtFilterExpression.Text = (this.Provider as SQLBasedDataProvider).FilterExpression;
		}

		virtual protected void ShowPreview()
		{
			// Without a table name there is nothing to preview.
			if(Provider == null || Provider.TableName == null || Provider.TableName == "")
			{
				return;
			}
			using(new BriveVik.Common.WaitCursor())
			{
				// Unbind and drop the old columns first, so columns from an earlier preview do not
				// linger.
				gridPreview.DataSource = null;
				gridPreview.Columns.Clear();
				gridPreview.SelectionMode = DataGridViewSelectionMode.CellSelect;
				try
				{
					gridPreview.DataSource = Provider.Preview;
					// Sizing failures are ignored and the bound data stays visible.
					try
					{
						// use HiSpeed to arrange the columns
						gridPreview.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.DisplayedCells);
					
						// make them not so wide when cells are funny
						foreach(DataGridViewColumn col in gridPreview.Columns)
						{
							if(col.Width > 300)
							{
								// Example: a 520-pixel column of long text is clipped to 300,
								// while a 120-pixel column keeps its width.
								col.Width = 300;
							}
						}
					}
					catch
					{
					}
				}
				catch(Exception e)
				{
					// A failed bind leaves the grid empty and shows the error.
					gridPreview.DataSource = null;
					TraceHelper.DisplayError(this.ToIWindow(), e, true);
				}
			}
		}

		public override void Activate()
		{
			try
			{
				FillExpression();
			}
			catch(Exception ex)
			{
				TraceHelper.DisplayError(this.ToIWindow(), ex);
			}
			finally
			{
				// In finally, so the page still activates when the expression could not be loaded.
				base.Activate ();
			}
		}
		public override bool ValidatePage(bool MessageAllowed)
		{
			SQLBasedDataProvider provider = (SQLBasedDataProvider)Provider;
			// The text is stored before the preview is rebuilt, so the preview reflects the new
			// filter.
			provider.FilterExpression = txtFilterExpression.Text;
			ShowPreview();
			FireChanged();
			bool ok = base.ValidatePage (MessageAllowed);
			return ok;
		}

		private void PageChooseFilter_Load(object sender, System.EventArgs e)
		{
			txtFilterExpression.Focus();
			txtFilterExpression.Select();
			ShowPreview();
		}

		private void gridPreview_RowErrorTextNeeded(object sender, System.Windows.Forms.DataGridViewRowErrorTextNeededEventArgs e)
		{

		}

		private void gridPreview_DataError(object sender, System.Windows.Forms.DataGridViewDataErrorEventArgs e)
		{
			// Stops the grid from rethrowing a cell's data error; the error is traced and reported
			// instead.
			e.ThrowException = false;
			TraceHelper.TraceAndReportError(e.Exception, true);
		}

		private void PageChooseFilter_NextPressed(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		private void btnAccept_Click(object sender, System.EventArgs e)
		{
			// Validation is queued under the name ValidatePage rather than run inside the click
			// handler.
			BriveVik.Common.Deferrer.EnqueueDeferredAction(
				"ValidatePage",
                () =>{
                    this.ValidatePage(true);
                }
                );

		}

		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageChooseFilter));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.gridPreview = new System.Windows.Forms.DataGridView();
			this.btnAccept = new System.Windows.Forms.Button();
			this.txtFilterExpression = new System.Windows.Forms.TextBox();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gridPreview)).BeginInit();
			this.SuspendLayout();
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
			this.gridPreview.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
			dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
			dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
			dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
			dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
			this.gridPreview.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
			this.gridPreview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			resources.ApplyResources(this.gridPreview, "gridPreview");
			this.gridPreview.Name = "gridPreview";
			this.gridPreview.ReadOnly = true;
			this.gridPreview.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.gridPreview.ShowCellErrors = false;
			this.gridPreview.ShowRowErrors = false;
			this.gridPreview.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.gridPreview_DataError);
			this.gridPreview.RowErrorTextNeeded += new System.Windows.Forms.DataGridViewRowErrorTextNeededEventHandler(this.gridPreview_RowErrorTextNeeded);
			// 
			// btnAccept
			// 
			resources.ApplyResources(this.btnAccept, "btnAccept");
			this.btnAccept.Name = "btnAccept";
			this.btnAccept.UseVisualStyleBackColor = true;
			this.btnAccept.Click += new System.EventHandler(this.btnAccept_Click);
			// 
			// txtFilterExpression
			// 
			resources.ApplyResources(this.txtFilterExpression, "txtFilterExpression");
			this.txtFilterExpression.Name = "txtFilterExpression";
			// 
			// PageChooseFilter
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CanFinish = false;
			this.CanNext = false;
			this.Controls.Add(this.txtFilterExpression);
			this.Controls.Add(this.btnAccept);
			this.Controls.Add(this.groupBox1);
			this.Name = "PageChooseFilter";
			this.Load += new System.EventHandler(this.PageChooseFilter_Load);
			this.groupBox1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridPreview)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
