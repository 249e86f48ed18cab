/*
 * Shows the document's reports in a list view with their icons and lets the user create, edit and
 * delete them. Fill rebuilds both the list and its image list from Document.ReportsManager.Items,
 * and creating or deleting a report ends with a full Fill. Editing works through the selected
 * item's Tag and runs only for EMReportComponent instances.
 */
using System;
using System.ComponentModel;

using System.Windows.Forms;

using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Graphics;
using BriveVik.Drawing.Winforms;
using BriveVik.Easymap.App.Doc;
using BriveVik.WindowlessComponents.Special.Predefined.Reporting;
using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Reporting.Factories;


namespace BriveVik.Easymap.App.Reporting.UI
{
	 public class PageManageReports : WizardPage
	 {
		  private System.Windows.Forms.ListView listView1;
		  private System.Windows.Forms.ImageList imageList1;
		  private System.Windows.Forms.ColumnHeader columnHeaderElemente;
		  private EMDocument m_doc;
		  private System.ComponentModel.IContainer components;
		  private Common.Controls.Toolstrips.DefaultSizeToolStrip toolStrip1;
		  private System.Windows.Forms.Label label1;
		  private System.Windows.Forms.ToolStripButton tsBtnCreateReport;
		  private System.Windows.Forms.ToolStripButton tsBtnEditReport;
		  private System.Windows.Forms.ToolStripButton tsBtnDeleteReport;

		  public PageManageReports()
		  {
				// This call is required by the Windows Form Designer.
				InitializeComponent();

				// This page only manages reports, so Apply and Finish are hidden.
				ShowApply = false;
				ShowFinish = false;
		  }

		  public EMDocument Document
		  {
				get { return m_doc; }
				// Setting the document reloads the list at once; a null document leaves it empty.
				set { m_doc = value; Fill(); }
		  }

		  void Fill()
		  {
				// Clearing the list view does not clear the image list, so it is cleared as well.
				listView1.Clear();
				imageList1.Images.Clear();
				if (Document == null)
				{ return; }
				foreach (IReport r in Document.ReportsManager.Items)
				{
					 AddComponent(r);
				}
		  }
		  public void AddComponent(ILTComponent c) { AddComponent(c, false); }
		  public void AddComponent(ILTComponent c, bool bCheck)
		  {
				ILTComponent component = c;
				if (component == null) { return; }
				string ObjName = c.Caption;
				// Tag carries the component so that selection handlers can retrieve it.
				ListViewItem lvi = listView1.Items.Add(ObjName);
				lvi.Tag = c;
				if (c is IIconProvider)
				{
					 BriveVik.Drawing.IImage image = ((IIconProvider)c).GetIcon(
						  new IconProviderArgs(imageList1.ImageSize.FromGDI(), listView1.BackColor.FromGDI(), WinformsFactory.Default));
					 if (image != null)
					 {
						 // The index is the image count before the add, which keeps item and image
						 // aligned: with three images stored, this item gets index 3 and the new
						 // image lands at 3. bCheck is applied only when an icon exists.
						 lvi.ImageIndex = imageList1.Images.Count;
						 lvi.Checked = bCheck;
						 imageList1.Images.Add(image.ToGDI());
					 }
				}
		  }

		  private void listView1_Resize(object sender, EventArgs e)
		  {
				// Keeps the single header-less column as wide as the list.
				columnHeaderElemente.Width = listView1.Width;
		  }

	 IReport SelectedReport
		  {
				get
				{
					 // Returns null unless exactly one item is selected; it is also null when that
					 // item's Tag is not an IReport.
					 if (listView1.SelectedItems.Count != 1) { return null; }
					 return listView1.SelectedItems[0].Tag as IReport;
				}
		  }

		  void EditReport(IReport report)
		  {
				// A null argument falls back to the selection; reports that are not
				// EMReportComponent are ignored.
				if (report == null)
				{
					 report = SelectedReport;
				}
				if (report == null) { return; }
				EMReportComponent rep = report as EMReportComponent;
				if (rep != null)
				{
					 rep.DoEdit(this, EventArgs.Empty);
				}
		  }

		  #region Event-Handler
		  private void toolStripButton1_Click(object sender, EventArgs e)
		  {
				EMReportComponentFactory fac = new EMReportComponentFactory();
				fac.Document = this.Document;
				// The new report is opened for editing first, and the list is then reloaded so
				// that it shows up.
				EMReportComponent r = fac.Create();
				EditReport(r);
				Fill();
		  }

		  private void tsBtnEditReport_Click(object sender, System.EventArgs e)
		  {
				EditReport(null);
		  }
		  private void tsBtnDeleteReport_Click(object sender, System.EventArgs e)
		  {
				IReport sel = SelectedReport;
				if (sel != null)
				{
					 // Removes the report from the document's manager; Fill then rebuilds the
					 // list.
					 m_doc.ReportsManager.Items.Remove((ILTComponent)(sel));
				}
				Fill();
		  }
		  private void listView1_DoubleClick(object sender, System.EventArgs e)
		  {
				EditReport(null);
		  }
		  #endregion

		  #region Dispose-Handling
		  /// <summary>
		  /// Clean up any resources being used.
		  /// </summary>
		  protected override void Dispose(bool disposing)
		  {
				if (disposing)
				{
					 if (components != null)
					 {
						 components.Dispose();
					 }
				}
				base.Dispose(disposing);
		  }
		  #endregion

		  #region Designer-Code
		  #endregion
		 /// <summary>
		 /// Required method for Designer support - do not modify
		 /// the contents of this method with the code editor.
		 /// </summary>
		  private void InitializeComponent()
		  {
				this.components = new System.ComponentModel.Container();
				ComponentResourceManager resources = new ComponentResourceManager(typeof(PageManageReports));
				this.listView1 = new System.Windows.Forms.ListView();
				this.columnHeaderElemente = new System.Windows.Forms.ColumnHeader();
				this.imageList1 = new System.Windows.Forms.ImageList(this.components);
				this.toolStrip1 = new BriveVik.Common.Controls.Toolstrips.DefaultSizeToolStrip();
				this.tsBtnCreateReport = new System.Windows.Forms.ToolStripButton();
				this.tsBtnEditReport = new System.Windows.Forms.ToolStripButton();
				this.tsBtnDeleteReport = new System.Windows.Forms.ToolStripButton();
				this.label1 = new System.Windows.Forms.Label();
				this.toolStrip1.SuspendLayout();
				this.SuspendLayout();
				// 
				// listView1
				// 
				this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderElemente});
				resources.ApplyResources(this.listView1, "listView1");
				this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
				this.listView1.Name = "listView1";
				this.listView1.SmallImageList = this.imageList1;
				this.listView1.UseCompatibleStateImageBehavior = false;
				this.listView1.View = System.Windows.Forms.View.List;
				this.listView1.Resize += new System.EventHandler(this.listView1_Resize);
				this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
				// 
				// columnHeaderElemente
				// 
				resources.ApplyResources(this.columnHeaderElemente, "columnHeaderElemente");
				// 
				// imageList1
				// 
				this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
				resources.ApplyResources(this.imageList1, "imageList1");
				this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
				// 
				// toolStrip1
				// 
				this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsBtnCreateReport,
            this.tsBtnEditReport,
            this.tsBtnDeleteReport});
				resources.ApplyResources(this.toolStrip1, "toolStrip1");
				this.toolStrip1.Name = "toolStrip1";
				// 
				// tsBtnCreateReport
				// 
				this.tsBtnCreateReport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				resources.ApplyResources(this.tsBtnCreateReport, "tsBtnCreateReport");
				this.tsBtnCreateReport.Name = "tsBtnCreateReport";
				this.tsBtnCreateReport.Click += new System.EventHandler(this.toolStripButton1_Click);
				// 
				// tsBtnEditReport
				// 
				this.tsBtnEditReport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				resources.ApplyResources(this.tsBtnEditReport, "tsBtnEditReport");
				this.tsBtnEditReport.Name = "tsBtnEditReport";
				this.tsBtnEditReport.Click += new System.EventHandler(this.tsBtnEditReport_Click);
				// 
				// tsBtnDeleteReport
				// 
				this.tsBtnDeleteReport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
				resources.ApplyResources(this.tsBtnDeleteReport, "tsBtnDeleteReport");
				this.tsBtnDeleteReport.Name = "tsBtnDeleteReport";
				this.tsBtnDeleteReport.Click += new System.EventHandler(this.tsBtnDeleteReport_Click);
				// 
				// label1
				// 
				resources.ApplyResources(this.label1, "label1");
				this.label1.Name = "label1";
				// 
				// PageManageReports
				// 
				resources.ApplyResources(this, "$this");
				this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
				this.Controls.Add(this.listView1);
				this.Controls.Add(this.label1);
				this.Controls.Add(this.toolStrip1);
				this.Name = "PageManageReports";
				this.toolStrip1.ResumeLayout(false);
				this.toolStrip1.PerformLayout();
				this.ResumeLayout(false);
				this.PerformLayout();

		  }

	 }
}
