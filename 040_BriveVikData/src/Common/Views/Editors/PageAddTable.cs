/*
 * Shows data sources in a tree and lets the user add one after another without closing the wizard.
 * On activation it relabels Finish as Add and Cancel as Close, then feeds the tree. Finish is
 * enabled only while an item is selected, and a double-click acts as Finish.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.UIElements;
using BriveVik.Common.Controls.UIElements;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Common.Winforms.Views.Editors;

namespace BriveVik.Data.Common.Views.Editors
{
  public class PageAddTable : WizardPage
  {
    private IContainer components = null;
    private TypeDescriptionTreeView tree;

    public PageAddTable()
    {
      InitializeComponent();
      Descriptor = UITypeDescriptor.Default;
    }

    public UITypeDescriptor Descriptor { get; set; }
    public IEnumerable<ILTComponent> DataSource { get; set; }

    public event EventHandler AddTable;

    private void PageAddTable_PageActivating(object sender, EventArgs e)
    {
      this.ParentWizard.FinishButtonText = ViewEditorResources.txtAdd;
      ParentWizard.FinishButton.Text = ParentWizard.FinishButtonText;
      ParentWizard.AbbrechenButton.Text = ViewEditorResources.txtClose;

      // DataSource and Descriptor must both be set before the page is activated.
      if (DataSource == null || Descriptor == null) throw new ArgumentNullException();
      tree.Descriptor = Descriptor;
      tree.DataSource = DataSource;
      tree.PrepareShow();
    }

    private void tree_SelectedItemChanged(object sender, EventArgs e)
    {
      CanFinish = tree.SelectedItem != null;
    }

    private void tree_DoubleClick(object sender, EventArgs e)
    {
      if (tree.SelectedItem != null)
        Finish();
    }

    /// <summary>
    /// Cancelling keeps the wizard open for further additions, and AddTable receives the selected
    /// tree item as its sender.
    /// </summary>
    private void PageAddTable_FinishPressed(object sender, CancelEventArgs e)
    {
      e.Cancel = true;
      if (AddTable == null) return;
      AddTable(tree.SelectedItem, EventArgs.Empty);
    }

    protected override void Dispose(bool disposing)
    {
      DataSource = null;
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(PageAddTable));
      this.tree = new TypeDescriptionTreeView();
      this.SuspendLayout();
      // 
      // tree
      // 
      this.tree.BackColor = SystemColors.Window;
      resources.ApplyResources(this.tree, "tree");
      this.tree.ForeColor = SystemColors.WindowText;
      this.tree.Name = "tree";
      this.tree.PreferedWidth = 200;
      this.tree.SelectedItemChanged += new EventHandler(this.tree_SelectedItemChanged);
      this.tree.DoubleClick += new EventHandler(this.tree_DoubleClick);
      // 
      // PageAddTable
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.tree);
      this.Name = "PageAddTable";
      this.ShowBack = false;
      this.ShowNext = false;
      this.PageActivating += new EventHandler(this.PageAddTable_PageActivating);
      this.FinishPressed += new CancelEventHandler(this.PageAddTable_FinishPressed);
      this.ResumeLayout(false);
    }
  }
}
