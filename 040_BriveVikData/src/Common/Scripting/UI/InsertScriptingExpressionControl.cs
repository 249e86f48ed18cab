/*
 * Lists the members a scripting context offers for expressions in a tree and reports the item the
 * user picks. Setting Context calls FillTree, which asks
 * InsertScriptingExpressionItemHelper.GenerateItems for the top-level items, groups them by
 * category and adds one node per item. Nodes that have or may get children receive a blank
 * placeholder child, so the expand glyph shows before the children exist. BeforeExpand swaps the
 * placeholder for real child nodes, first running an item's FillItems if it is still pending.
 * Selecting a node shows its syntax and description below the tree, and a double click or Enter
 * raises SelectItem with the node's item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.Data.Common.Scripting.UI
{
  /// <summary>
  /// Tree of what a scripting context offers for expressions (columns, properties, functions),
  /// grouped by category. Child levels of a member are built when its node is expanded. A double
  /// click or Enter on an item raises SelectItem.
  /// </summary>
  public class InsertScriptingExpressionControl : UserControl {
    private readonly TreeView treeItems;
    private readonly Label lblDescription;
    private IScriptingContext _context;

    public InsertScriptingExpressionControl() {
      this.treeItems = new TreeView { Dock = DockStyle.Fill, HideSelection = false, ShowNodeToolTips = true };
      this.lblDescription = new Label { Dock = DockStyle.Bottom, Height = 48, AutoEllipsis = true };
      this.Controls.Add(this.treeItems);
      this.Controls.Add(this.lblDescription);

      this.treeItems.BeforeExpand += this.treeItems_BeforeExpand;
      this.treeItems.AfterSelect += this.treeItems_AfterSelect;
      // RaiseSelectItem ignores nodes without an item tag, so double clicks on category nodes or
      // placeholders raise nothing.
      this.treeItems.NodeMouseDoubleClick += (s, e) => this.RaiseSelectItem(e.Node);
      this.treeItems.KeyDown += this.treeItems_KeyDown;
    }

    /// <summary>
    /// Raised with the chosen item.
    /// </summary>
    public event EventHandler<InsertScriptingExpressionItemArgs> SelectItem;

    /// <summary>
    /// Which members are listed; columns, properties, methods and the default functions.
    /// </summary>
    [DefaultValue(TextMakroToolStripOptions.Default | TextMakroToolStripOptions.AppendDefaultMethods)]
    public TextMakroToolStripOptions Options { get; set; } = TextMakroToolStripOptions.Default | TextMakroToolStripOptions.AppendDefaultMethods;

    /// <summary>
    /// The context whose members are listed; setting it rebuilds the tree.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IScriptingContext Context {
      get { return this._context; }
      set {
        this._context = value;
        // Options is read only inside FillTree, so changing Options after Context takes effect
        // only when Context is set again.
        this.FillTree();
      }
    }

    private void FillTree() {
      this.treeItems.BeginUpdate();
      try {
        this.treeItems.Nodes.Clear();
        this.lblDescription.Text = string.Empty;
        // A null context leaves tree and description empty; the finally block still ends the
        // update.
        if(this._context == null)
          return;
        var items = new List<InsertScriptingExpressionItem>();
        InsertScriptingExpressionItemHelper.GenerateItems(items, null, this._context.GetType(), this._context, this.Options, true);
        // Groups are ordered by the smallest CategoryOrder among their items, then by name; items
        // without a category share the empty key. Example: orders 2 and 5 under one category and 1
        // under another put the second category first.
        var categories = items
          .GroupBy(i => i.Category ?? string.Empty)
          .OrderBy(g => g.Min(i => i.CategoryOrder))
          .ThenBy(g => g.Key);
        foreach(var category in categories) {
          var nodes = this.treeItems.Nodes;
          // Items of the empty category go straight to the root instead of under a category node.
          if(category.Key.Length > 0) {
            var catNode = this.treeItems.Nodes.Add(category.Key);
            nodes = catNode.Nodes;
          }
          foreach(var item in category.OrderBy(i => i.ItemOrder).ThenBy(i => i.DisplayName ?? i.Name))
            nodes.Add(CreateNode(item));
        }
        // With a single top-level node, such as one lone category, it is opened so its items show
        // at once.
        if(this.treeItems.Nodes.Count == 1)
          this.treeItems.Nodes[0].Expand();
      }
      finally {
        this.treeItems.EndUpdate();
      }
    }

    private static TreeNode CreateNode(InsertScriptingExpressionItem item) {
      var node = new TreeNode(item.DisplayName ?? item.Name) { Tag = item, ToolTipText = item.Description };
      // The empty placeholder makes the node expandable before its children are built;
      // BeforeExpand replaces it.
      if(item.PendingFillItems || item.Items.Count > 0)
        node.Nodes.Add(new TreeNode());
      return node;
    }

    private void treeItems_BeforeExpand(object sender, TreeViewCancelEventArgs e) {
      var item = e.Node.Tag as InsertScriptingExpressionItem;
      if(item == null)
        return;
      // PendingFillItems is cleared before FillItems runs, so each item is filled at most once and
      // later expands reuse its Items list.
      if(item.PendingFillItems && item.FillItems != null) {
        item.PendingFillItems = false;
        item.FillItems(item.Items);
      }
      // Clearing drops the placeholder and any nodes from an earlier expand, so the children are
      // rebuilt from Items on every expand.
      e.Node.Nodes.Clear();
      foreach(var child in item.Items)
        e.Node.Nodes.Add(CreateNode(child));
    }

    private void treeItems_AfterSelect(object sender, TreeViewEventArgs e) {
      var item = e.Node?.Tag as InsertScriptingExpressionItem;
      // The syntax, or the name when there is none, goes on the first line and the description
      // below it.
      this.lblDescription.Text = item == null ? string.Empty : (item.Syntax ?? item.Name) + Environment.NewLine + item.Description;
    }

    private void treeItems_KeyDown(object sender, KeyEventArgs e) {
      if(e.KeyCode == Keys.Enter && this.treeItems.SelectedNode != null) {
        e.Handled = true;
        this.RaiseSelectItem(this.treeItems.SelectedNode);
      }
    }

    private void RaiseSelectItem(TreeNode node) {
      var item = node?.Tag as InsertScriptingExpressionItem;
      if(item == null)
        return;
      this.SelectItem?.Invoke(this, new InsertScriptingExpressionItemArgs { Item = item });
    }
  }
}
