// Stand-in for ComponentOne C1FlexGrid (C1.Win.C1FlexGrid.Node, GridTree): outline tree nodes.
// A node is a row with a level; its children are the rows below it with a deeper level, up to
// the next row of the same or a higher level. Only the members the program calls.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace C1.Win.C1FlexGrid
{
	/// <summary>A tree node: a grid row with an outline level.</summary>
	public class Node
	{
		private readonly Row _row;
		private int _level;
		internal bool _collapsed;
		private CheckEnum _checked = CheckEnum.None;

		internal Node(Row row, int level)
		{
			_row = row;
			_level = Math.Max(0, level);
		}

		public Row Row
		{
			get { return _row; }
		}

		private C1FlexGridBase Grid
		{
			get { return _row._grid; }
		}

		private RowCollection Rows
		{
			get { return Grid.Rows; }
		}

		public int Level
		{
			get { return _level; }
			set
			{
				_level = Math.Max(0, value);
				if (Grid != null)
					Grid.OnLayoutChanged();
			}
		}

		/// <summary>The UserData of the node's row.</summary>
		public object Key
		{
			get { return _row.UserData; }
			set { _row.UserData = value; }
		}

		/// <summary>The value of the node's cell in the tree column.</summary>
		public object Data
		{
			get { return Grid == null ? null : Grid.GetData(_row.Index, Grid.Tree.Column); }
			set
			{
				if (Grid != null)
					Grid.SetData(_row.Index, Grid.Tree.Column, value);
			}
		}

		/// <summary>Image drawn before the node's text.</summary>
		public Image Image { get; set; }

		/// <summary>Check box of the node; None shows no box.</summary>
		public CheckEnum Checked
		{
			get { return _checked; }
			set
			{
				_checked = value;
				if (Grid != null)
					Grid.Invalidate();
			}
		}

		public bool Expanded
		{
			get { return !_collapsed; }
			set { SetCollapsed(!value); }
		}

		public bool Collapsed
		{
			get { return _collapsed; }
			set { SetCollapsed(value); }
		}

		private void SetCollapsed(bool collapsed)
		{
			if (_collapsed == collapsed)
				return;
			C1FlexGridBase grid = Grid;
			if (grid == null)
			{
				_collapsed = collapsed;
				return;
			}
			int row = _row.Index;
			RowColEventArgs e = new RowColEventArgs(row, -1);
			grid.RaiseBeforeCollapse(e);
			if (e.Cancel)
				return;
			_collapsed = collapsed;
			grid.OnLayoutChanged();
			grid.RaiseAfterCollapse(new RowColEventArgs(row, -1));
		}

		/// <summary>The node above this one with a lower level, or null for a top-level node.</summary>
		public Node Parent
		{
			get
			{
				if (Grid == null)
					return null;
				for (int i = _row.Index - 1; i >= 0; i--)
				{
					Node n = Rows[i]._node;
					if (n != null && n._level < _level)
						return n;
				}
				return null;
			}
		}

		/// <summary>The direct child nodes, in row order.</summary>
		public Node[] Nodes
		{
			get { return ChildList().ToArray(); }
		}

		/// <summary>Number of direct child nodes.</summary>
		public int Children
		{
			get { return ChildList().Count; }
		}

		/// <summary>Position among the siblings (0-based).</summary>
		public int Index
		{
			get { return Siblings().IndexOf(this); }
		}

		public Node FirstChild
		{
			get
			{
				List<Node> c = ChildList();
				return c.Count == 0 ? null : c[0];
			}
		}

		public Node LastChild
		{
			get
			{
				List<Node> c = ChildList();
				return c.Count == 0 ? null : c[c.Count - 1];
			}
		}

		public Node FirstSibling
		{
			get
			{
				List<Node> s = Siblings();
				return s.Count == 0 ? this : s[0];
			}
		}

		public Node LastSibling
		{
			get
			{
				List<Node> s = Siblings();
				return s.Count == 0 ? this : s[s.Count - 1];
			}
		}

		/// <summary>The next sibling, or null for the last one.</summary>
		public Node NextNode
		{
			get
			{
				List<Node> s = Siblings();
				int i = s.IndexOf(this);
				return i >= 0 && i + 1 < s.Count ? s[i + 1] : null;
			}
		}

		/// <summary>The previous sibling, or null for the first one.</summary>
		public Node PrevNode
		{
			get
			{
				List<Node> s = Siblings();
				int i = s.IndexOf(this);
				return i > 0 ? s[i - 1] : null;
			}
		}

		public Node GetNode(NodeTypeEnum type)
		{
			switch (type)
			{
				case NodeTypeEnum.Root:
				{
					Node n = this;
					Node p;
					while ((p = n.Parent) != null)
						n = p;
					return n;
				}
				case NodeTypeEnum.Parent:
					return Parent;
				case NodeTypeEnum.FirstChild:
					return FirstChild;
				case NodeTypeEnum.LastChild:
					return LastChild;
				case NodeTypeEnum.FirstSibling:
					return FirstSibling;
				case NodeTypeEnum.LastSibling:
					return LastSibling;
				case NodeTypeEnum.NextSibling:
					return NextNode;
				case NodeTypeEnum.PreviousSibling:
					return PrevNode;
				default:
					return null;
			}
		}

		public Node AddNode(NodeTypeEnum position, object data)
		{
			return AddNode(position, data, null, null);
		}

		/// <summary>
		/// Adds a node relative to this one (as first or last child, or as first, last, next or
		/// previous sibling) and returns it.
		/// </summary>
		public Node AddNode(NodeTypeEnum position, object data, object key, Image img)
		{
			C1FlexGridBase grid = Grid;
			if (grid == null)
				return null;
			int row = _row.Index;
			int index;
			int level;
			switch (position)
			{
				case NodeTypeEnum.FirstChild:
					index = row + 1;
					level = _level + 1;
					break;
				case NodeTypeEnum.LastChild:
					index = SubtreeEnd();
					level = _level + 1;
					break;
				case NodeTypeEnum.FirstSibling:
					index = FirstSibling._row.Index;
					level = _level;
					break;
				case NodeTypeEnum.LastSibling:
					index = LastSibling.SubtreeEnd();
					level = _level;
					break;
				case NodeTypeEnum.PreviousSibling:
					index = row;
					level = _level;
					break;
				default:
					index = SubtreeEnd();
					level = _level;
					break;
			}
			Node n = grid.Rows.InsertNode(index, level);
			n.Key = key;
			n.Image = img;
			if (data != null)
				n.Data = data;
			return n;
		}

		/// <summary>Removes the node's row and the rows of all its descendants.</summary>
		public void RemoveNode()
		{
			C1FlexGridBase grid = Grid;
			if (grid == null)
				return;
			int start = _row.Index;
			int end = SubtreeEnd();
			grid.Rows.RemoveRange(start, end - start);
		}

		/// <summary>Moves the node with its subtree among its siblings; false when it cannot move.</summary>
		public bool Move(NodeMoveEnum move)
		{
			return Move(move, null);
		}

		public bool Move(NodeMoveEnum move, Node target)
		{
			C1FlexGridBase grid = Grid;
			if (grid == null)
				return false;
			switch (move)
			{
				case NodeMoveEnum.Up:
				{
					Node prev = PrevNode;
					if (prev == null)
						return false;
					MoveBlock(prev._row.Index);
					return true;
				}
				case NodeMoveEnum.Down:
				{
					Node next = NextNode;
					if (next == null)
						return false;
					int nextEnd = next.SubtreeEnd();
					int size = SubtreeEnd() - _row.Index;
					MoveBlock(nextEnd - size);
					return true;
				}
				case NodeMoveEnum.First:
				{
					Node first = FirstSibling;
					if (first == this)
						return false;
					MoveBlock(first._row.Index);
					return true;
				}
				case NodeMoveEnum.Last:
				{
					Node last = LastSibling;
					if (last == this)
						return false;
					int size = SubtreeEnd() - _row.Index;
					MoveBlock(last.SubtreeEnd() - size);
					return true;
				}
				case NodeMoveEnum.ChildOf:
				{
					if (target == null || target == this || target.IsDescendantOf(this))
						return false;
					int delta = target._level + 1 - _level;
					ShiftLevels(delta);
					int size = SubtreeEnd() - _row.Index;
					int dest = target.SubtreeEnd();
					if (dest > _row.Index)
						dest -= size;
					MoveBlock(dest);
					return true;
				}
				case NodeMoveEnum.In:
				{
					Node prev = PrevNode;
					if (prev == null)
						return false;
					ShiftLevels(1);
					grid.OnLayoutChanged();
					return true;
				}
				case NodeMoveEnum.Out:
				{
					if (_level == 0)
						return false;
					ShiftLevels(-1);
					grid.OnLayoutChanged();
					return true;
				}
			}
			return false;
		}

		public void Select()
		{
			if (Grid != null)
				Grid.Select(_row.Index, Grid.Tree.Column >= 0 ? Grid.Tree.Column : Grid.Cols.Fixed);
		}

		/// <summary>Expands all ancestors and scrolls the node into view.</summary>
		public void EnsureVisible()
		{
			C1FlexGridBase grid = Grid;
			if (grid == null)
				return;
			for (Node p = Parent; p != null; p = p.Parent)
				p._collapsed = false;
			grid.OnLayoutChanged();
			grid.ShowCell(_row.Index, Math.Max(0, grid.Tree.Column));
		}

		public CellRange GetCellRange()
		{
			C1FlexGridBase grid = Grid;
			int r = _row.Index;
			return grid.GetCellRange(r, 0, SubtreeEnd() - 1, grid.Cols.Count - 1);
		}

		private bool IsDescendantOf(Node node)
		{
			for (Node p = Parent; p != null; p = p.Parent)
			{
				if (p == node)
					return true;
			}
			return false;
		}

		private void ShiftLevels(int delta)
		{
			int start = _row.Index;
			int end = SubtreeEnd();
			for (int i = start; i < end; i++)
			{
				Node n = Rows[i]._node;
				if (n != null)
					n._level = Math.Max(0, n._level + delta);
			}
		}

		/// <summary>Moves this node's rows so that they start at dest (an index without the block).</summary>
		private void MoveBlock(int dest)
		{
			C1FlexGridBase grid = Grid;
			int start = _row.Index;
			int end = SubtreeEnd();
			List<Row> block = grid.Rows._list.GetRange(start, end - start);
			grid.Rows._list.RemoveRange(start, end - start);
			grid.Rows._list.InsertRange(dest, block);
			grid.Rows.MarkDirty();
			grid.OnRowsChanged();
		}

		/// <summary>Index of the first row after this node's subtree.</summary>
		internal int SubtreeEnd()
		{
			RowCollection rows = Rows;
			int i = _row.Index + 1;
			for (; i < rows.Count; i++)
			{
				Node n = rows[i]._node;
				if (n != null && n._level <= _level)
					break;
			}
			return i;
		}

		private List<Node> ChildList()
		{
			List<Node> list = new List<Node>();
			if (Grid == null)
				return list;
			RowCollection rows = Rows;
			int end = SubtreeEnd();
			int childLevel = int.MaxValue;
			for (int i = _row.Index + 1; i < end; i++)
			{
				Node n = rows[i]._node;
				if (n == null)
					continue;
				if (n._level < childLevel)
				{
					childLevel = n._level;
					list.Clear();
				}
				if (n._level == childLevel)
					list.Add(n);
			}
			return list;
		}

		private List<Node> Siblings()
		{
			Node parent = Parent;
			if (parent != null)
				return parent.ChildList();
			List<Node> list = new List<Node>();
			if (Grid == null)
				return list;
			RowCollection rows = Rows;
			int topLevel = int.MaxValue;
			for (int i = 0; i < rows.Count; i++)
			{
				Node n = rows[i]._node;
				if (n == null)
					continue;
				if (n._level < topLevel)
				{
					topLevel = n._level;
					list.Clear();
				}
				if (n._level == topLevel)
					list.Add(n);
			}
			return list;
		}

		internal static Node[] TopLevel(C1FlexGridBase grid)
		{
			List<Node> list = new List<Node>();
			RowCollection rows = grid.Rows;
			int topLevel = int.MaxValue;
			for (int i = 0; i < rows.Count; i++)
			{
				Node n = rows[i]._node;
				if (n == null)
					continue;
				if (n._level < topLevel)
				{
					topLevel = n._level;
					list.Clear();
				}
				if (n._level == topLevel)
					list.Add(n);
			}
			return list.ToArray();
		}
	}

	/// <summary>How the grid shows its outline tree.</summary>
	public class GridTree
	{
		private readonly C1FlexGridBase _grid;
		private int _column = -1;
		private int _indent = 16;
		private TreeStyleFlags _style = TreeStyleFlags.Complete;
		private Color _lineColor = SystemColors.ControlDark;
		private Image _nodeImageCollapsed;
		private Image _nodeImageExpanded;

		internal GridTree(C1FlexGridBase grid)
		{
			_grid = grid;
		}

		/// <summary>Column that shows the tree, -1 for none.</summary>
		public int Column
		{
			get { return _column; }
			set
			{
				_column = value;
				_grid.Invalidate();
			}
		}

		/// <summary>Pixels each level is indented by.</summary>
		public int Indent
		{
			get { return _indent; }
			set
			{
				_indent = Math.Max(0, value);
				_grid.Invalidate();
			}
		}

		public TreeStyleFlags Style
		{
			get { return _style; }
			set
			{
				_style = value;
				_grid.Invalidate();
			}
		}

		public Color LineColor
		{
			get { return _lineColor; }
			set
			{
				_lineColor = value;
				_grid.Invalidate();
			}
		}

		public Image NodeImageCollapsed
		{
			get { return _nodeImageCollapsed; }
			set
			{
				_nodeImageCollapsed = value;
				_grid.Invalidate();
			}
		}

		public Image NodeImageExpanded
		{
			get { return _nodeImageExpanded; }
			set
			{
				_nodeImageExpanded = value;
				_grid.Invalidate();
			}
		}

		/// <summary>Shows the nodes up to the given level and collapses the deeper ones.</summary>
		public void Show(int level)
		{
			foreach (Row r in _grid.Rows)
			{
				if (r._node != null)
					r._node._collapsed = r._node.Level >= level;
			}
			_grid.OnLayoutChanged();
		}
	}
}
