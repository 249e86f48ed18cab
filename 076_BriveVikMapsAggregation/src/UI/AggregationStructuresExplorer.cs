/*
 * Tree view that shows geographic structures as a hierarchy. Fill rebuilds the nodes from a flat
 * list, placing each aggregation structure component under the node of its base layer. The node
 * Tag links the tree to its structure, and selection, label editing and all event arguments read
 * it. User actions such as right-click, Delete, double-click, tooltip lookup and rename are raised
 * as events for the host, which can veto a rename or refill the tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using BriveVik.Common;
using BriveVik.Common.ComponentModel;
using BriveVik.Common.Controls.DragDrop;
using BriveVik.Common.Graphics;
using BriveVik.Common.UIElements;
using BriveVik.Drawing.Winforms;
using BriveVik.Maps.Aggregation.Common;
using BriveVik.Maps.Aggregation.Components;
using BriveVik.Maps.Aggregation.Physical;
using BriveVik.Maps.Aggregation.Physical.PointStructures;
using BriveVik.Maps.Providers;
using BriveVik.Maps.Providers.Browsing;
using Keys = System.Windows.Forms.Keys;

namespace BriveVik.Maps.Aggregation.UI
{
  public class AggregationStructuresExplorer : TreeView, ILTComponent, IXmlSerializable, IDisposable
  {
    DropTargetMonitor ddMon = new DropTargetMonitor();
    bool m_bDisposed;
    /// <summary>
    /// Counts renames in progress. While it is above zero, Fill returns without touching the tree,
    /// so a refill triggered by rename handlers is skipped.
    /// </summary>
    int m_nNoFill = 0;
    /// <summary>
    /// Last selected node that was reported through SelectedStructureChanged, kept so that the same
    /// node is not reported twice in a row.
    /// </summary>
    TreeNode m_lastNode;
    /// <summary>
    /// Number of ImageList images present at the first Fill, or -1 until then. Images above this
    /// count are structure icons added by Fill and are removed on each refill.
    /// </summary>
    int m_nBaseImageCount = -1;
    BriveVik.Common.UIElements.UITypeDescriptor m_descriptor = BriveVik.Common.UIElements.UITypeDescriptor.Default;
    IContainer components;
    ImageList imageList1;

    public AggregationStructuresExplorer()
    {
      InactiveForeColor = SystemColors.GrayText;
      InitializeComponent();
    }

    /// <summary>
    /// Unlike the parameterless constructor, this one also adds the control to the container and
    /// attaches the drop-target monitor.
    /// </summary>
    public AggregationStructuresExplorer(IContainer container)
    {
      container.Add(this);
      InactiveForeColor = System.Drawing.SystemColors.GrayText;
      InitializeComponent();
      ddMon.Attach(this);
    }

    /// <summary>
    /// Marks the control disposed, so later Fill calls return at once. It then clears every node
    /// Tag recursively to drop references to structures, and when disposing is true it also removes
    /// all subscribers from the public events.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      m_bDisposed = true;
      ddMon.Detach(this);
      DisconnectNodes(Nodes);

      if (disposing && components != null)
        components.Dispose();
      if (disposing)
      {
        NodeMouseDoubleClick = null;
        StructureRenamed = null;
        ContextMenuRequested = null;
        TooltipRequested = null;
        DeleteStructureRequested = null;
        Changed = null;
        DoubleClick = null;
      }
      base.Dispose(disposing);
    }

    void DisconnectNodes(TreeNodeCollection tnc)
    {
      foreach(TreeNode tn in tnc)
      {
        tn.Tag = null;
        DisconnectNodes(tn.Nodes);
      }
    }

    [DefaultValue(typeof(System.Drawing.Color), "GrayText")]
    public System.Drawing.Color InactiveForeColor { get; set; }


    protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
    {
      base.ScaleControl(factor, specified);
      this.ScaleControl(factor);
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public BriveVik.Common.UIElements.UITypeDescriptor Descriptor
    {
      get { return m_descriptor; }
      set
      {
        // Null is rejected because Fill calls Descriptor.GetTypeDescription for every node.
        // Assigning a new descriptor does not refill the tree; it takes effect at the next Fill.
        if(value == null)
          throw new ArgumentNullException();
        if(m_descriptor == value)
          return;
        m_descriptor = value;
      }
    }

    #region NodeMouseDoubleClick

    public event TreeNodeMouseClickEventHandler NodeMouseDoubleClick;
    void RaiseMouseDoubleClick(TreeNodeMouseClickEventArgs e)
    {
      if(NodeMouseDoubleClick != null)
        NodeMouseDoubleClick(this, e);
    }

    /// <summary>
    /// A double-click at or to the right of the node's left edge (on the node text) goes only to
    /// this class's NodeMouseDoubleClick event. A double-click further left, on the indent or the
    /// expand glyph, gets the base handling instead.
    /// </summary>
    protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
    {
      if(e.X >= e.Node.Bounds.Left)
      {
        RaiseMouseDoubleClick(e);
        return;
      }
      base.OnNodeMouseDoubleClick(e);
    }

    /// <summary>
    /// Dropping the message keeps the native tree control from running its own left double-click
    /// handling. The managed MouseDoubleClick and NodeMouseDoubleClick handling above is used
    /// instead.
    /// </summary>
    protected override void DefWndProc(ref Message m)
    {
      if(m.Msg == 515) //WM_LBUTTONDBLCLK
        return;
      base.DefWndProc(ref m);
    }
    #endregion

    #region SelectedStructure

    /// <summary>
    /// Depth-first search that compares Tags by reference and assigns SelectedNode at every match,
    /// so the last match in tree order wins. If nothing matches, the selection is left as it was.
    /// </summary>
    void Select(TreeNodeCollection tnc, IDynamicGeographicStructure ast)
    {
      foreach(TreeNode tn in tnc)
      {
        if(tn.Tag == ast)
          SelectedNode = tn;
        Select(tn.Nodes, ast);
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IDynamicGeographicStructure SelectedStructure
    {
      get
      {
        if(SelectedNode == null)
        {
          return null;
        }
        // A selected node whose Tag is not an IDynamicGeographicStructure yields null, even though
        // Fill tags nodes with plain IGeographicStructure values.
        return SelectedNode.Tag as IDynamicGeographicStructure;
      }
      set
      {
        Select(Nodes, value);
      }
    }

    public event EventHandler SelectedStructureChanged;
    #endregion

    #region Fill
    String GetNodeCaption(IDynamicGeographicStructure ast)
    {
      ILTComponent ltc = ast as ILTComponent;
      return ToNodeCaption(ltc != null ? ltc.Caption : ast.GetEntityName(EntityNameArgs.Wide), Font);
    }

    /// <summary>
    /// Keeps the arrow character only when the font has a glyph for it. If the glyph is missing or
    /// the check throws, "A → B" is shown as "A -&gt; B".
    /// </summary>
    static String ToNodeCaption(String s, Font f)
    {
      try
      {
        if(BriveVik.Common.Graphics.FontHelper.DoesGlyphExist(f, '→'))
          return s;
      }
      catch
      {
      }
      return s.Replace("→", "->");
    }

    /// <summary>
    /// Fills this control with the given structures
    /// </summary>
    /// <param name="structures"></param>
    public void Fill(IEnumerable<IGeographicStructure> structures)
    {
      // Nothing happens after disposal or while a rename is running.
      if(m_bDisposed)
        return;
      if(m_nNoFill > 0)
        return;
      // The selected structure is remembered by reference and selected again when its new node is
      // created below.
      var selected = SelectedNode?.Tag;
      Nodes.Clear();
      // Icons added by an earlier Fill are removed; the images present before the first Fill stay.
      if(ImageList != null)
      {
        if(m_nBaseImageCount < 0)
          m_nBaseImageCount = ImageList.Images.Count;
        while(ImageList.Images.Count > m_nBaseImageCount)
          ImageList.Images.RemoveAt(ImageList.Images.Count - 1);
      }
      // Null input leaves the tree empty, because the nodes and extra icons are already cleared at
      // this point.
      if(structures == null)
        return;

      // Maps each structure to its node, using BaseLayerComparer.Instance for key equality. The
      // map stops the same structure from getting a second node and lets a component find its
      // parent's node.
      Dictionary<IGeographicStructure, TreeNode> nodes = new Dictionary<IGeographicStructure, TreeNode>(BaseLayerComparer.Instance);
      // Passes repeat until one adds nothing, so structures must be enumerable more than once. For
      // the list [C2 based on C1, C1 based on L, L], pass 1 adds L as a root, pass 2 adds C1 under
      // L, pass 3 adds C2 under C1, and pass 4 adds nothing and ends the loop.
      bool add = true;
      while (add)
      {
        add = false;
        foreach(IGeographicStructure gs in structures)
        {
          if(gs == null)
            continue;

          if(gs is ILTComponent ltc && ltc.Deleted)
            continue;

          if(gs is AggregationStructureComponent asc && asc.BaseLayer == null) // Internal structures
            continue;

          TreeNode tnp = null;
          TreeNode tn;
          // A structure that is not an aggregation structure component becomes a root node the
          // first time it is seen.
          if(!(gs is AggregationStructureComponent) && !nodes.TryGetValue(gs, out tn))
          {
            tn = new TreeNode(gs.GetEntityName(EntityNameArgs.Wide));
            tn.Tag = gs;
            // Only root nodes get InactiveForeColor; component child nodes keep the default
            // colour.
            tn.ForeColor = InactiveForeColor;
            tn.ToolTipText = GetTooltip(gs);
            TypeDescription desc = Descriptor.GetTypeDescription(gs, this);
            if(desc != null)
              tn.Text = ToNodeCaption(desc.Caption,Font);
            if(desc != null && desc.IconProvider != null)
            {
              // Each icon is appended, so the node uses the last index. These added images are the
              // ones trimmed away on the next Fill.
              this.ImageList.Images.Add(desc.GetIcon(new IconProviderArgs(ImageList.ImageSize.FromGDI(), BackColor.FromGDI(), BriveVik.Drawing.Factories.Instance)).ToGDI());
              tn.ImageIndex = ImageList.Images.Count-1;
              tn.SelectedImageIndex = tn.ImageIndex;
            }
            Nodes.Add(tn);
            if (tn.Tag == selected)
              SelectedNode = tn;
            nodes[gs] = tn;
            add = true;
          }
          else if (gs is AggregationStructureComponent agst && nodes.TryGetValue(agst.BaseLayer, out tn) &&
            !nodes.TryGetValue(agst, out tnp))
          {
            // This branch runs only for a component whose base layer already has a node and which
            // has no node itself. Any other component waits for a later pass.
            tnp = new TreeNode(GetNodeCaption(agst));
            tnp.Tag = agst;
            tnp.ToolTipText = GetTooltip(agst);
            TypeDescription desc = Descriptor.GetTypeDescription(agst, this);
            if(desc != null)
              tnp.Text = ToNodeCaption(desc.Caption,Font);
            if(desc != null && desc.IconProvider != null)
            {
              this.ImageList.Images.Add(desc.GetIcon(new IconProviderArgs(ImageList.ImageSize.FromGDI(), BackColor.FromGDI(), BriveVik.Drawing.Factories.Instance)).ToGDI());
              tnp.ImageIndex = ImageList.Images.Count - 1;
              tnp.SelectedImageIndex = tnp.ImageIndex;
            }
            // Location-type components are inserted first, so they come before their siblings
            // under the same parent.
            if (agst.StructureType == AggregationStructure.AggregationStructureTypes.Locations)
              tn.Nodes.Insert(0, tnp);
            else
              tn.Nodes.Add(tnp);
            if(tnp.Tag == selected)
              SelectedNode = tnp;
            nodes[(IGeographicStructure)tnp.Tag] = tnp;
            add = true;
          }
        }
        // Runs after every pass, so nodes added in the final pass are expanded as well.
        ExpandAll();
      }
    }
    #endregion

    void AggregationStructuresExplorer_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
    {
    }

    #region ChangingLayerCaption
    public event CancelEventHandler ChangingStructureCaption;

    public event EventHandler ChangedStructureCaption;

    /// <summary>
    /// Returns true when there are no subscribers. Otherwise any handler that sets Cancel vetoes
    /// the rename.
    /// </summary>
    bool RaiseChangingStructureCaption()
    {
      CancelEventArgs e = new CancelEventArgs();
      if(ChangingStructureCaption == null)
        return true;
      ChangingStructureCaption(this, e);
      return !e.Cancel;
    }

    void RaiseChangedStructureCaption()
    {
      EventArgs e = new EventArgs();
      if(ChangedStructureCaption == null)
        return;
      ChangedStructureCaption(this, e);
    }
    #endregion

    /// <summary>
    /// The edit starts out cancelled, so every early return leaves the old text in place. Only
    /// nodes tagged with an AggregationStructureComponent or a PointStructure can be renamed, and
    /// an empty label is refused.
    /// </summary>
    void AggregationStructuresExplorer_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
    {
      e.CancelEdit = true;

      if(e.Node == null)
        return;
      ILTComponent comp = e.Node.Tag as AggregationStructureComponent;
      if(comp == null)
        comp = e.Node.Tag as PointStructure;
      // WinForms passes a null Label when the user cancels the edit or leaves the text unchanged.
      if (comp == null || e.Label == null)
        return;
      
      if(string.IsNullOrEmpty(e.Label))
        return;
      if(!RaiseChangingStructureCaption())
        return;
      // Suppresses Fill while the caption changes and the rename handlers run.
      m_nNoFill++;
      try
      {
        String oldCaption = comp.Caption;
        comp.Caption = e.Label;
        if(StructureRenamed != null)
        {
          StructureRenamedEventArgs le = new StructureRenamedEventArgs();
          le.OldCaption = oldCaption;
          le.NewCaption = comp.Caption;
          le.Struktur = comp as IGeographicStructure;
          StructureRenamed(this, le);
        }
      }
      finally
      {
        // This runs even if the caption setter or a StructureRenamed handler throws, and the
        // counter is always restored.
        RaiseChangedStructureCaption();
        m_nNoFill--;
      }
      // Reached only after a complete rename, which lets the tree keep the typed text.
      e.CancelEdit = false;
    }

    public class StructureRenamedEventArgs : EventArgs
    {
      public IGeographicStructure Struktur;
      public String OldCaption;
      public String NewCaption;
    }

    public event EventHandler<StructureRenamedEventArgs> StructureRenamed;

    public void StartLabelEdit(IGeographicStructure gs)
    {
      StartLabelEdit(Nodes, gs);
    }

    /// <summary>
    /// Depth-first search that starts an edit on the first node tagged with gs and stops there.
    /// TreeNode.BeginEdit needs LabelEdit to be true, and InitializeComponent sets it.
    /// </summary>
    bool StartLabelEdit(TreeNodeCollection nodes, IGeographicStructure gs)
    {
      foreach(TreeNode tn in nodes)
      {
        if(tn.Tag == gs)
        {
          tn.BeginEdit();
          return true;
        }
        if(StartLabelEdit(tn.Nodes, gs))
          return true;
      }
      return false;
    }

    public class AggregationStructuresExplorerEventArgs : EventArgs
    {
      /// <summary>
      /// Used for tooltips. AggregationStructure is set only when gs is one, and Point stays at
      /// (0,0).
      /// </summary>
      internal AggregationStructuresExplorerEventArgs(IGeographicStructure gs)
      {
        this.GeographicStructure = gs;
        this.AggregationStructure = gs as AggregationStructure;
      }

      /// <summary>
      /// Point always comes from the mouse. When the hit test found no node, both structure
      /// properties stay null.
      /// </summary>
      internal AggregationStructuresExplorerEventArgs(TreeViewHitTestInfo tvhi, MouseEventArgs e)
      {
        this.Point = new System.Drawing.Point(e.X, e.Y);
        if(tvhi.Node != null)
        {
          this.GeographicStructure = tvhi.Node.Tag as IGeographicStructure;
          this.AggregationStructure = tvhi.Node.Tag as AggregationStructure;
        }
      }

      public AggregationStructure AggregationStructure { get; internal set; }

      public IGeographicStructure GeographicStructure { get; internal set; }

      public System.Drawing.Point Point { get; internal set; }
    }

    public class AggregationStructuresExplorerTooltipEventArgs : AggregationStructuresExplorerEventArgs
    {
      internal AggregationStructuresExplorerTooltipEventArgs(IGeographicStructure gs)
        : base(gs)
      {
      }

      public String TooltipText { get; set; }
    }

    #region ContextMenu
    public event EventHandler<AggregationStructuresExplorerEventArgs> ContextMenuRequested;

    /// <summary>
    /// Runs only for a right button press when the event has subscribers. The event is raised even
    /// over empty space, with null structures.
    /// </summary>
    void AggregationStructuresExplorer_MouseDown(object sender, MouseEventArgs e)
    {
      if(ContextMenuRequested == null)
        return;
      if(e.Button != MouseButtons.Right)
        return;
      TreeViewHitTestInfo info = HitTest(e.X, e.Y);
      // The node under the cursor is selected first, so handlers see it as SelectedStructure when
      // they build their menu.
      if (info != null && info.Node != null)
        SelectedNode = info.Node;
      AggregationStructuresExplorerEventArgs le = new AggregationStructuresExplorerEventArgs(info, e);
      ContextMenuRequested(this, le);
    }
    #endregion

    /// <summary>
    /// Raises SelectedStructureChanged only when the selected node object differs from the last one
    /// reported. Nodes made by a refill are new objects, so they always count as a change.
    /// </summary>
    void AggregationStructuresExplorer_AfterSelect(object sender, TreeViewEventArgs e)
    {
      if(SelectedNode == m_lastNode)
        return;
      m_lastNode = SelectedNode;
      if(SelectedStructureChanged != null)
        SelectedStructureChanged(this, EventArgs.Empty);
    }

    #region Tooltip

    public event EventHandler<AggregationStructuresExplorerTooltipEventArgs> TooltipRequested;

    /// <summary>
    /// Returns null when there are no subscribers. Fill calls this once per node, so tooltips are
    /// fixed until the next Fill.
    /// </summary>
    String GetTooltip(IGeographicStructure gs)
    {
      if(TooltipRequested == null)
        return null;

      AggregationStructuresExplorerTooltipEventArgs le = new AggregationStructuresExplorerTooltipEventArgs(gs);
      TooltipRequested(this, le);
      return le.TooltipText;
    }
    #endregion

    #region DeleteStructure

    public class DeleteStructureRequestedEventArgs : EventArgs
    {
      public IGeographicStructure Struktur;
    }

    public event EventHandler<DeleteStructureRequestedEventArgs> DeleteStructureRequested;

    /// <summary>
    /// KeyData includes modifier keys, so only a plain Delete press matches; Shift+Delete does not.
    /// </summary>
    void AggregationStructuresExplorer_KeyDown(object sender, KeyEventArgs e)
    {
      if(DeleteStructureRequested == null)
        return;
      if(e.KeyData != Keys.Delete)
        return;
      DeleteStructureRequestedEventArgs ds = new DeleteStructureRequestedEventArgs();
      // This can be null if nothing is selected or the node's Tag is not an
      // IDynamicGeographicStructure.
      ds.Struktur = this.SelectedStructure;
      DeleteStructureRequested(this, ds);
    }
    #endregion

    #region ILTComponent
    /// <summary>
    /// The caption is stored in the control's Text, and each assignment raises Changed with
    /// PropertyChanged.
    /// </summary>
    public String Caption
    {
      get
      {
        return this.Text;
      }
      set
      {
        this.Text = value;
        this.RaisePropertyChanged();
      }
    }

    public event LTComponentChangedEventHandler Changed;

    void RaisePropertyChanged()
    {
      if(Changed != null)
        Changed(this, new LTComponentChangedEventArgs(ChangeCategory.PropertyChanged));
    }

    bool m_bDeleted;
    /// <summary>
    /// This is only a flag. Setting it raises Changed every time, even if the value does not
    /// change.
    /// </summary>
    public bool Deleted
    {
      get
      {
        return m_bDeleted;
      }
      set
      {
        m_bDeleted = value;
        RaisePropertyChanged();
      }
    }
    #endregion

    #region IXmlSerializable Member

    public XmlSchema GetSchema()
    {
      return null;
    }

    public void ReadXml(XmlReader reader)
    {
      BriveVik.Common.Xml.LTXmlReaderHelper helper = new BriveVik.Common.Xml.LTXmlReaderHelper(reader);
      helper.ReadElements(null);
    }

    public void WriteXml(XmlWriter writer)
    {
      BriveVik.Common.Xml.LTXmlWriterHelper helper = new BriveVik.Common.Xml.LTXmlWriterHelper(writer);

    }

    string ILTComponent.Name
    {
      get { return Name; }
      set { Name = value; }
    }

    bool ILTComponent.IsDisposed
    {
      get { return IsDisposed; }
    }
    #endregion

    public event EventHandler<AggregationStructuresExplorerEventArgs> DoubleClick;

    /// <summary>
    /// Only left-button double-clicks on a node are forwarded, and only when there are subscribers.
    /// </summary>
    void AggregationStructuresExplorer_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      if(e.Button != MouseButtons.Left)
        return;
      if(DoubleClick == null)
        return;
      TreeViewHitTestInfo info = HitTest(e.X, e.Y);
      if(info.Node == null)
        return;
      AggregationStructuresExplorerEventArgs le = new AggregationStructuresExplorerEventArgs(info, e);
      
      // Label editing is turned off while handlers run, so the double-click does not start an
      // edit. The finally block restores the previous setting even if a handler throws.
      bool st = this.LabelEdit;
      this.LabelEdit = false;
      try
      {
        DoubleClick(this, le);
      }
      finally
      {
        this.LabelEdit = st;
      }
    }

    /// <summary>
    /// Loads the embedded 16x16 images into imageList1, and the first Fill counts them as base
    /// images that it never trims. It also sets label editing, node tooltips and drop support, and
    /// wires the handlers above.
    /// </summary>
    void InitializeComponent()
    {
      this.components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof(AggregationStructuresExplorer));
      this.imageList1 = new ImageList(this.components);
      this.SuspendLayout();
      this.imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
      this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
      this.imageList1.Images.SetKeyName(0, "districtebene_16x16.png");
      this.imageList1.Images.SetKeyName(1, "Standortebene_16x16.png");
      this.AllowDrop = true;
      this.Dock = DockStyle.Fill;
      this.ImageIndex = 0;
      this.ImageList = this.imageList1;
      this.LabelEdit = true;
      this.LineColor = System.Drawing.Color.Black;
      this.SelectedImageIndex = 0;
      this.ShowNodeToolTips = true;
      this.HideSelection = true;
      this.BeforeLabelEdit += new NodeLabelEditEventHandler(this.AggregationStructuresExplorer_BeforeLabelEdit);
      this.AfterLabelEdit += new NodeLabelEditEventHandler(this.AggregationStructuresExplorer_AfterLabelEdit);
      this.KeyDown += new KeyEventHandler(this.AggregationStructuresExplorer_KeyDown);
      this.MouseDoubleClick += new MouseEventHandler(this.AggregationStructuresExplorer_MouseDoubleClick);
      this.MouseDown += new MouseEventHandler(this.AggregationStructuresExplorer_MouseDown);
      this.AfterSelect += new TreeViewEventHandler(this.AggregationStructuresExplorer_AfterSelect);
      this.ResumeLayout(false);
    }
  }
}
