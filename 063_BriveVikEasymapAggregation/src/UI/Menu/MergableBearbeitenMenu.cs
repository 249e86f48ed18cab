/*
 * Supplies an Edit menu meant to be merged into a host menu strip. Its top item merges by match
 * only, and its copy, paste and delete entries replace the matching host entries. Copy and delete
 * act on the structure selected in Explorer, while paste needs only Document. Each handler builds
 * a command and runs it through WinformsCommandExtensions.ExecuteAsync.
 */
using System.Windows.Forms;

using BriveVik.Common.CommandSupport;
using BriveVik.Maps.Aggregation.UI;

using BriveVik.Easymap.Aggregation.Components;
using BriveVik.Easymap.Aggregation.Commands;

namespace BriveVik.Easymap.Aggregation.UI.Menu
{
  class MergableBearbeitenMenu : MenuStrip
  {
    private System.Windows.Forms.ToolStripMenuItem mnuEdit;
    private System.Windows.Forms.ToolStripMenuItem mnuCopy;
    private System.Windows.Forms.ToolStripMenuItem mnuPaste;
    private System.Windows.Forms.ToolStripMenuItem mnuDelete;
    private System.Windows.Forms.ToolStripMenuItem mnuAusschnittKopieren;
    private System.Windows.Forms.ToolStripMenuItem mnuInhalteEinfuegen;

    public MergableBearbeitenMenu()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The host must set Document and Explorer before any click, because the handlers read them
    /// directly.
    /// </summary>
    public Easymap.App.Doc.EMDocument Document { get; set; }

    public AggregationStructuresExplorer Explorer { get; set; }

    #region Windows Form Designer generated code

    /// <summary>Windows Form Designer support method - do not modify with the code editor.</summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MergableBearbeitenMenu));
      this.mnuEdit = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuCopy = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuPaste = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuDelete = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuAusschnittKopieren = new System.Windows.Forms.ToolStripMenuItem();
      this.mnuInhalteEinfuegen = new System.Windows.Forms.ToolStripMenuItem();
      this.SuspendLayout();
      // 
      // mnuEdit
      // 
      resources.ApplyResources(this.mnuEdit, "mnuEdit");
      this.mnuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuCopy,
            this.mnuPaste,
            this.mnuDelete});
      this.mnuEdit.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
      this.mnuEdit.Name = "mnuEdit";
      // 
      // mnuCopy
      // 
      resources.ApplyResources(this.mnuCopy, "mnuCopy");
      this.mnuCopy.MergeAction = System.Windows.Forms.MergeAction.Replace;
      this.mnuCopy.Name = "mnuCopy";
      this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
      // 
      // mnuPaste
      // 
      resources.ApplyResources(this.mnuPaste, "mnuPaste");
      this.mnuPaste.MergeAction = System.Windows.Forms.MergeAction.Replace;
      this.mnuPaste.Name = "mnuPaste";
      this.mnuPaste.Click += new System.EventHandler(this.mnuPaste_Click);
      // 
      // mnuDelete
      // 
      resources.ApplyResources(this.mnuDelete, "mnuDelete");
      this.mnuDelete.MergeAction = System.Windows.Forms.MergeAction.Replace;
      this.mnuDelete.Name = "mnuDelete";
      this.mnuDelete.Click += new System.EventHandler(this.mnuDelete_Click);
      // 
      // mnuAusschnittKopieren
      // 
      resources.ApplyResources(this.mnuAusschnittKopieren, "mnuAusschnittKopieren");
      this.mnuAusschnittKopieren.MergeAction = System.Windows.Forms.MergeAction.Replace;
      this.mnuAusschnittKopieren.Name = "mnuAusschnittKopieren";
      this.mnuAusschnittKopieren.Click += new System.EventHandler(this.mnuAusschnittKopieren_Click);
      // 
      // mnuInhalteEinfuegen
      // 
      resources.ApplyResources(this.mnuInhalteEinfuegen, "mnuInhalteEinfuegen");
      this.mnuInhalteEinfuegen.MergeAction = System.Windows.Forms.MergeAction.Replace;
      this.mnuInhalteEinfuegen.Name = "mnuInhalteEinfuegen";
      this.mnuInhalteEinfuegen.Click += new System.EventHandler(this.mnuInhalteEinfuegen_Click);
      // 
      // MergableBearbeitenMenu
      // 
      resources.ApplyResources(this, "$this");
      this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuEdit});
      this.ResumeLayout(false);

    }

    #endregion


    /// <summary>
    /// Returns the control that hosts this strip, or null when it has no parent.
    /// </summary>
    private IWin32Window GetParentWindow()
    {
      return Parent;
    }

    private async void mnuCopy_Click(object sender, System.EventArgs e)
    {
      // The as cast gives null when the selection is not an EMAggregationStructureComponent, and
      // the command is then created with that null.
      var content = Explorer.SelectedStructure as EMAggregationStructureComponent;
      CommandCopyStructures cmd = new CommandCopyStructures(content, Document);
      await WinformsCommandExtensions.ExecuteAsync(cmd, GetParentWindow());
    }

    private async void mnuPaste_Click(object sender, System.EventArgs e)
    {
      CommandPasteStructures cmd = new CommandPasteStructures(Document);
      await WinformsCommandExtensions.ExecuteAsync(cmd, GetParentWindow());
    }

    private async void mnuDelete_Click(object sender, System.EventArgs e)
    {
      var content = Explorer.SelectedStructure as EMAggregationStructureComponent;
      CommandStrukturLoeschen cmd = new CommandStrukturLoeschen(content, Document);
      // Unlike copy and paste, delete passes the clicked menu item to ExecuteAsync rather than the
      // parent window.
      await WinformsCommandExtensions.ExecuteAsync(cmd, (ToolStripItem)sender);
    }

    private void mnuInhalteEinfuegen_Click(object sender, System.EventArgs e)
    {
      Common.Logging.TraceHelper.Assert(false);
    }

    private void mnuAusschnittKopieren_Click(object sender, System.EventArgs e)
    {
      Common.Logging.TraceHelper.Assert(false);
    }
  }
}
