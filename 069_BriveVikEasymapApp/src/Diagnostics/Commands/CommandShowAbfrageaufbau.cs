/*
 * Shows how one data source is built from inner sources, as a tree in a close-only wizard dialog.
 * The source comes from the constructor or, if none was given, from a selection dialog over the
 * document's data sources. FillTreeView walks the source recursively. A joined source adds a left
 * and then a right branch, a plain DataSource adds one inner branch, and anything else ends the
 * branch. The Modal flag decides whether the dialog blocks and is disposed afterwards, or is shown
 * modeless.
 */
using System;
using System.Linq;

using System.Windows.Forms;

using BriveVik.Data.Common;
using BriveVik.Common.CommandSupport;
using BriveVik.Easymap.App.Doc;
using BriveVik.Easymap.App.Dialogs;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.List;
using BriveVik.Easymap.Controls.Toolstrips;
using BriveVik.Data.Common.Specialized;

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
  class CommandShowAbfrageaufbau : Command
  {
    DataSourceBase m_dataSource;
    public CommandShowAbfrageaufbau()
      : base("Abfrageaufbau...")
    {
    }

    public CommandShowAbfrageaufbau(DataSourceBase ds)
      : base("Abfrageaufbau...")
    {
      m_dataSource = ds;
    }

    public EMDocument Document { get; set; }

    protected override void OnUpdate(CommandUpdateArgs updateArgs)
    {
      base.OnUpdate(updateArgs);
      // The selection dialog lists Document.DataSources, so the command stays disabled without a
      // document; any disabling by the base update is kept.
      this.Enabled = this.Enabled && (this.Document != null);
    }

    DataSourceBase GetDataSource(IWin32Window parentWindow)
    {
      // A source passed to the constructor skips the selection dialog entirely.
      if (m_dataSource != null)
        return m_dataSource;

      SelectTreeItem sti = new SelectTreeItem(typeof(object), this.Document.DataSources);
      sti.ApplyPageCaption = false;
      sti.Caption = "Datenquelle auswählen";
      sti.ApplyPageDescription = false;
      sti.Description = "Geben Sie die Datenquelle an, deren internen Aufbau Sie sehen möchten.";
      sti.ApplyPageImage = false;
      sti.Title = "Abfrageaufbau";
      sti.SetHelpProvider(this.GetType().Name);
      // Cancelling returns null, which OnExecute treats as nothing to show.
      if (sti.ShowDialog(parentWindow) != DialogResult.OK)
        return null;

      // The chosen item goes through ListHelper.GetTypedList; a result that is not a
      // DataSourceBase becomes null, and nothing is shown.
      return ListHelper.GetTypedList(sti.SelectedObject) as DataSourceBase;

    }

    TreeView GetTreeView(object ds)
    {
      TreeView result = new TreeView();
      FillTreeView(result.Nodes, ds);
      return result;
    }

    private void FillTreeView(TreeNodeCollection tnc, object obj)
    {
      if (obj == null)
        return;

      DataSourceBase dsb = obj as DataSourceBase;

      string text;
      // Data sources show their caption, row count, runtime type name and name; other objects fall
      // back to ToString.
      if (dsb != null)
        text = string.Format("{0} Count:{1} Type:{2} Name:{3}", dsb.Caption, dsb.Count, dsb.GetType().Name, dsb.Name);
      else
        text = obj.ToString(); 

      TreeNode tn = tnc.Add(text);
      JoinedDataSource jds = obj as JoinedDataSource;
      // JoinedDataSource is tested before DataSource. A null inner source stops the recursion at
      // the null check on entry.
      if (jds != null)
      {
        FillTreeView(tn.Nodes, jds.LeftInnerDataSource);
        FillTreeView(tn.Nodes, jds.RightInnerDataSource);
      }
      else if (obj is DataSource)
        FillTreeView(tn.Nodes, ((DataSource)obj).InnerDataSource);
    }

    public bool Modal { get; set; }

    protected override void OnExecute(CommandExecuteArgs executeArgs)
    {
      DataSourceBase ds = GetDataSource(executeArgs.GetParentWindow());
      if (ds == null)
        return;

      EMContextMenuStrip cms = new EMContextMenuStrip();
      ToolStripMenuItem miTable = new ToolStripMenuItem("Tabelle anzeigen...", null, null, "TabelleAnzeigen");
      cms.Items.Add(miTable);

      WizardDialog wd = new WizardDialog();

      TreeView tv = GetTreeView(ds);
      ControlHostingPage cp = new ControlHostingPage(tv);
      cp.Caption = "Abfrageaufbau";
      cp.Description = "Zeigt den Internen Abfrageaufbau an.";
      wd.Pages.Add(cp);
      wd.WizardMode = WizardModes.Wizard97Contents;
      wd.SetShowCloseOnly();
      wd.ApplyPageImage = false;
      wd.UsePageCaptionAsTitle = true;
      // A modal dialog has closed when ShowDialog returns, so the dialog and the tree view are
      // disposed here, even if showing throws.
      if (Modal)
      {
        try
        {
          wd.ShowDialog(executeArgs.GetParentWindow());
        }
        finally
        {
          wd.Dispose();
          tv.Dispose();
        }
      }
      else
        wd.Show(executeArgs.GetParentWindow());
    }

    private void OnShowTable(object sender, EventArgs e)
    {
      
    }
  }
}
