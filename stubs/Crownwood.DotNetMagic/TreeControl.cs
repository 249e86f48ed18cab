// Stand-in for Crownwood DotNetMagic (Crownwood.DotNetMagic.Controls.TreeControl, Node,
// NodeCollection and their events): a scrollable tree control that paints its nodes (top-level
// nodes as group headers in Navigator view), with images, check boxes, single or multiple
// selection, hot tracking, owner-draw hooks, tool tips and node dragging. Only the members the
// program calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
	/// <summary>
	/// Paints and hit-tests a tree of Node objects held in NodeCollections. Node and collection
	/// changes such as text, expansion and insertion call back into the owning TreeControl, which
	/// marks its layout dirty, updates the scroll bar and repaints. EnsureLayout flattens the root
	/// nodes and the children of expanded nodes into a list of rows with top offsets. Painting,
	/// GetNodeAt, EnsureDisplayed, range selection and arrow-key navigation all read that list.
	/// Selection is a list whose first entry is SelectedNode, and removing a node drops it from the
	/// selection, focus and hot tracking. A left mouse press expands or collapses the node, toggles
	/// its check box, or selects it, and in the selecting case arms a drag that raises NodeDrag
	/// once the pointer moves beyond half the system drag size.
	/// </summary>
	public enum CheckStates
	{
		None = 0,
		TwoStateCheck = 1,
		ThreeStateCheck = 2,
		Radio = 3,
		OneCheck = 4
	}

	public enum SelectMode
	{
		None = 0,
		Single = 1,
		SingleClick = 2,
		SingleSticky = 3,
		Multiple = 4,
		MultiExtended = 5
	}

	public enum LineBoxVisibility
	{
		None = 0,
		Everywhere = 1,
		OnlyBelowRoot = 2
	}

	public enum ScrollVisibility
	{
		None = 0,
		Auto = 1,
		Always = 2
	}

	public enum TreeBorderStyle
	{
		None = 0,
		FixedSingle = 1,
		Fixed3D = 2
	}

	public enum GroupBorderStyle
	{
		None = 0,
		Rectangle = 1,
		VerticalEdges = 2,
		HorizontalEdges = 3
	}

	public enum TreeGradientColoring
	{
		None = 0,
		ToBottom = 1,
		EntireGroup = 2
	}

	public enum ViewControllers
	{
		Tree = 0,
		Navigator = 1
	}

	public enum GroupColoring
	{
		ControlProperties = 0,
		GlobalColors = 1
	}

	public delegate void NodeEventHandler(TreeControl tc, NodeEventArgs e);

	public delegate void CancelNodeEventHandler(TreeControl tc, CancelNodeEventArgs e);

	public delegate void StartDragEventHandler(TreeControl tc, StartDragEventArgs e);

	public delegate void NodeOwnerDrawHandler(object sender, NodeOwnerDrawArgs e);

	public delegate void NodeOwnerDrawMeasureHandler(object sender, NodeOwnerDrawMeasureArgs e);

	public class NodeEventArgs : EventArgs
	{
		public NodeEventArgs(Node node)
		{
			Node = node;
		}

		public Node Node { get; private set; }
	}

	public class CancelNodeEventArgs : CancelEventArgs
	{
		public CancelNodeEventArgs(Node node)
		{
			Node = node;
		}

		public Node Node { get; private set; }
	}

	public class StartDragEventArgs : EventArgs
	{
		public StartDragEventArgs(Node node)
		{
			Node = node;
		}

		public Node Node { get; private set; }
	}

	/// <summary>A node about to be painted; set Handled after drawing it yourself.</summary>
	public class NodeOwnerDrawArgs : EventArgs
	{
		public NodeOwnerDrawArgs(Node node, Graphics g, Rectangle bounds, Font font, Color foreColor, Color backColor)
		{
			Node = node;
			Graphics = g;
			Bounds = bounds;
			Font = font;
			ForeColor = foreColor;
			BackColor = backColor;
		}

		public Node Node { get; private set; }

		public Graphics Graphics { get; private set; }

		public Rectangle Bounds { get; private set; }

		public Font Font { get; private set; }

		public Color ForeColor { get; private set; }

		public Color BackColor { get; private set; }

		public bool Handled { get; set; }
	}

	/// <summary>Asks for the size of a node's text area; set MeasuredSize to override it.</summary>
	public class NodeOwnerDrawMeasureArgs : EventArgs
	{
		public NodeOwnerDrawMeasureArgs(Node node, Graphics g, Font font, int maxWidth)
		{
			Node = node;
			Graphics = g;
			Font = font;
			MaxWidth = maxWidth;
		}

		public Node Node { get; private set; }

		public Graphics Graphics { get; private set; }

		public Font Font { get; private set; }

		public int MaxWidth { get; private set; }

		public Size MeasuredSize { get; set; }
	}

	/// <summary>A tree node with text, image, check state and child nodes.</summary>
	public class Node
	{
		private readonly NodeCollection _nodes;
		private string _text;
		private bool _expanded;
		private bool _checked;
		internal Node _parent;
		internal TreeControl _tree;

		public Node() : this(string.Empty)
		{
		}

		public Node(string text)
		{
			_text = text ?? string.Empty;
			_nodes = new NodeCollection(this);
			ImageIndex = -1;
			Selectable = true;
			BackColor = Color.Empty;
			ForeColor = Color.Empty;
		}

		public string Text
		{
			get { return _text; }
			set
			{
				_text = value ?? string.Empty;
				Invalidate();
			}
		}

		public object Tag { get; set; }

		public string Key { get; set; }

		public string Tooltip { get; set; }

		public Image Image { get; set; }

		public int ImageIndex { get; set; }

		public Color BackColor { get; set; }

		public Color ForeColor { get; set; }

		public bool Selectable { get; set; }

		public NodeCollection Nodes
		{
			get { return _nodes; }
		}

		public Node Parent
		{
			get { return _parent; }
		}

		/// <summary>The tree the node is in, or null.</summary>
		public TreeControl TreeControl
		{
			get
			{
				Node n = this;
				while (n._parent != null)
					n = n._parent;
				return n._tree;
			}
		}

		public int Index
		{
			get
			{
				NodeCollection owner = OwnerCollection;
				return owner == null ? -1 : owner.IndexOf(this);
			}
		}

		public int Level
		{
			get
			{
				int level = 0;
				for (Node p = _parent; p != null; p = p._parent)
					level++;
				return level;
			}
		}

		public bool Expanded
		{
			get { return _expanded; }
			set
			{
				if (_expanded == value)
					return;
				_expanded = value;
				TreeControl tc = TreeControl;
				if (tc != null)
					tc.OnStructureChanged();
			}
		}

		public bool Checked
		{
			get { return _checked; }
			set
			{
				if (_checked == value)
					return;
				_checked = value;
				TreeControl tc = TreeControl;
				if (tc != null)
					tc.OnNodeChecked(this);
			}
		}

		public bool IsSelected
		{
			get
			{
				TreeControl tc = TreeControl;
				return tc != null && tc.SelectedNodes.Contains(this);
			}
		}

		public bool Visible
		{
			get { return true; }
		}

		public Node FirstChild
		{
			get { return _nodes.Count == 0 ? null : _nodes[0]; }
		}

		public Node LastChild
		{
			get { return _nodes.Count == 0 ? null : _nodes[_nodes.Count - 1]; }
		}

		public Node NextNode
		{
			get
			{
				NodeCollection owner = OwnerCollection;
				int i = owner == null ? -1 : owner.IndexOf(this);
				return i >= 0 && i + 1 < owner.Count ? owner[i + 1] : null;
			}
		}

		public Node PreviousNode
		{
			get
			{
				NodeCollection owner = OwnerCollection;
				int i = owner == null ? -1 : owner.IndexOf(this);
				return i > 0 ? owner[i - 1] : null;
			}
		}

		public Node FirstSibling
		{
			get
			{
				NodeCollection owner = OwnerCollection;
				return owner == null || owner.Count == 0 ? this : owner[0];
			}
		}

		public Node LastSibling
		{
			get
			{
				NodeCollection owner = OwnerCollection;
				return owner == null || owner.Count == 0 ? this : owner[owner.Count - 1];
			}
		}

		internal NodeCollection OwnerCollection
		{
			get
			{
				if (_parent != null)
					return _parent._nodes;
				return _tree == null ? null : _tree.Nodes;
			}
		}

		public void Expand()
		{
			Expanded = true;
		}

		public void Collapse()
		{
			Expanded = false;
		}

		public void Select()
		{
			TreeControl tc = TreeControl;
			if (tc != null)
				tc.SelectedNode = this;
		}

		/// <summary>Adds a node after the last child and returns it.</summary>
		public Node AddNode(Node node)
		{
			_nodes.Add(node);
			return node;
		}

		/// <summary>Removes this node from its parent or tree.</summary>
		public void RemoveNode()
		{
			NodeCollection owner = OwnerCollection;
			if (owner != null)
				owner.Remove(this);
		}

		public void EnsureDisplayed()
		{
			TreeControl tc = TreeControl;
			if (tc != null)
				tc.EnsureDisplayed(this, true, true);
		}

		private void Invalidate()
		{
			TreeControl tc = TreeControl;
			if (tc != null)
				tc.OnStructureChanged();
		}
	}

	/// <summary>The child nodes of a node or the root nodes of a tree.</summary>
	public class NodeCollection : CollectionBase
	{
		private readonly Node _owner;
		private readonly TreeControl _tree;

		internal NodeCollection(Node owner)
		{
			_owner = owner;
		}

		internal NodeCollection(TreeControl tree)
		{
			_tree = tree;
		}

		public Node this[int index]
		{
			get { return (Node)List[index]; }
		}

		public int Add(Node node)
		{
			return List.Add(node);
		}

		public void AddRange(Node[] nodes)
		{
			foreach (Node n in nodes)
				Add(n);
		}

		public void Insert(int index, Node node)
		{
			List.Insert(index, node);
		}

		public void Remove(Node node)
		{
			List.Remove(node);
		}

		public bool Contains(Node node)
		{
			return List.Contains(node);
		}

		public int IndexOf(Node node)
		{
			return List.IndexOf(node);
		}

		private TreeControl Tree
		{
			get { return _tree ?? (_owner == null ? null : _owner.TreeControl); }
		}

		protected override void OnInsertComplete(int index, object value)
		{
			Node n = (Node)value;
			if (n.OwnerCollection != null && n.OwnerCollection != this)
				n.OwnerCollection.Remove(n);
			n._parent = _owner;
			n._tree = _tree;
			TreeControl tc = Tree;
			if (tc != null)
				tc.OnStructureChanged();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			Node n = (Node)value;
			n._parent = null;
			n._tree = null;
			TreeControl tc = Tree;
			if (tc != null)
				tc.OnNodeRemoved(n);
		}

		protected override void OnClearComplete()
		{
			TreeControl tc = Tree;
			if (tc != null)
				tc.OnNodeRemoved(null);
		}

		protected override void OnClear()
		{
			foreach (Node n in List)
			{
				n._parent = null;
				n._tree = null;
			}
		}
	}

	/// <summary>The tree control.</summary>
	public class TreeControl : Control
	{
		private readonly NodeCollection _nodes;
		private readonly List<Node> _selected = new List<Node>();
		private readonly VScrollBar _vs = new VScrollBar();
		private readonly ToolTip _tip = new ToolTip();
		private readonly List<Node> _visible = new List<Node>();
		private readonly List<int> _tops = new List<int>();
		private bool _layoutDirty = true;
		private int _scroll;
		private Node _hot;
		private Node _focus;
		private Node _dragNode;
		private Point _dragStart;
		private TreeBorderStyle _borderStyle = TreeBorderStyle.Fixed3D;

		public TreeControl()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			_nodes = new NodeCollection(this);
			_vs.Dock = DockStyle.Right;
			_vs.Visible = false;
			_vs.ValueChanged += delegate
			{
				_scroll = _vs.Value;
				Invalidate();
			};
			Controls.Add(_vs);
			BackColor = SystemColors.Window;
			MinimumNodeHeight = 18;
			Indent = 19;
			MouseWheelUnits = 3;
			SelectMode = SelectMode.Single;
			CheckStates = CheckStates.None;
			ViewControllers = ViewControllers.Tree;
			NodesSelectable = true;
			GroupNodesSelectable = true;
			SelectedBackColor = SystemColors.Highlight;
			SelectedForeColor = SystemColors.HighlightText;
			SelectedNoFocusBackColor = SystemColors.Control;
			HotBackColor = Color.Empty;
			HotForeColor = Color.Empty;
			GroupBackColor = SystemColors.GradientInactiveCaption;
			GroupForeColor = SystemColors.ControlText;
			GroupSelectedBackColor = SystemColors.GradientActiveCaption;
			GroupSelectedForeColor = SystemColors.ControlText;
			GroupSelectedNoFocusBackColor = SystemColors.GradientInactiveCaption;
			GroupHotBackColor = SystemColors.GradientActiveCaption;
			GroupHotForeColor = SystemColors.ControlText;
			BoxInsideColor = SystemColors.Window;
			HotFontStyle = FontStyle.Underline;
		}

		#region Properties

		public NodeCollection Nodes
		{
			get { return _nodes; }
		}

		public ImageList ImageList { get; set; }

		public int Indent { get; set; }

		public int MinimumNodeHeight { get; set; }

		public int MouseWheelUnits { get; set; }

		public SelectMode SelectMode { get; set; }

		public CheckStates CheckStates { get; set; }

		public ViewControllers ViewControllers { get; set; }

		public LineBoxVisibility LineVisibility { get; set; }

		public ScrollVisibility HorizontalScrollbar { get; set; }

		public ScrollVisibility VerticalScrollbar { get; set; }

		public bool Infotips { get; set; }

		public bool ForceInfotips { get; set; }

		public bool AutoEdit { get; set; }

		public bool LabelEdit { get; set; }

		public bool ExtendToRight { get; set; }

		public bool NodesSelectable { get; set; }

		public bool GroupNodesSelectable { get; set; }

		public bool GroupArrows { get; set; }

		public bool GroupAutoAllocate { get; set; }

		public bool GroupGradientBack { get; set; }

		public int GroupExtraLeft { get; set; }

		public GroupBorderStyle GroupBorderStyle { get; set; }

		public TreeGradientColoring GroupGradientColoring { get; set; }

		public GroupColoring GroupColoring { get; set; }

		public TextRenderingHint GroupTextRenderingHint { get; set; }

		public Font GroupFont { get; set; }

		public Color GroupBackColor { get; set; }

		public Color GroupForeColor { get; set; }

		public Color GroupHotBackColor { get; set; }

		public Color GroupHotForeColor { get; set; }

		public Color GroupSelectedBackColor { get; set; }

		public Color GroupSelectedForeColor { get; set; }

		public Color GroupSelectedNoFocusBackColor { get; set; }

		public Color SelectedBackColor { get; set; }

		public Color SelectedForeColor { get; set; }

		public Color SelectedNoFocusBackColor { get; set; }

		public Color HotBackColor { get; set; }

		public Color HotForeColor { get; set; }

		public FontStyle HotFontStyle { get; set; }

		public bool UseHotFontStyle { get; set; }

		public Color BoxInsideColor { get; set; }

		public TreeBorderStyle BorderStyle
		{
			get { return _borderStyle; }
			set
			{
				_borderStyle = value;
				Invalidate();
			}
		}

		/// <summary>The selected node (the first one with multiple selection), or null.</summary>
		public Node SelectedNode
		{
			get { return _selected.Count == 0 ? null : _selected[0]; }
			set
			{
				if (value == null)
				{
					if (_selected.Count == 0)
						return;
					_selected.Clear();
					Invalidate();
					AfterSelectionChanged?.Invoke(this, EventArgs.Empty);
					return;
				}
				SelectSingle(value);
			}
		}

		public ICollection<Node> SelectedNodes
		{
			get { return _selected.ToArray(); }
		}

		/// <summary>The node with the keyboard focus.</summary>
		public Node FocusNode
		{
			get { return _focus; }
			set
			{
				_focus = value;
				Invalidate();
			}
		}

		#endregion

		#region Events

		public event CancelNodeEventHandler BeforeSelect;
		public event NodeEventHandler AfterSelect;
		public event EventHandler AfterSelectionChanged;
		public event NodeEventHandler AfterCheck;
		public event NodeEventHandler AfterExpand;
		public event NodeEventHandler AfterCollapse;
		public event StartDragEventHandler NodeDrag;
		public event NodeOwnerDrawHandler OwnerDrawNode;
		public event NodeOwnerDrawMeasureHandler OwnerDrawMeasureNode;

		#endregion

		#region Tree operations

		public void ExpandAll()
		{
			SetExpanded(_nodes, true);
			OnStructureChanged();
		}

		public void CollapseAll()
		{
			SetExpanded(_nodes, false);
			OnStructureChanged();
		}

		private static void SetExpanded(NodeCollection nodes, bool expanded)
		{
			foreach (Node n in nodes)
			{
				if (n.Nodes.Count > 0)
				{
					n.Expanded = expanded;
					SetExpanded(n.Nodes, expanded);
				}
			}
		}

		/// <summary>Expands the node's parents (when expand is set) and scrolls it into view.</summary>
		public void EnsureDisplayed(Node node, bool expand, bool select)
		{
			if (node == null)
				return;
			if (expand)
			{
				for (Node p = node.Parent; p != null; p = p.Parent)
					p.Expanded = true;
			}
			EnsureLayout();
			int i = _visible.IndexOf(node);
			if (i >= 0)
			{
				int top = _tops[i];
				int h = NodeHeight(node);
				if (top < _scroll)
					SetScroll(top);
				else if (top + h > _scroll + ClientSize.Height)
					SetScroll(top + h - ClientSize.Height);
			}
			if (select)
				SelectedNode = node;
		}

		/// <summary>The node shown at the client y position, or null.</summary>
		public Node GetNodeAt(int y)
		{
			EnsureLayout();
			int gy = y + _scroll;
			for (int i = 0; i < _visible.Count; i++)
			{
				if (gy >= _tops[i] && gy < _tops[i] + NodeHeight(_visible[i]))
					return _visible[i];
			}
			return null;
		}

		public Node GetNodeAt(Point pt)
		{
			return GetNodeAt(pt.Y);
		}

		internal void OnStructureChanged()
		{
			_layoutDirty = true;
			UpdateScrollBar();
			Invalidate();
		}

		internal void OnNodeRemoved(Node node)
		{
			bool changed = false;
			for (int i = _selected.Count - 1; i >= 0; i--)
			{
				if (_selected[i].TreeControl != this)
				{
					_selected.RemoveAt(i);
					changed = true;
				}
			}
			if (_focus != null && _focus.TreeControl != this)
				_focus = null;
			if (_hot != null && _hot.TreeControl != this)
				_hot = null;
			OnStructureChanged();
			if (changed)
				AfterSelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		internal void OnNodeChecked(Node node)
		{
			if (CheckStates == CheckStates.OneCheck && node.Checked)
			{
				NodeCollection owner = node.OwnerCollection;
				if (owner != null)
				{
					foreach (Node sibling in owner)
					{
						if (sibling != node && sibling.Checked)
							sibling.Checked = false;
					}
				}
			}
			Invalidate();
			AfterCheck?.Invoke(this, new NodeEventArgs(node));
		}

		private bool IsGroup(Node node)
		{
			return ViewControllers == ViewControllers.Navigator && node.Parent == null;
		}

		private bool CanSelect(Node node)
		{
			if (!node.Selectable || !NodesSelectable && !IsGroup(node))
				return false;
			if (IsGroup(node) && !GroupNodesSelectable)
				return false;
			return true;
		}

		private void SelectSingle(Node node)
		{
			if (_selected.Count == 1 && _selected[0] == node)
				return;
			CancelNodeEventArgs e = new CancelNodeEventArgs(node);
			BeforeSelect?.Invoke(this, e);
			if (e.Cancel)
				return;
			_selected.Clear();
			_selected.Add(node);
			_focus = node;
			Invalidate();
			AfterSelect?.Invoke(this, new NodeEventArgs(node));
			AfterSelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		private void ToggleSelect(Node node)
		{
			CancelNodeEventArgs e = new CancelNodeEventArgs(node);
			BeforeSelect?.Invoke(this, e);
			if (e.Cancel)
				return;
			if (_selected.Contains(node))
				_selected.Remove(node);
			else
				_selected.Add(node);
			_focus = node;
			Invalidate();
			AfterSelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		private void SelectRange(Node from, Node to)
		{
			EnsureLayout();
			int a = _visible.IndexOf(from), b = _visible.IndexOf(to);
			if (a < 0 || b < 0)
			{
				SelectSingle(to);
				return;
			}
			_selected.Clear();
			for (int i = Math.Min(a, b); i <= Math.Max(a, b); i++)
			{
				if (CanSelect(_visible[i]))
					_selected.Add(_visible[i]);
			}
			_focus = to;
			Invalidate();
			AfterSelectionChanged?.Invoke(this, EventArgs.Empty);
		}

		#endregion

		#region Layout and painting

		private Font NodeFont(Node node)
		{
			if (IsGroup(node))
				return GroupFont ?? Font;
			return Font;
		}

		private int NodeHeight(Node node)
		{
			int h = Math.Max(MinimumNodeHeight, NodeFont(node).Height + 4);
			if (IsGroup(node))
				h += 4;
			if (OwnerDrawMeasureNode != null)
			{
				using (Graphics g = CreateGraphics())
				{
					NodeOwnerDrawMeasureArgs e = new NodeOwnerDrawMeasureArgs(node, g, NodeFont(node), Math.Max(1, ClientSize.Width - TextLeft(node)));
					OwnerDrawMeasureNode(this, e);
					if (e.MeasuredSize.Height > 0)
						h = Math.Max(h, e.MeasuredSize.Height + 2);
				}
			}
			return h;
		}

		private int TextLeft(Node node)
		{
			int level = node.Level;
			if (ViewControllers == ViewControllers.Navigator)
				level = Math.Max(0, level - 1);
			int x = 2 + level * Indent + (IsGroup(node) ? GroupExtraLeft : 0);
			if (!IsGroup(node))
				x += Indent;
			if (CheckStates != CheckStates.None && !IsGroup(node))
				x += 16;
			if (HasImage(node))
				x += ImageSize(node).Width + 3;
			return x;
		}

		private bool HasImage(Node node)
		{
			return node.Image != null || (ImageList != null && node.ImageIndex >= 0 && node.ImageIndex < ImageList.Images.Count);
		}

		private Size ImageSize(Node node)
		{
			if (node.Image != null)
				return node.Image.Size;
			return ImageList.ImageSize;
		}

		private void EnsureLayout()
		{
			if (!_layoutDirty)
				return;
			_layoutDirty = false;
			_visible.Clear();
			_tops.Clear();
			int y = 0;
			AddVisible(_nodes, ref y);
			_totalHeight = y;
		}

		private int _totalHeight;

		private void AddVisible(NodeCollection nodes, ref int y)
		{
			foreach (Node n in nodes)
			{
				_visible.Add(n);
				_tops.Add(y);
				y += NodeHeight(n);
				if (n.Expanded && n.Nodes.Count > 0)
					AddVisible(n.Nodes, ref y);
			}
		}

		private void UpdateScrollBar()
		{
			EnsureLayout();
			bool need = _totalHeight > ClientSize.Height;
			_vs.Visible = need;
			if (need)
			{
				_vs.Maximum = _totalHeight;
				_vs.LargeChange = Math.Max(1, ClientSize.Height);
				_vs.SmallChange = Math.Max(1, MinimumNodeHeight);
			}
			SetScroll(_scroll);
		}

		private void SetScroll(int value)
		{
			int max = Math.Max(0, _totalHeight - ClientSize.Height);
			_scroll = Math.Max(0, Math.Min(value, max));
			if (_vs.Visible && _vs.Value != _scroll)
				_vs.Value = Math.Min(_scroll, _vs.Maximum);
			Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			UpdateScrollBar();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			OnStructureChanged();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			EnsureLayout();
			Graphics g = e.Graphics;
			g.Clear(BackColor);
			int width = ClientSize.Width - (_vs.Visible ? _vs.Width : 0);
			for (int i = 0; i < _visible.Count; i++)
			{
				Node node = _visible[i];
				int y = _tops[i] - _scroll;
				int h = NodeHeight(node);
				if (y + h < 0)
					continue;
				if (y > ClientSize.Height)
					break;
				PaintNode(g, node, new Rectangle(0, y, width, h));
			}
			if (_borderStyle != TreeBorderStyle.None)
				ControlPaint.DrawBorder(g, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
			base.OnPaint(e);
		}

		private void PaintNode(Graphics g, Node node, Rectangle row)
		{
			bool group = IsGroup(node);
			bool selected = _selected.Contains(node);
			bool hot = node == _hot;
			Color back, fore;
			if (group)
			{
				back = selected ? (Focused ? GroupSelectedBackColor : GroupSelectedNoFocusBackColor) : hot ? GroupHotBackColor : GroupBackColor;
				fore = selected ? GroupSelectedForeColor : hot ? GroupHotForeColor : GroupForeColor;
			}
			else
			{
				back = selected ? (Focused ? SelectedBackColor : SelectedNoFocusBackColor) : hot && !HotBackColor.IsEmpty ? HotBackColor : (node.BackColor.IsEmpty ? BackColor : node.BackColor);
				fore = selected ? SelectedForeColor : hot && !HotForeColor.IsEmpty ? HotForeColor : (node.ForeColor.IsEmpty ? ForeColor : node.ForeColor);
			}
			if (back.IsEmpty)
				back = BackColor;
			if (fore.IsEmpty)
				fore = ForeColor;
			int textLeft = TextLeft(node);
			Rectangle fill = group || ExtendToRight ? row : new Rectangle(textLeft - 2, row.Y, row.Width - textLeft + 2, row.Height);
			using (SolidBrush b = new SolidBrush(back))
				g.FillRectangle(b, fill);
			if (group && GroupBorderStyle == GroupBorderStyle.Rectangle)
			{
				Rectangle r = row;
				r.Width -= 1;
				r.Height -= 1;
				using (Pen p = new Pen(ControlPaint.Dark(back)))
					g.DrawRectangle(p, r);
			}
			int level = node.Level;
			if (ViewControllers == ViewControllers.Navigator)
				level = Math.Max(0, level - 1);
			int x = 2 + level * Indent + (group ? GroupExtraLeft : 0);
			if (node.Nodes.Count > 0 && (!group || GroupArrows))
			{
				Rectangle box = new Rectangle(x + (Indent - 9) / 2, row.Y + (row.Height - 9) / 2, 8, 8);
				if (group)
				{
					box.X = row.Right - 14;
				}
				using (SolidBrush inside = new SolidBrush(BoxInsideColor))
					g.FillRectangle(inside, box);
				g.DrawRectangle(SystemPens.ControlDark, box);
				g.DrawLine(SystemPens.ControlText, box.X + 2, box.Y + 4, box.X + 6, box.Y + 4);
				if (!node.Expanded)
					g.DrawLine(SystemPens.ControlText, box.X + 4, box.Y + 2, box.X + 4, box.Y + 6);
			}
			if (!group)
				x += Indent;
			if (CheckStates != CheckStates.None && !group)
			{
				Rectangle cb = new Rectangle(x, row.Y + (row.Height - 13) / 2, 13, 13);
				ControlPaint.DrawCheckBox(g, cb, node.Checked ? ButtonState.Checked | ButtonState.Flat : ButtonState.Normal | ButtonState.Flat);
				x += 16;
			}
			if (HasImage(node))
			{
				Size sz = ImageSize(node);
				Image img = node.Image ?? ImageList.Images[node.ImageIndex];
				g.DrawImage(img, x, row.Y + (row.Height - sz.Height) / 2, sz.Width, sz.Height);
				x += sz.Width + 3;
			}
			Rectangle textRect = new Rectangle(x, row.Y, Math.Max(0, row.Right - x), row.Height);
			Font font = NodeFont(node);
			if (OwnerDrawNode != null)
			{
				NodeOwnerDrawArgs e = new NodeOwnerDrawArgs(node, g, textRect, font, fore, back);
				OwnerDrawNode(this, e);
				if (e.Handled)
					return;
			}
			Font drawFont = font;
			bool disposeFont = false;
			if (hot && UseHotFontStyle && HotFontStyle != font.Style)
			{
				drawFont = new Font(font, HotFontStyle);
				disposeFont = true;
			}
			TextRenderer.DrawText(g, node.Text, drawFont, textRect, Enabled ? fore : SystemColors.GrayText,
				TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
			if (disposeFont)
				drawFont.Dispose();
			if (node == _focus && Focused && !selected)
				ControlPaint.DrawFocusRectangle(g, fill);
		}

		#endregion

		#region Input

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (CanFocus)
				Focus();
			Node node = GetNodeAt(e.Y);
			_dragNode = null;
			if (node != null && e.Button == MouseButtons.Left)
			{
				int level = node.Level;
				if (ViewControllers == ViewControllers.Navigator)
					level = Math.Max(0, level - 1);
				int x = 2 + level * Indent;
				bool group = IsGroup(node);
				bool onBox = node.Nodes.Count > 0 && (group ? (GroupArrows && e.X >= ClientSize.Width - 20) : (e.X >= x && e.X < x + Indent));
				if (onBox || (group && !GroupNodesSelectable && node.Nodes.Count > 0))
				{
					node.Expanded = !node.Expanded;
					(node.Expanded ? AfterExpand : AfterCollapse)?.Invoke(this, new NodeEventArgs(node));
				}
				else if (CheckStates != CheckStates.None && !group && e.X >= x + Indent && e.X < x + Indent + 16)
				{
					node.Checked = !node.Checked;
				}
				else
				{
					if (CanSelect(node))
					{
						bool multi = SelectMode == SelectMode.Multiple || SelectMode == SelectMode.MultiExtended;
						if (multi && (ModifierKeys & Keys.Control) != 0)
							ToggleSelect(node);
						else if (multi && (ModifierKeys & Keys.Shift) != 0 && _focus != null)
							SelectRange(_focus, node);
						else
							SelectSingle(node);
					}
					// A node that is not selectable is still dragged (NodeDrag), as a toolbox of entries drags them.
					_dragNode = node;
					_dragStart = e.Location;
				}
			}
			base.OnMouseDown(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (_dragNode != null && (e.Button & MouseButtons.Left) != 0)
			{
				Size drag = SystemInformation.DragSize;
				if (Math.Abs(e.X - _dragStart.X) > drag.Width / 2 || Math.Abs(e.Y - _dragStart.Y) > drag.Height / 2)
				{
					Node n = _dragNode;
					_dragNode = null;
					NodeDrag?.Invoke(this, new StartDragEventArgs(n));
				}
			}
			Node hot = GetNodeAt(e.Y);
			if (hot != _hot)
			{
				_hot = hot;
				Invalidate();
				if ((Infotips || ForceInfotips) && hot != null && !string.IsNullOrEmpty(hot.Tooltip ?? hot.Text))
					_tip.SetToolTip(this, hot.Tooltip ?? hot.Text);
				else
					_tip.SetToolTip(this, null);
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			_dragNode = null;
			base.OnMouseUp(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			if (_hot != null)
			{
				_hot = null;
				Invalidate();
			}
			base.OnMouseLeave(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			SetScroll(_scroll - Math.Sign(e.Delta) * Math.Max(1, MouseWheelUnits) * MinimumNodeHeight);
			base.OnMouseWheel(e);
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled)
				return;
			EnsureLayout();
			Node cur = _focus ?? SelectedNode;
			int i = cur == null ? -1 : _visible.IndexOf(cur);
			switch (e.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
				{
					int step = e.KeyCode == Keys.Up ? -1 : 1;
					for (int j = i + step; j >= 0 && j < _visible.Count; j += step)
					{
						if (CanSelect(_visible[j]))
						{
							SelectSingle(_visible[j]);
							EnsureDisplayed(_visible[j], false, false);
							break;
						}
					}
					e.Handled = true;
					break;
				}
				case Keys.Left:
					if (cur != null && cur.Expanded && cur.Nodes.Count > 0)
						cur.Expanded = false;
					else if (cur != null && cur.Parent != null && CanSelect(cur.Parent))
						SelectSingle(cur.Parent);
					e.Handled = true;
					break;
				case Keys.Right:
					if (cur != null && !cur.Expanded && cur.Nodes.Count > 0)
						cur.Expanded = true;
					e.Handled = true;
					break;
				case Keys.Space:
					if (cur != null && CheckStates != CheckStates.None)
					{
						cur.Checked = !cur.Checked;
						e.Handled = true;
					}
					break;
			}
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_tip.Dispose();
			base.Dispose(disposing);
		}
	}
}
