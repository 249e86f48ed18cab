/*
 * Extends the type description tree with check boxes and multiple selection so several objects can
 * be checked at once. Each node's Tag holds its object. CheckedObjects reads the checked Tags
 * depth-first across all roots, and setting it checks exactly the nodes whose Tag is in the given
 * sequence. Checking or unchecking a selected node gives every selected node the same state.
 * Meanwhile _IgnoreAfterCheck blocks nested check events and selection changes, and the selection
 * is restored afterwards through the Deferrer.
 */
using Crownwood.DotNetMagic.Controls;

namespace BriveVik.Common.Controls.UIElements
{
  public class TypeDescriptionTreeViewMultiSelect : TypeDescriptionTreeView
  {
    public TypeDescriptionTreeViewMultiSelect()
      : base()
    {
      this.InitializeComponent();
    }

    #region "Properties"

    /// <summary>
    /// Set while tree_AfterCheck spreads a check state; both the nested AfterCheck calls and
    /// BeforeSelect test it.
    /// </summary>
    private bool _IgnoreAfterCheck = false;

    #endregion

    public override System.Drawing.Color BackColor
    {
      get
      {
        return base.BackColor;
      }
      set
      {
        base.BackColor = value;
        // The null check covers calls made before the inner tree exists.
        if (this.tree != null)
        {
          this.tree.BackColor = value;
        }
      }
    }

    #region "Methods & Functions"

    /// <summary>
    /// Pre-order walk: a checked node's Tag comes before the Tags of its checked descendants.
    /// </summary>
    private System.Collections.Generic.IEnumerable<object> GetCheckedObjects(Crownwood.DotNetMagic.Controls.Node node)
    {
      if (node == null)
      {
        yield break;
      }
      if (node.Checked)
      {
        yield return node.Tag;
      }
      foreach (Crownwood.DotNetMagic.Controls.Node child in node.Nodes)
      {
        foreach (object o in this.GetCheckedObjects(child))
        {
          yield return o;
        }
      }
    }

    private void SetCheckObjects(Crownwood.DotNetMagic.Controls.Node node, System.Collections.Generic.List<object> selectedObjects)
    {
      if (node == null)
      {
        return;
      }
      // Membership uses the Tags' Equals, so equal but distinct objects also check a node. A null
      // list leaves every node unchecked.
      if (selectedObjects != null && selectedObjects.Contains(node.Tag))
      {
        node.Checked = true;
      }
      else
      {
        node.Checked = false;
      }

      foreach (Node child in node.Nodes)
      {
        SetCheckObjects(child, selectedObjects);
      }
    }

    #endregion

    public System.Collections.Generic.IEnumerable<object> CheckedObjects
    {
      get
      {
        foreach (Crownwood.DotNetMagic.Controls.Node rootNode in this.tree.Nodes)
        {
          foreach (object o in this.GetCheckedObjects(rootNode))
          {
            yield return o;
          }
        }
      }
      set
      {
        // The sequence is copied into a list once, so it is enumerated only a single time for all
        // nodes.
        var selectedObjects = value == null ? null : new System.Collections.Generic.List<object>(value);
        foreach (Crownwood.DotNetMagic.Controls.Node rootNode in this.tree.Nodes)
        {
          this.SetCheckObjects(rootNode, selectedObjects);
        }
      }
    }

    private void InitializeComponent()
    {
      SuspendLayout();
      this.tree.CheckStates = Crownwood.DotNetMagic.Controls.CheckStates.OneCheck;
      this.tree.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.MultiExtended;
      this.tree.BeforeSelect += tree_BeforeSelect;
      this.tree.AfterCheck += tree_AfterCheck;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Name = "TypeDescriptionTreeViewMultiSelect";
      ResumeLayout(false);

    }

    /// <summary>
    /// Keeps the inner tree's enabled state and text colour in step with the control; a disabled
    /// tree shows GrayText.
    /// </summary>
    protected override void OnEnabledChanged(System.EventArgs e)
    {
      base.OnEnabledChanged(e);
      this.tree.Enabled = this.Enabled;
      this.tree.ForeColor = this.Enabled ? System.Drawing.SystemColors.WindowText : System.Drawing.SystemColors.GrayText;
    }

    private void tree_AfterCheck(Crownwood.DotNetMagic.Controls.TreeControl tc, Crownwood.DotNetMagic.Controls.NodeEventArgs e)
    {
      if (this._IgnoreAfterCheck)
      {
        return;
      }
      this._IgnoreAfterCheck = true;
      try
      {
        // When the node is not selected, only its own check changes, and the finally block still
        // clears the flag.
        var shouldBeChecked = e.Node.Checked;
        if (!e.Node.IsSelected)
        {
          return;
        }

        // Copied into a list so the deferred reselect still has these nodes even if the selection
        // changes.
        System.Collections.Generic.List<Crownwood.DotNetMagic.Controls.Node> oldSelectedNode = new System.Collections.Generic.List<Node>();
        foreach (Crownwood.DotNetMagic.Controls.Node node in this.tree.SelectedNodes)
        {
          oldSelectedNode.Add(node);
        }
        // Any AfterCheck raised by these changes returns at once because the flag is set.
        foreach (Crownwood.DotNetMagic.Controls.Node node in oldSelectedNode)
        {
          node.Checked = shouldBeChecked;
        }

        // Queued through the Deferrer rather than run here, because BeforeSelect would cancel it
        // while the flag is set.
        Deferrer.EnqueueDeferredAction(() =>
        {
          foreach (var node in oldSelectedNode)
          {
            node.Select();
          }
        });
      }
      finally
      {
        this._IgnoreAfterCheck = false;
      }
    }

    private void tree_BeforeSelect(Crownwood.DotNetMagic.Controls.TreeControl tc, Crownwood.DotNetMagic.Controls.CancelNodeEventArgs e)
    {
      // Selection changes attempted while a check is being spread are cancelled, so the multiple
      // selection stays as it was.
      if (this._IgnoreAfterCheck)
      {
        e.Cancel = true;
        return;
      }
    }
  }
}
