/*
 * Context menu for an organigram tree view that fills itself with commands once OrgaTreeView is
 * assigned. It holds display toggles, a sort submenu with one command per SortOptions value,
 * district creation and copying the tree as a bitmap, with separators between these groups. Each
 * command creates its own menu item and is kept in a collection. Whenever the menu opens, every
 * command is updated against the tree view and duplicate separators are removed.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using BriveVik.Common.CommandSupport;

using BriveVik.Easymap.Aggregation.UI.OrganigramView;
using BriveVik.Easymap.Aggregation.UI.OrganigramView.Commands;
using BriveVik.Easymap.Aggregation.Properties;

namespace BriveVik.Easymap.Aggregation.UI.Menu
{
  class OrganigramContextMenu : BriveVik.Easymap.Controls.Toolstrips.EMContextMenuStrip
  {
    /// <summary>
    /// Document is set after InitializeComponent; InsertItems does not run until OrgaTreeView is
    /// assigned.
    /// </summary>
    public OrganigramContextMenu(App.Doc.EMDocument doc)
      : base()
    {
      InitializeComponent();
      Document = doc;
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OrganigramContextMenu));
      this.SuspendLayout();
      // 
      // this
      // 
      resources.ApplyResources(this, "$this");
      this.Opening += new System.ComponentModel.CancelEventHandler(this.OrganigramContextMenu_Opening);
      this.ResumeLayout(false);

    }
    
    public Easymap.App.Doc.EMDocument Document { get; set; }

    /// <summary>
    /// Commands behind the menu items; all of them are updated each time the menu opens.
    /// </summary>
    private CommandCollection m_cc = new CommandCollection();

    private OrganigrammTreeView m_tv;
    public OrganigrammTreeView OrgaTreeView
		{
		  get { return m_tv; }
		  set
		  {
        // Every assignment rebuilds the items; assigning null leaves the current items in place
        // because InsertItems returns early.
        m_tv = value;
        InsertItems();
		  }
		}

    private List<ToolStripItem> lastItems;
    private void InsertItems()
    {
      if (OrgaTreeView == null) return;
      this.Items.Clear();

      var bc = new OrgaCommandGebietsnummerZeigen(OrgaTreeView);
      Items.Add(bc.CreateMenuItem());
      m_cc.Add(bc);

      var bc2 = new OrgaCommandGebietsnamenZeigen(OrgaTreeView);
      Items.Add(bc2.CreateMenuItem());
      m_cc.Add(bc2);

      var bcs = new OrgaCommandSperrungenZeigen(OrgaTreeView);
      Items.Add(bcs.CreateMenuItem());
      m_cc.Add(bcs);

      var bc3 = new OrgaCommandAnzahlBausteineZeigen(OrgaTreeView);
      Items.Add(bc3.CreateMenuItem());
      m_cc.Add(bc3);

      var bc4 = new OrgaCommandAnzahlStandorteZeigen(OrgaTreeView);
      Items.Add(bc4.CreateMenuItem());
      m_cc.Add(bc4);
      
      var cmd = new OrgaCommandShowGrundbausteine(OrgaTreeView);
      Items.Add(cmd.CreateMenuItem());
      m_cc.Add(cmd);

      Items.Add(new ToolStripSeparator());

      var tsmi = new ToolStripMenuItem(AggregationGlobalSettings_Resources.SortierenNach);
      Items.Add(tsmi);

      // One sort entry is created per enum value, so a new SortOptions member gets a menu item
      // without further code.
      foreach (OrganigrammTreeView.SortOptions option in Enum.GetValues(typeof(OrganigrammTreeView.SortOptions)))
      {
        var bc6 = new OrgaCommandOrgaSortieren(OrgaTreeView, option);
        tsmi.DropDownItems.Add(bc6.CreateMenuItem());
        m_cc.Add(bc6);
      }

      Items.Add(new ToolStripSeparator());

      // Document is read at this point, so it has to be assigned before OrgaTreeView for this
      // command to receive it.
      var bc5 = new OrgaCommandDistrikteErzeugen(OrgaTreeView, Document);
      Items.Add(bc5.CreateMenuItem());
      m_cc.Add(bc5);

      Items.Add(new ToolStripSeparator());

      var cp = new CommandCopyOrgaTreeAsBitmap(OrgaTreeView);
      Items.Add(cp.CreateMenuItem());
      m_cc.Add(cp);

      // Snapshot of the items just built, in their menu order.
      lastItems = new List<ToolStripItem>();
      foreach (ToolStripItem d in Items)
      {
        lastItems.Add(d);
      }
    }

    public void UpdateItems(object sender)
    {
      // Each command is updated with the tree view before repeated separators are collapsed.
      foreach (Command c in m_cc)
      {
        c.Update(OrgaTreeView);
      }

      this.Items.RemoveDuplicateSeparators();
    }

    private void OrganigramContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Refreshes command states every time before the menu shows; the opening itself is never
      // cancelled here.
      UpdateItems(sender);
    }
  }
}
