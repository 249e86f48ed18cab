/*
 * Context menu for a grid that lists running objects: Bind attaches it to the grid and remembers
 * that grid. Each action works on the selected rows whose bound item is a _RunningObject wrapper.
 * Actions that may change the table or components raise RunningObjectsChanged so the owner can
 * refresh. The dependency view builds a tree of the selected component's delete list, sub-objects
 * and binding partners, and shows it in a modal window. Deletion returns early while Document is
 * unset.
 */
#region Using directives

using BriveVik.Common.ComponentModel;
using BriveVik.Easymap.App.Doc;
using static BriveVik.Easymap.App.Doc.RunningObjectTable;
using BriveVik.Easymap.Controls.MapViewHelper.PropertyDialog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

#endregion

namespace BriveVik.Easymap.App.Diagnostics.Commands
{
  internal partial class RunningObjectsContextMenuStrip : ContextMenuStrip
  {
    private DataGridView m_dgv;

    public RunningObjectsContextMenuStrip()
    {
      InitializeComponent();
    }

    public void Bind(DataGridView dgv)
    {
      dgv.ContextMenuStrip = this;
      m_dgv = dgv;
    }

    /// <summary>
    /// Gibt die per Bind() an das ContextMenu gebundene DataGridView zurück
    /// </summary>
    public DataGridView DataGridView
    {
      get { return m_dgv; }
    }

    /// <summary>
    /// Das zugehörige Document
    /// </summary>
    public EMDocument Document { get; set; }

    /// <summary>
    /// Ausgelöst, wenn die Liste der RunningObjects geändert wurde
    /// </summary>
    public event EventHandler RunningObjectsChanged;

    private void RaiseRunningObjectsChanged()
    {
      if (RunningObjectsChanged != null)
      {
        RunningObjectsChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// This lazy iterator re-reads the grid selection on every enumeration; rows bound to other
    /// item types are skipped.
    /// </summary>
    private IEnumerable<ILTComponent> SelectedObjects
    {
      get
      {
        foreach (DataGridViewRow item in m_dgv.SelectedRows)
        {
          CommandShowRunningObjects._RunningObject o = (item.DataBoundItem as
            CommandShowRunningObjects._RunningObject);
          if (o == null)
            continue;

          yield return o.Component;
        }
      }
    }

    private void toolMarkierteLoeschen_Click(object sender, EventArgs e)
    {
      if (this.Document == null)
        return;

      // The selection is enumerated twice: once for the confirmation and once to build the array
      // for deletion.
      if (!DocumentHelper.AskDeleteComponents(this, this.SelectedObjects, "Objekte"))
        return;

      DocumentHelper.DeleteComponents(this.Document, this.SelectedObjects.ToArray());
      RaiseRunningObjectsChanged();
    }

    private void toolProperties_Click(object sender, EventArgs e)
    {
      PropertyDialog pd = new PropertyDialog();
      pd.SelectedObjects = this.SelectedObjects.Cast<Object>().ToArray();
      // The dialog is non-modal, so the event fires right after it opens, before any edits are
      // made.
      pd.Show(this);
      RaiseRunningObjectsChanged();
    }

    private void toolSetDeletedRaw_Click(object sender, EventArgs e)
    {
      DialogResult dr = MessageBox.Show(this, "Das Markieren von einzelnen Objekten als 'gelöscht' ist gefährlich und kann dazu führen, dass die Kartenmappe nicht mehr geöffnet werden kann. Fortsetzen?", "Warnung", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation);
      if (dr != DialogResult.OK)
        return;

      // Sets the flag directly on each component, without going through DocumentHelper.
      foreach (var obj in this.SelectedObjects)
      {
        obj.Deleted = true;
      }
      RaiseRunningObjectsChanged();
    }

    private void toolLoeschweitergabeZeigen_Click(object sender, EventArgs e)
    {
      // Counting enumerates the selection; exactly one object is required.
      if (SelectedObjects.Count() != 1)
      {
        MessageBox.Show("Bitte EIN Objekt markieren.");
        return;
      }

      // The same args object later supplies BoundPropertyReferences for the binding lookups below.
      DependencyTreeArgs args = new DependencyTreeArgs(this.Document.RunningObjectTable);
      List<ILTComponent> DeleteList = this.Document.RunningObjectTable.GetDependencyTree(
          SelectedObjects.First(), args);

      TreeView tv = new TreeView();
      StringBuilder sb = new StringBuilder();
      // The first four top-level nodes act as a colour legend; the components from the delete list
      // are added as top-level nodes after them, with children coloured to match.
      TreeNode tn = tv.Nodes.Add("Elemente aus der Löschliste (GetDependencyTree)");
      tn = tv.Nodes.Add("Unterobjekte (Childs) dieser Objekte (GetObjectTree)");
      tn.BackColor = System.Drawing.Color.LightGreen;
      tn = tv.Nodes.Add("Von diesen Objekten GEBUNDENE Objekte (GetBoundedObjects)");
      tn.BackColor = System.Drawing.Color.LightBlue;
      tn = tv.Nodes.Add("Objekte, die Objekte der Liste BINDEN (GetBindingObjects)");
      tn.BackColor = System.Drawing.Color.LightCyan;

      foreach (var c in DeleteList)
      {
        TreeNode node = AddNode(tv.Nodes, c, System.Drawing.Color.Transparent);

        foreach (var obj in this.Document.RunningObjectTable.GetObjectTree(c))
        {
          // Skips the component itself, which its own object tree can include.
          if (!object.ReferenceEquals(obj, c))
          {
            TreeNode node2 = AddNode(node.Nodes, obj, System.Drawing.Color.LightGreen);
          }
        }

        bool bBinderAdded = false;
        foreach (var x in args.BoundPropertyReferences.GetBoundedObjects(c))
        {
          var o = Document.RunningObjectTable[x.ToName];
          TreeNode node2 = AddNode(node.Nodes, o, System.Drawing.Color.LightBlue);
          bBinderAdded = true;
        }

        // Binding objects are listed only when the component has no bound objects.
        if (!bBinderAdded)
        {
          foreach (var x in args.BoundPropertyReferences.GetBindingObjects(c))
          {
            var o = Document.RunningObjectTable[x.FromName];
            TreeNode node2 = AddNode(node.Nodes, o, System.Drawing.Color.LightCyan);
          }
        }
      }

      tv.Dock = DockStyle.Fill;
      tv.ShowNodeToolTips = true;
      // Shows the tree modally and disposes the form once it is closed.
      using (Form f = new Form())
      {
        f.Size = new System.Drawing.Size(400, 600);
        f.Controls.Add(tv);
        f.ShowDialog(this);
      }
    }

    /// <summary>
    /// Name "abcdef", no caption and type Foo give the label "AB Foo". The tooltip holds the name
    /// and type, plus "from ----&gt; to" when the component is a data binding.
    /// </summary>
    static TreeNode AddNode(TreeNodeCollection tnc, ILTComponent comp, System.Drawing.Color c)
    {
      string s = comp.Caption;
      if (String.IsNullOrEmpty(s))
      {
        s = comp.GetType().Name;
      }
      // Takes at most the first two characters of Name as a prefix.
      s = String.Format("{0} {1}", comp.Name.Substring(0, Math.Min(2, comp.Name.Length)).ToUpper(), s);
      TreeNode tn = tnc.Add(s);
      string sTooltip = String.Format("{0}\n{1}", comp.Name, comp.GetType().Name);
      var bind = (comp as BriveVik.Easymap.App.DataBinding.IDataBinding);
      if (bind != null)
      {
        sTooltip += String.Format("\n{0} ----> {1}", bind.BindFrom, bind.BindTo);
      }
      tn.ToolTipText = sTooltip;
      tn.BackColor = c;
      return tn;
    }
  }
}
