// Stand-in for ComponentOne C1FlexGrid (C1.Win.C1FlexGrid): the enumerations and the CellRange
// and HitTestInfo values the program uses with the grid. Only the members the program calls.
using System;
using System.Drawing;

namespace C1.Win.C1FlexGrid
{
	[Flags]
	public enum AllowDraggingEnum
	{
		None = 0,
		Columns = 1,
		Rows = 2,
		Both = 3
	}

	public enum AllowSortingEnum
	{
		None = 0,
		Free = 1,
		SingleColumn = 2,
		MultiColumn = 3
	}

	public enum AllowResizingEnum
	{
		None = 0,
		Columns = 1,
		Rows = 2,
		Both = 3
	}

	public enum AutoSearchEnum
	{
		None = 0,
		FromTop = 1,
		FromCursor = 2
	}

	[Flags]
	public enum AutoSizeFlags
	{
		None = 0,
		IgnoreHidden = 1,
		IgnoreMerged = 2,
		SameSize = 4
	}

	public enum CheckEnum
	{
		None = 0,
		Checked = 1,
		Unchecked = 2,
		TSChecked = 3,
		TSUnchecked = 4,
		TSGrayed = 5,
		Grayed = 5
	}

	public enum ClipboardCopyModeEnum
	{
		None = 0,
		DataOnly = 1,
		DataAndColumnHeaders = 2,
		DataAndRowHeaders = 3,
		DataAndAllHeaders = 4
	}

	public enum DrawModeEnum
	{
		Normal = 0,
		OwnerDraw = 1
	}

	public enum DropModeEnum
	{
		None = 0,
		Manual = 1
	}

	[Flags]
	public enum EditFlags
	{
		None = 0,
		AutoSearch = 1,
		CycleOnDoubleClick = 2,
		MultiCheck = 4,
		UseNumericEditor = 8,
		DelayedCommit = 16,
		ExitOnLeftRightKeys = 32,
		Keyboard = 64,
		Standard = AutoSearch | CycleOnDoubleClick | MultiCheck | UseNumericEditor | DelayedCommit | ExitOnLeftRightKeys | Keyboard
	}

	public enum FocusRectEnum
	{
		None = 0,
		Light = 1,
		Heavy = 2,
		Solid = 3,
		Raised = 4,
		Inset = 5
	}

	[Flags]
	public enum SortFlags
	{
		None = 0,
		Ascending = 1,
		Descending = 2,
		AsDisplayed = 4,
		IgnoreCase = 8,
		UseColSort = 16
	}

	public enum TextAlignEnum
	{
		LeftTop = 0,
		LeftCenter = 1,
		LeftBottom = 2,
		CenterTop = 3,
		CenterCenter = 4,
		CenterBottom = 5,
		RightTop = 6,
		RightCenter = 7,
		RightBottom = 8,
		GeneralTop = 9,
		GeneralCenter = 10,
		GeneralBottom = 11
	}

	[Flags]
	public enum TreeStyleFlags
	{
		None = 0,
		Lines = 1,
		Symbols = 2,
		ButtonBar = 4,
		Leaf = 8,
		Complete = Lines | Symbols,
		CompleteLeaf = Lines | Symbols | Leaf,
		Simple = Lines | Symbols | ButtonBar,
		SimpleLeaf = Lines | Symbols | ButtonBar | Leaf
	}

	public enum VisualStyle
	{
		Custom = 0,
		System = 1,
		Office2007Blue = 2,
		Office2007Silver = 3,
		Office2007Black = 4,
		Office2010Blue = 5,
		Office2010Silver = 6,
		Office2010Black = 7
	}

	public enum WidthTypeEnum
	{
		Default = 0,
		Fixed = 1,
		Star = 2
	}

	public enum NodeMoveEnum
	{
		In = 0,
		Out = 1,
		Up = 2,
		Down = 3,
		First = 4,
		Last = 5,
		ChildOf = 6,
		MoveUp = Up,
		MoveDown = Down
	}

	public enum NodeTypeEnum
	{
		Root = 0,
		Parent = 1,
		FirstChild = 2,
		LastChild = 3,
		FirstSibling = 4,
		LastSibling = 5,
		NextSibling = 6,
		PreviousSibling = 7
	}

	public enum HitTestTypeEnum
	{
		None = 0,
		Cell = 1,
		ColumnHeader = 2,
		RowHeader = 3,
		TopLeftCell = 4,
		ColumnResize = 5,
		RowResize = 6,
		Checkbox = 7,
		EditButton = 8,
		OutlineBar = 9,
		OutlineTree = 10
	}

	[Flags]
	public enum DrawCellFlags
	{
		Background = 1,
		Border = 2,
		Content = 4,
		All = Background | Border | Content
	}

	public enum CellStyleEnum
	{
		Normal = 0,
		Alternate = 1,
		Fixed = 2,
		Highlight = 3,
		Focus = 4,
		Editor = 5,
		Search = 6,
		Frozen = 7,
		NewRow = 8,
		EmptyArea = 9,
		SelectedColumnHeader = 10,
		SelectedRowHeader = 11,
		GrandTotal = 12,
		Subtotal0 = 13,
		FilterEditor = 14,
		Extraction = 15
	}

	public enum GlyphEnum
	{
		Ascending = 0,
		Descending = 1,
		Checked = 2,
		Unchecked = 3,
		Grayed = 4,
		Collapsed = 5,
		Expanded = 6,
		DBCursor = 7,
		DBAdd = 8,
		ErrorInfo = 9
	}

	public enum BorderStyleEnum
	{
		None = 0,
		Flat = 1,
		Double = 2,
		Raised = 3,
		Inset = 4,
		Groove = 5,
		Fillet = 6,
		Dotted = 7
	}

	public enum BorderDirEnum
	{
		Both = 0,
		Horizontal = 1,
		Vertical = 2
	}

	public enum SelectionModeEnum
	{
		Default = 0,
		Cell = 1,
		CellRange = 2,
		Row = 3,
		RowRange = 4,
		Column = 5,
		ColumnRange = 6,
		ListBox = 7,
		MultiRange = 8
	}

	public enum KeyActionEnum
	{
		None = 0,
		MoveDown = 1,
		MoveAcross = 2,
		CycleOut = 3
	}

	/// <summary>A block of cells: r1/c1 is the anchor, r2/c2 the other corner.</summary>
	public struct CellRange
	{
		public int r1;
		public int c1;
		public int r2;
		public int c2;

		internal C1FlexGridBase _grid;

		internal CellRange(C1FlexGridBase grid, int row1, int col1, int row2, int col2)
		{
			_grid = grid;
			r1 = row1;
			c1 = col1;
			r2 = row2;
			c2 = col2;
		}

		public bool IsValid
		{
			get
			{
				if (r1 < 0 || c1 < 0 || r2 < 0 || c2 < 0)
					return false;
				if (_grid == null)
					return true;
				return r1 < _grid.Rows.Count && r2 < _grid.Rows.Count && c1 < _grid.Cols.Count && c2 < _grid.Cols.Count;
			}
		}

		public bool IsSingleCell
		{
			get { return r1 == r2 && c1 == c2; }
		}

		public int TopRow
		{
			get { return Math.Min(r1, r2); }
		}

		public int BottomRow
		{
			get { return Math.Max(r1, r2); }
		}

		public int LeftCol
		{
			get { return Math.Min(c1, c2); }
		}

		public int RightCol
		{
			get { return Math.Max(c1, c2); }
		}

		/// <summary>Swaps the corners so that r1 &lt;= r2 and c1 &lt;= c2.</summary>
		public void Normalize()
		{
			int t;
			if (r1 > r2)
			{
				t = r1;
				r1 = r2;
				r2 = t;
			}
			if (c1 > c2)
			{
				t = c1;
				c1 = c2;
				c2 = t;
			}
		}

		public bool Contains(int row, int col)
		{
			return row >= TopRow && row <= BottomRow && col >= LeftCol && col <= RightCol;
		}

		public bool ContainsRow(int row)
		{
			return row >= TopRow && row <= BottomRow;
		}

		public bool ContainsCol(int col)
		{
			return col >= LeftCol && col <= RightCol;
		}

		/// <summary>The value of the anchor cell; setting it sets every cell of the range.</summary>
		public object Data
		{
			get { return _grid == null ? null : _grid.GetData(r1, c1); }
			set
			{
				if (_grid != null)
					_grid.SetData(this, value);
			}
		}

		/// <summary>The style of the anchor cell; setting it sets every cell of the range.</summary>
		public CellStyle Style
		{
			get { return _grid == null ? null : _grid.GetCellStyle(r1, c1); }
			set
			{
				if (_grid == null)
					return;
				for (int r = TopRow; r <= BottomRow; r++)
				{
					for (int c = LeftCol; c <= RightCol; c++)
						_grid.SetCellStyle(r, c, value);
				}
			}
		}
	}

	/// <summary>Where a point of the grid's client area falls.</summary>
	public struct HitTestInfo
	{
		private readonly int _row;
		private readonly int _col;
		private readonly HitTestTypeEnum _type;
		private readonly Point _point;

		internal HitTestInfo(int row, int col, HitTestTypeEnum type, Point point)
		{
			_row = row;
			_col = col;
			_type = type;
			_point = point;
		}

		public int Row
		{
			get { return _row; }
		}

		public int Column
		{
			get { return _col; }
		}

		public HitTestTypeEnum Type
		{
			get { return _type; }
		}

		public Point Point
		{
			get { return _point; }
		}

		public int X
		{
			get { return _point.X; }
		}

		public int Y
		{
			get { return _point.Y; }
		}
	}
}

namespace C1.Win.C1FlexGrid.Util.BaseControls
{
	/// <summary>Frame drawn around the whole grid control.</summary>
	public enum BorderStyleEnum
	{
		None = 0,
		FixedSingle = 1,
		Fixed3D = 2,
		Light3D = 3,
		XpThemes = 4
	}
}
