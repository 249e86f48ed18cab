// Stand-in for ComponentOne C1FlexGrid (C1.Win.C1FlexGrid.C1FlexGridBase, C1FlexGrid): a grid
// control that keeps its own cell model (rows, columns, cell data, styles, outline tree), binds
// to a list data source (DataTable, DataView, BindingSource, any IList/ITypedList), paints the
// cells itself (with an OwnerDrawCell hook), scrolls with fixed and frozen rows and columns,
// selects, edits in place, sorts and hit-tests. Only the members the program calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
	public enum ShowThemedHeadersEnum
	{
		None = 0,
		Rows = 1,
		Columns = 2,
		Both = 3
	}

	/// <summary>The grid control. C1FlexGrid adds nothing to it; both names are used by the program.</summary>
	public class C1FlexGridBase : Control, ISupportInitialize
	{
		private readonly RowCollection _rows;
		private readonly ColumnCollection _cols;
		private readonly CellStyleCollection _styles;
		private readonly GridTree _tree;
		private readonly GridGlyphs _glyphs;
		private readonly VScrollBar _vs;
		private readonly HScrollBar _hs;
		private readonly Dictionary<long, CheckEnum> _checks = new Dictionary<long, CheckEnum>();

		private int _row = -1;
		private int _col = -1;
		private int _rowSel = -1;
		private int _colSel = -1;
		private int _scrollX;
		private int _scrollY;
		private bool _redraw = true;
		private int _initCount;
		private bool _layoutDirty = true;
		private int[] _rowTop = new int[1];
		private int[] _colLeft = new int[1];
		private bool[] _rowShown = new bool[0];
		private bool _inScrollUpdate;

		private Util.BaseControls.BorderStyleEnum _borderStyle = Util.BaseControls.BorderStyleEnum.Fixed3D;
		private Column _sortColumn;
		private string _styleInfo = string.Empty;

		// data binding
		private object _dataSource;
		private string _dataMember = string.Empty;
		private CurrencyManager _cm;
		private IList _list;
		private PropertyDescriptorCollection _props;
		private BindingContext _ownBindingContext;
		private bool _syncingPosition;
		private int _sourcePosition = -1;

		// editing
		private Control _editor;
		private Control _externalEditor;
		private TextBox _textEditor;
		private ComboBox _comboEditor;
		private int _editRow = -1;
		private int _editCol = -1;
		private string _editText;
		private bool _finishing;

		// mouse
		private int _resizeCol = -1;
		private int _resizeStartX;
		private int _resizeStartWidth;
		private int _resizeRow = -1;
		private int _resizeStartY;
		private int _resizeStartHeight;
		private int _dragCol = -1;
		private int _dragStartX;
		private bool _dragging;
		private bool _selecting;
		private int _mouseRow = -1;
		private int _mouseCol = -1;
		private int _downRow = -1;
		private int _downCol = -1;
		private HitTestTypeEnum _downType;
		private string _searchText = string.Empty;
		private DateTime _searchTime;

		public C1FlexGridBase()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
				| ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
			_styles = new CellStyleCollection(this);
			_rows = new RowCollection(this);
			_cols = new ColumnCollection(this);
			_tree = new GridTree(this);
			_glyphs = new GridGlyphs();
			_rows.SetCountInternal(50);
			_cols._list.Clear();
			for (int i = 0; i < 10; i++)
				_cols._list.Add(new Column(this));

			_vs = new VScrollBar();
			_hs = new HScrollBar();
			_vs.Visible = false;
			_hs.Visible = false;
			_vs.TabStop = false;
			_hs.TabStop = false;
			_vs.ValueChanged += delegate { if (!_inScrollUpdate) SetScroll(_scrollX, _vs.Value); };
			_hs.ValueChanged += delegate { if (!_inScrollUpdate) SetScroll(_hs.Value, _scrollY); };
			Controls.Add(_vs);
			Controls.Add(_hs);

			AllowEditing = true;
			AllowSorting = AllowSortingEnum.SingleColumn;
			AllowResizing = AllowResizingEnum.Columns;
			AllowDragging = AllowDraggingEnum.Columns;
			AutoGenerateColumns = true;
			AutoSearch = AutoSearchEnum.None;
			FocusRect = FocusRectEnum.Light;
			EditOptions = EditFlags.Standard;
			KeyActionEnter = KeyActionEnum.MoveDown;
			KeyActionTab = KeyActionEnum.None;
			SelectionMode = SelectionModeEnum.Default;
			VisualStyle = VisualStyle.Custom;
			_row = _rows.Fixed < _rows.Count ? _rows.Fixed : -1;
			_col = _cols.Fixed < _cols.Count ? _cols.Fixed : -1;
			_rowSel = _row;
			_colSel = _col;
		}

		#region Model

		public RowCollection Rows
		{
			get { return _rows; }
		}

		public ColumnCollection Cols
		{
			get { return _cols; }
		}

		public CellStyleCollection Styles
		{
			get { return _styles; }
		}

		public GridTree Tree
		{
			get { return _tree; }
		}

		public GridGlyphs Glyphs
		{
			get { return _glyphs; }
		}

		/// <summary>The top-level tree nodes.</summary>
		public Node[] Nodes
		{
			get { return Node.TopLevel(this); }
		}

		/// <summary>Column the grid was last sorted by, or null.</summary>
		public Column SortColumn
		{
			get { return _sortColumn != null && _sortColumn._grid == this ? _sortColumn : null; }
		}

		#endregion

		#region Options

		public bool AllowEditing { get; set; }

		public AllowSortingEnum AllowSorting { get; set; }

		public AllowResizingEnum AllowResizing { get; set; }

		public AllowDraggingEnum AllowDragging { get; set; }

		/// <summary>
		/// Only stored, never read: no empty row for new items is shown at the bottom, whereas
		/// C1FlexGrid with AllowAddNew shows a new-row template there that adds an item when
		/// edited.
		/// </summary>
		public bool AllowAddNew { get; set; }

		/// <summary>
		/// Only stored, never read: OnKeyDown has no Delete case, so the Delete key removes
		/// nothing, whereas C1FlexGrid with AllowDelete removes the selected rows.
		/// </summary>
		public bool AllowDelete { get; set; }

		public AutoSearchEnum AutoSearch { get; set; }

		public bool AutoGenerateColumns { get; set; }

		public ClipboardCopyModeEnum ClipboardCopyMode { get; set; }

		public DrawModeEnum DrawMode { get; set; }

		public DropModeEnum DropMode
		{
			get { return AllowDrop ? DropModeEnum.Manual : DropModeEnum.None; }
			set { AllowDrop = value == DropModeEnum.Manual; }
		}

		/// <summary>
		/// Of these flags only EditFlags.Keyboard is read (in OnKeyPress, where typing opens the
		/// editor); the other options of C1FlexGrid's EditFlags, such as MultiCheck, have no effect
		/// here.
		/// </summary>
		public EditFlags EditOptions { get; set; }

		public bool ExtendLastCol
		{
			get { return _extendLastCol; }
			set
			{
				_extendLastCol = value;
				OnLayoutChanged();
			}
		}
		private bool _extendLastCol;

		public FocusRectEnum FocusRect { get; set; }

		public KeyActionEnum KeyActionEnter { get; set; }

		public KeyActionEnum KeyActionTab { get; set; }

		public SelectionModeEnum SelectionMode { get; set; }

		public bool ShowErrors { get; set; }

		/// <summary>
		/// Only stored: headers are always drawn with the Fixed styles, whereas C1FlexGrid paints
		/// row and column headers with the system theme according to this setting.
		/// </summary>
		public ShowThemedHeadersEnum ShowThemedHeaders { get; set; }

		/// <summary>Look of the grid. Only Custom is drawn differently from the rest: all use the Styles as set.</summary>
		public VisualStyle VisualStyle { get; set; }

		/// <summary>Image drawn on the button of cells whose ComboList is "...".</summary>
		public Image CellButtonImage { get; set; }

		/// <summary>Frame around the control.</summary>
		public Util.BaseControls.BorderStyleEnum BorderStyle
		{
			get { return _borderStyle; }
			set
			{
				_borderStyle = value;
				UpdateStyles();
				RecreateHandleIfCreated();
				Invalidate();
			}
		}

		private void RecreateHandleIfCreated()
		{
			if (IsHandleCreated)
				RecreateHandle();
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				const int WS_BORDER = 0x00800000;
				const int WS_EX_CLIENTEDGE = 0x00000200;
				if (_borderStyle == Util.BaseControls.BorderStyleEnum.FixedSingle)
					cp.Style |= WS_BORDER;
				else if (_borderStyle == Util.BaseControls.BorderStyleEnum.Fixed3D || _borderStyle == Util.BaseControls.BorderStyleEnum.Light3D)
					cp.ExStyle |= WS_EX_CLIENTEDGE;
				return cp;
			}
		}

		/// <summary>
		/// Styles as text: "Name{Key:Value;...}" blocks (BackColor, ForeColor, Font, Format,
		/// TextAlign, WordWrap, Border). Unknown keys are ignored.
		/// </summary>
		public string StyleInfo
		{
			get { return BuildStyleInfo(); }
			set
			{
				_styleInfo = value ?? string.Empty;
				ApplyStyleInfo(_styleInfo);
			}
		}

		/// <summary>False stops painting until it is set back to true.</summary>
		public bool Redraw
		{
			get { return _redraw; }
			set
			{
				if (_redraw == value)
					return;
				_redraw = value;
				if (value)
				{
					OnLayoutChanged();
					Invalidate();
				}
			}
		}

		public void BeginInit()
		{
			_initCount++;
		}

		public void EndInit()
		{
			if (_initCount > 0)
				_initCount--;
			if (_initCount == 0)
				OnLayoutChanged();
		}

		#endregion

		#region Events

		public event BeforeMouseDownEventHandler BeforeMouseDown;
		public event BeforeMouseDownEventHandler BeforeDoubleClick;
		public event RowColEventHandler MouseEnterCell;
		public event RowColEventHandler MouseLeaveCell;
		public event EventHandler RowColChange;
		public event EventHandler SelChange;
		public event RangeEventHandler BeforeSelChange;
		public event RangeEventHandler AfterSelChange;
		public event RangeEventHandler BeforeRowColChange;
		public event RangeEventHandler AfterRowColChange;
		public event RowColEventHandler BeforeEdit;
		public event RowColEventHandler StartEdit;
		public event RowColEventHandler AfterEdit;
		public event RowColEventHandler SetupEditor;
		public event ValidateEditEventHandler ValidateEdit;
		public event RowColEventHandler LeaveEdit;
		public event EventHandler ChangeEdit;
		public event RowColEventHandler BeforeCollapse;
		public event RowColEventHandler AfterCollapse;
		public event OwnerDrawCellEventHandler OwnerDrawCell;
		public event SortColEventHandler BeforeSort;
		public event SortColEventHandler AfterSort;
		public event RowColEventHandler CellButtonClick;
		public event RowColEventHandler ComboDropDown;
		public event RowColEventHandler ComboCloseUp;
		public event GetErrorInfoEventHandler GetCellErrorInfo;
		public event GetErrorInfoEventHandler GetRowErrorInfo;
		public event GridErrorEventHandler GridError;
		public event RowColEventHandler BeforeAutosizeColumn;
		public event RowColEventHandler BeforeAutosizeRow;
		public event RowColEventHandler BeforeResizeColumn;
		public event RowColEventHandler AfterResizeColumn;
		public event RowColEventHandler BeforeResizeRow;
		public event RowColEventHandler AfterResizeRow;
		public event DragRowColEventHandler BeforeDragColumn;
		public event DragRowColEventHandler AfterDragColumn;
		public event RowColEventHandler BeforeFreezeColumn;
		public event RowColEventHandler AfterFreezeColumn;
		public event RowColEventHandler BeforeFreezeRow;
		public event RowColEventHandler AfterFreezeRow;
		public event ListChangedEventHandler AfterDataRefresh;
		public event EventHandler AfterScroll;

		internal void RaiseBeforeCollapse(RowColEventArgs e)
		{
			BeforeCollapse?.Invoke(this, e);
		}

		internal void RaiseAfterCollapse(RowColEventArgs e)
		{
			AfterCollapse?.Invoke(this, e);
		}

		#endregion

		#region Layout

		internal void OnLayoutChanged()
		{
			_layoutDirty = true;
			if (_initCount > 0)
				return;
			UpdateScrollBars();
			Invalidate();
		}

		internal void OnRowsChanged()
		{
			_layoutDirty = true;
			int count = _rows.Count;
			if (_row >= count)
				_row = count > _rows.Fixed ? count - 1 : -1;
			if (_rowSel >= count)
				_rowSel = _row;
			if (_row < 0 && count > _rows.Fixed && _col >= 0)
			{
				_row = _rows.Fixed;
				_rowSel = _row;
			}
			if (_editRow >= count)
				FinishEditing(true);
			SelectRowsOfSelection();
			OnLayoutChanged();
		}

		// Outside ListBox mode the rows of the selection are the selected rows (Row.Selected).
		private void SelectRowsOfSelection()
		{
			if (SelectionMode == SelectionModeEnum.ListBox)
				return;
			for (int i = _rows.Fixed; i < _rows.Count; i++)
				_rows._list[i].Selected = _row >= 0 && i >= (_rowSel < 0 ? _row : Math.Min(_row, _rowSel)) && i <= Math.Max(_row, _rowSel);
		}

		internal void OnColsChanged()
		{
			_layoutDirty = true;
			int count = _cols.Count;
			if (_col >= count)
				_col = count > _cols.Fixed ? count - 1 : -1;
			if (_colSel >= count)
				_colSel = _col;
			if (_col < 0 && count > _cols.Fixed)
			{
				_col = _cols.Fixed;
				_colSel = _col;
			}
			if (_editCol >= count)
				FinishEditing(true);
			if (IsBound)
				RefreshProperties();
			OnLayoutChanged();
		}

		private void EnsureLayout()
		{
			if (!_layoutDirty && _rowTop.Length == _rows.Count + 1 && _colLeft.Length == _cols.Count + 1)
				return;
			_layoutDirty = false;
			int n = _rows.Count;
			if (_rowTop.Length != n + 1)
				_rowTop = new int[n + 1];
			if (_rowShown.Length != n)
				_rowShown = new bool[n];
			int y = 0;
			int hideBelowLevel = int.MaxValue;
			for (int i = 0; i < n; i++)
			{
				Row r = _rows._list[i];
				Node node = r._node;
				bool shown = true;
				if (node != null)
				{
					if (node.Level <= hideBelowLevel)
						hideBelowLevel = int.MaxValue;
					if (hideBelowLevel != int.MaxValue)
						shown = false;
					else if (node._collapsed)
						hideBelowLevel = node.Level;
				}
				else if (hideBelowLevel != int.MaxValue)
				{
					shown = false;
				}
				_rowShown[i] = shown;
				_rowTop[i] = y;
				if (shown && r.Visible)
					y += r.Height >= 0 ? r.Height : _rows.DefaultSize;
			}
			_rowTop[n] = y;

			int m = _cols.Count;
			if (_colLeft.Length != m + 1)
				_colLeft = new int[m + 1];
			int x = 0;
			for (int i = 0; i < m; i++)
			{
				_colLeft[i] = x;
				x += _cols._list[i].WidthDisplay;
			}
			_colLeft[m] = x;
		}

		internal bool IsRowShown(Row row)
		{
			EnsureLayout();
			int i = _rows.IndexOfRow(row);
			return i >= 0 && i < _rowShown.Length && _rowShown[i];
		}

		internal int RowTop(int row)
		{
			EnsureLayout();
			if (row < 0)
				return 0;
			return _rowTop[Math.Min(row, _rows.Count)];
		}

		internal int ColLeft(int col)
		{
			EnsureLayout();
			if (col < 0)
				return 0;
			return _colLeft[Math.Min(col, _cols.Count)];
		}

		private int RowHeightAt(int row)
		{
			return RowTop(row + 1) - RowTop(row);
		}

		private int ColWidthAt(int col)
		{
			int w = ColLeft(col + 1) - ColLeft(col);
			if (_extendLastCol && col == LastVisibleCol() && col >= _cols.Fixed + _cols.Frozen)
			{
				Rectangle data = DataArea;
				int right = ColLeft(col) - _scrollX + w;
				if (right < data.Right)
					w += data.Right - right;
			}
			return w;
		}

		private int LastVisibleCol()
		{
			for (int i = _cols.Count - 1; i >= 0; i--)
			{
				if (_cols._list[i].Visible)
					return i;
			}
			return -1;
		}

		private int FixedRowCount
		{
			get { return Math.Min(_rows.Count, _rows.Fixed + _rows.Frozen); }
		}

		private int FixedColCount
		{
			get { return Math.Min(_cols.Count, _cols.Fixed + _cols.Frozen); }
		}

		/// <summary>Height of the fixed and frozen rows at the top.</summary>
		private int FixedHeight
		{
			get { return RowTop(FixedRowCount); }
		}

		private int FixedWidth
		{
			get { return ColLeft(FixedColCount); }
		}

		/// <summary>Client area without the scroll bars.</summary>
		private Rectangle DataArea
		{
			get
			{
				Rectangle rc = ClientRectangle;
				if (_vs.Visible)
					rc.Width -= _vs.Width;
				if (_hs.Visible)
					rc.Height -= _hs.Height;
				return rc;
			}
		}

		private void UpdateScrollBars()
		{
			if (_initCount > 0 || _inScrollUpdate)
				return;
			_inScrollUpdate = true;
			try
			{
				EnsureLayout();
				Rectangle client = ClientRectangle;
				int totalH = _rowTop[_rows.Count];
				int totalW = _colLeft[_cols.Count];
				bool needV = totalH > client.Height;
				bool needH = totalW > client.Width - (needV ? SystemInformation.VerticalScrollBarWidth : 0);
				if (needH && !needV)
					needV = totalH > client.Height - SystemInformation.HorizontalScrollBarHeight;
				_vs.Visible = needV;
				_hs.Visible = needH;
				Rectangle data = DataArea;
				if (needV)
				{
					_vs.SetBounds(client.Right - SystemInformation.VerticalScrollBarWidth, 0, SystemInformation.VerticalScrollBarWidth, data.Height);
					int view = Math.Max(1, data.Height - FixedHeight);
					_vs.Minimum = 0;
					_vs.Maximum = Math.Max(0, totalH - FixedHeight - 1);
					_vs.LargeChange = view;
					_vs.SmallChange = Math.Max(1, _rows.DefaultSize);
				}
				if (needH)
				{
					_hs.SetBounds(0, client.Bottom - SystemInformation.HorizontalScrollBarHeight, data.Width, SystemInformation.HorizontalScrollBarHeight);
					int view = Math.Max(1, data.Width - FixedWidth);
					_hs.Minimum = 0;
					_hs.Maximum = Math.Max(0, totalW - FixedWidth - 1);
					_hs.LargeChange = view;
					_hs.SmallChange = Math.Max(1, _cols.DefaultSize / 4);
				}
				ClampScroll();
				if (needV)
					_vs.Value = Math.Min(_scrollY, Math.Max(0, _vs.Maximum - _vs.LargeChange + 1));
				if (needH)
					_hs.Value = Math.Min(_scrollX, Math.Max(0, _hs.Maximum - _hs.LargeChange + 1));
			}
			finally
			{
				_inScrollUpdate = false;
			}
		}

		private void ClampScroll()
		{
			Rectangle data = DataArea;
			int maxY = Math.Max(0, RowTop(_rows.Count) - FixedHeight - Math.Max(0, data.Height - FixedHeight));
			int maxX = Math.Max(0, ColLeft(_cols.Count) - FixedWidth - Math.Max(0, data.Width - FixedWidth));
			_scrollY = Math.Max(0, Math.Min(_scrollY, maxY));
			_scrollX = Math.Max(0, Math.Min(_scrollX, maxX));
		}

		private void SetScroll(int x, int y)
		{
			int ox = _scrollX, oy = _scrollY;
			_scrollX = x;
			_scrollY = y;
			ClampScroll();
			if (ox == _scrollX && oy == _scrollY)
				return;
			UpdateScrollBars();
			PositionEditor();
			Invalidate();
			AfterScroll?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Scroll offset, as negative pixel values (like AutoScrollPosition).</summary>
		public Point ScrollPosition
		{
			get { return new Point(-_scrollX, -_scrollY); }
			set { SetScroll(-value.X, -value.Y); }
		}

		/// <summary>First scrollable row at the top of the view.</summary>
		public int TopRow
		{
			get
			{
				EnsureLayout();
				int y = FixedHeight + _scrollY;
				for (int i = FixedRowCount; i < _rows.Count; i++)
				{
					if (_rowTop[i + 1] > y)
						return i;
				}
				return _rows.Count > 0 ? _rows.Count - 1 : -1;
			}
			set
			{
				if (value < FixedRowCount || value >= _rows.Count)
					return;
				SetScroll(_scrollX, RowTop(value) - FixedHeight);
			}
		}

		/// <summary>Last row (partly) in view.</summary>
		public int BottomRow
		{
			get
			{
				EnsureLayout();
				int bottom = _scrollY + DataArea.Height;
				int last = TopRow;
				for (int i = Math.Max(FixedRowCount, last); i < _rows.Count; i++)
				{
					if (_rowTop[i] >= bottom)
						break;
					if (_rowTop[i + 1] > _rowTop[i])
						last = i;
				}
				return last;
			}
		}

		public int LeftCol
		{
			get
			{
				EnsureLayout();
				int x = FixedWidth + _scrollX;
				for (int i = FixedColCount; i < _cols.Count; i++)
				{
					if (_colLeft[i + 1] > x)
						return i;
				}
				return _cols.Count > 0 ? _cols.Count - 1 : -1;
			}
			set
			{
				if (value < FixedColCount || value >= _cols.Count)
					return;
				SetScroll(ColLeft(value) - FixedWidth, _scrollY);
			}
		}

		public int RightCol
		{
			get
			{
				EnsureLayout();
				int right = _scrollX + DataArea.Width;
				int last = LeftCol;
				for (int i = Math.Max(FixedColCount, last); i < _cols.Count; i++)
				{
					if (_colLeft[i] >= right)
						break;
					if (_colLeft[i + 1] > _colLeft[i])
						last = i;
				}
				return last;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			UpdateScrollBars();
			PositionEditor();
			Invalidate();
		}

		/// <summary>A font set on the grid sets the rows' default height to fit its text, as the grid does.</summary>
		public override Font Font
		{
			get { return base.Font; }
			set
			{
				base.Font = value;
				_rows.DefaultSize = Font.Height + 4;
			}
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			Invalidate();
		}

		#endregion

		#region Cell geometry

		/// <summary>Cell rectangle in client coordinates (scrolled); empty when the cell is hidden.</summary>
		public Rectangle GetCellRect(int row, int col)
		{
			return GetCellRect(row, col, false);
		}

		public Rectangle GetCellRect(int row, int col, bool show)
		{
			if (row < 0 || col < 0 || row >= _rows.Count || col >= _cols.Count)
				return Rectangle.Empty;
			if (show)
				ShowCell(row, col);
			EnsureLayout();
			int x = _colLeft[col] - (col >= FixedColCount ? _scrollX : 0);
			int y = _rowTop[row] - (row >= FixedRowCount ? _scrollY : 0);
			return new Rectangle(x, y, ColWidthAt(col), RowHeightAt(row));
		}

		/// <summary>The cell rectangle clipped to the part of the grid where such cells show.</summary>
		public Rectangle GetCellRectDisplay(int row, int col)
		{
			Rectangle rc = GetCellRect(row, col);
			if (rc.IsEmpty)
				return rc;
			Rectangle data = DataArea;
			Rectangle area = data;
			if (row >= FixedRowCount)
			{
				area.Y = FixedHeight;
				area.Height = Math.Max(0, data.Bottom - area.Y);
			}
			if (col >= FixedColCount)
			{
				area.X = FixedWidth;
				area.Width = Math.Max(0, data.Right - area.X);
			}
			rc.Intersect(area);
			return rc;
		}

		public CellRange GetCellRange(int row, int col)
		{
			return new CellRange(this, row, col, row, col);
		}

		public CellRange GetCellRange(int row1, int col1, int row2, int col2)
		{
			return new CellRange(this, row1, col1, row2, col2);
		}

		/// <summary>Scrolls the cell into view.</summary>
		public virtual void ShowCell(int row, int col)
		{
			if (row < 0 || row >= _rows.Count)
				row = -1;
			if (col < 0 || col >= _cols.Count)
				col = -1;
			EnsureLayout();
			Rectangle data = DataArea;
			int x = _scrollX, y = _scrollY;
			if (row >= FixedRowCount)
			{
				int top = _rowTop[row] - FixedHeight;
				int bottom = _rowTop[row + 1] - FixedHeight;
				int view = Math.Max(0, data.Height - FixedHeight);
				if (top < y)
					y = top;
				else if (bottom > y + view)
					y = Math.Min(top, bottom - view);
			}
			if (col >= FixedColCount)
			{
				int left = _colLeft[col] - FixedWidth;
				int right = _colLeft[col + 1] - FixedWidth;
				int view = Math.Max(0, data.Width - FixedWidth);
				if (left < x)
					x = left;
				else if (right > x + view)
					x = Math.Min(left, right - view);
			}
			SetScroll(x, y);
		}

		public HitTestInfo HitTest()
		{
			return HitTest(PointToClient(Control.MousePosition));
		}

		public HitTestInfo HitTest(Point pt)
		{
			return HitTest(pt.X, pt.Y);
		}

		/// <summary>Row, column and part of the grid at a client point.</summary>
		public HitTestInfo HitTest(int x, int y)
		{
			Point pt = new Point(x, y);
			EnsureLayout();
			Rectangle data = DataArea;
			if (!data.Contains(pt))
				return new HitTestInfo(-1, -1, HitTestTypeEnum.None, pt);
			int row = RowAtY(y);
			int col = ColAtX(x);
			if (row < 0 || col < 0)
				return new HitTestInfo(row, col, HitTestTypeEnum.None, pt);
			HitTestTypeEnum type;
			Rectangle rc = GetCellRect(row, col);
			if (row < _rows.Fixed && (AllowResizing == AllowResizingEnum.Columns || AllowResizing == AllowResizingEnum.Both))
			{
				int resizeCol = ResizeColAt(x, row);
				if (resizeCol >= 0)
					return new HitTestInfo(row, resizeCol, HitTestTypeEnum.ColumnResize, pt);
			}
			if (row >= _rows.Fixed && col < _cols.Fixed && (AllowResizing == AllowResizingEnum.Rows || AllowResizing == AllowResizingEnum.Both))
			{
				// The lower edge of a row header (or the upper edge, meaning the row above) resizes that row.
				Rectangle rh = GetCellRect(row, col);
				if (rh.Bottom - y <= 2)
					return new HitTestInfo(row, col, HitTestTypeEnum.RowResize, pt);
				if (y - rh.Top <= 2 && row - 1 >= _rows.Fixed)
					return new HitTestInfo(row - 1, col, HitTestTypeEnum.RowResize, pt);
			}
			if (row < _rows.Fixed && col < _cols.Fixed)
				type = HitTestTypeEnum.TopLeftCell;
			else if (row < _rows.Fixed)
				type = HitTestTypeEnum.ColumnHeader;
			else if (col < _cols.Fixed)
				type = HitTestTypeEnum.RowHeader;
			else
			{
				type = HitTestTypeEnum.Cell;
				Node node = _rows._list[row]._node;
				if (node != null && col == _tree.Column)
				{
					int level = node.Level;
					int bx = rc.X + level * _tree.Indent;
					if (x >= bx && x < bx + _tree.Indent)
						type = HitTestTypeEnum.OutlineTree;
					else if (node.Checked != CheckEnum.None && x >= bx + _tree.Indent && x < bx + _tree.Indent + 16)
						type = HitTestTypeEnum.Checkbox;
				}
				else if (GetCellCheck(row, col) != CheckEnum.None && x < rc.X + 18)
				{
					type = HitTestTypeEnum.Checkbox;
				}
				else if (IsButtonCell(col) && x >= rc.Right - ButtonWidth)
				{
					type = HitTestTypeEnum.EditButton;
				}
			}
			return new HitTestInfo(row, col, type, pt);
		}

		private int ResizeColAt(int x, int row)
		{
			for (int c = 0; c < _cols.Count; c++)
			{
				if (!_cols._list[c].Visible || !_cols._list[c].AllowResizing)
					continue;
				Rectangle rc = GetCellRect(row, c);
				if (rc.Width <= 0)
					continue;
				if (c >= FixedColCount && rc.Right <= FixedWidth)
					continue;
				if (Math.Abs(x - rc.Right) <= 2)
					return c;
			}
			return -1;
		}

		private int RowAtY(int y)
		{
			EnsureLayout();
			int fh = FixedHeight;
			int gy = y < fh ? y : y + _scrollY;
			int lo = y < fh ? 0 : FixedRowCount;
			int hi = y < fh ? FixedRowCount : _rows.Count;
			return Find(_rowTop, lo, hi, gy);
		}

		private int ColAtX(int x)
		{
			EnsureLayout();
			int fw = FixedWidth;
			int gx = x < fw ? x : x + _scrollX;
			int lo = x < fw ? 0 : FixedColCount;
			int hi = x < fw ? FixedColCount : _cols.Count;
			int c = Find(_colLeft, lo, hi, gx);
			if (c < 0 && _extendLastCol && x >= fw)
			{
				int last = LastVisibleCol();
				if (last >= lo)
					return last;
			}
			return c;
		}

		/// <summary>Index i in [lo, hi) with starts[i] &lt;= v &lt; starts[i + 1], or -1.</summary>
		private static int Find(int[] starts, int lo, int hi, int v)
		{
			int a = lo, b = hi - 1, found = -1;
			while (a <= b)
			{
				int m = (a + b) / 2;
				if (starts[m] <= v)
				{
					if (v < starts[m + 1])
						found = m;
					a = m + 1;
				}
				else
				{
					b = m - 1;
				}
			}
			if (found < 0)
				return -1;
			// skip zero-height entries that share the same start
			while (found + 1 < hi && starts[found + 1] == starts[found] && starts[found + 1] <= v)
				found++;
			return starts[found + 1] > v ? found : -1;
		}

		#endregion

		#region Selection

		public int Row
		{
			get { return _row; }
			set { Select(value, _col < 0 ? _cols.Fixed : _col); }
		}

		public int Col
		{
			get { return _col; }
			set { Select(_row < 0 ? _rows.Fixed : _row, value); }
		}

		public int RowSel
		{
			get { return _rowSel; }
			set { SetSelection(_row, _col, value, _colSel, false); }
		}

		public int ColSel
		{
			get { return _colSel; }
			set { SetSelection(_row, _col, _rowSel, value, false); }
		}

		/// <summary>The cursor cell (Row, Col).</summary>
		public CellRange CursorCell
		{
			get { return new CellRange(this, _row, _col, _row, _col); }
		}

		/// <summary>The selected block, from the cursor cell to (RowSel, ColSel).</summary>
		public CellRange Selection
		{
			get { return new CellRange(this, _row, _col, _rowSel, _colSel); }
		}

		public void Select(int row, int col)
		{
			Select(row, col, true);
		}

		public void Select(int row, int col, bool show)
		{
			SetSelection(row, col, row, col, show);
		}

		public void Select(int row, int col, int rowSel, int colSel)
		{
			SetSelection(row, col, rowSel, colSel, true);
		}

		public void Select(CellRange rg)
		{
			SetSelection(rg.r1, rg.c1, rg.r2, rg.c2, true);
		}

		private void SetSelection(int row, int col, int rowSel, int colSel, bool show)
		{
			if (row >= _rows.Count)
				row = _rows.Count - 1;
			if (col >= _cols.Count)
				col = _cols.Count - 1;
			if (rowSel >= _rows.Count)
				rowSel = _rows.Count - 1;
			if (colSel >= _cols.Count)
				colSel = _cols.Count - 1;
			if (row == _row && col == _col && rowSel == _rowSel && colSel == _colSel)
			{
				if (show && row >= 0 && col >= 0)
					ShowCell(row, col);
				return;
			}
			CellRange oldRange = Selection;
			CellRange newRange = new CellRange(this, row, col, rowSel, colSel);
			bool rowColChanging = row != _row || col != _col;
			if (_editor != null && rowColChanging && !_finishing)
			{
				if (!FinishEditing(false))
					return;
			}
			RangeEventArgs before = new RangeEventArgs(oldRange, newRange);
			if (rowColChanging)
			{
				BeforeRowColChange?.Invoke(this, before);
				if (before.Cancel)
					return;
			}
			BeforeSelChange?.Invoke(this, before);
			if (before.Cancel)
				return;
			_row = row;
			_col = col;
			_rowSel = rowSel;
			_colSel = colSel;
			SelectRowsOfSelection();
			if (show && row >= 0 && col >= 0)
				ShowCell(row, col);
			Invalidate();
			if (rowColChanging)
			{
				SyncPositionToSource();
				AfterRowColChange?.Invoke(this, new RangeEventArgs(oldRange, newRange));
				RowColChange?.Invoke(this, EventArgs.Empty);
			}
			AfterSelChange?.Invoke(this, new RangeEventArgs(oldRange, newRange));
			SelChange?.Invoke(this, EventArgs.Empty);
		}

		private bool IsCellSelected(int row, int col)
		{
			if (row < _rows.Fixed || col < _cols.Fixed)
				return false;
			Row r = _rows._list[row];
			if (r.Selected || _cols._list[col].Selected)
				return true;
			if (SelectionMode == SelectionModeEnum.ListBox)
				return false;
			if (_row < 0 || _col < 0)
				return false;
			CellRange sel = Selection;
			switch (SelectionMode)
			{
				case SelectionModeEnum.Row:
				case SelectionModeEnum.RowRange:
					return sel.ContainsRow(row);
				case SelectionModeEnum.Column:
				case SelectionModeEnum.ColumnRange:
					return sel.ContainsCol(col);
				case SelectionModeEnum.Cell:
					return false;
				default:
					if (sel.IsSingleCell)
						return false;
					return sel.Contains(row, col);
			}
		}

		#endregion

		#region Data

		/// <summary>True while a data source is bound.</summary>
		internal bool IsBound
		{
			get { return _list != null; }
		}

		/// <summary>
		/// The bound data: a DataTable, DataView, DataSet (with DataMember), BindingSource or any
		/// IList. Data rows follow the list; columns are made from its properties when
		/// AutoGenerateColumns is set, otherwise columns are matched to properties by Name.
		/// </summary>
		public object DataSource
		{
			get { return _dataSource; }
			set { SetDataBinding(value, _dataMember); }
		}

		public string DataMember
		{
			get { return _dataMember; }
			set { SetDataBinding(_dataSource, value); }
		}

		public void SetDataBinding(object dataSource, string dataMember)
		{
			FinishEditing(true);
			Unbind();
			_dataSource = dataSource;
			_dataMember = dataMember ?? string.Empty;
			if (dataSource == null)
			{
				OnRowsChanged();
				return;
			}
			ICurrencyManagerProvider provider = dataSource as ICurrencyManagerProvider;
			if (provider != null && string.IsNullOrEmpty(_dataMember))
			{
				_cm = provider.CurrencyManager;
			}
			else
			{
				BindingContext bc = BindingContext;
				if (bc == null)
				{
					if (_ownBindingContext == null)
						_ownBindingContext = new BindingContext();
					bc = _ownBindingContext;
				}
				_cm = (CurrencyManager)bc[dataSource, _dataMember];
			}
			_cm.ListChanged += OnSourceListChanged;
			_cm.PositionChanged += OnSourcePositionChanged;
			_sourcePosition = _cm.Position;
			_list = _cm.List;
			if (AutoGenerateColumns)
				GenerateColumns();
			RefreshProperties();
			RebuildBoundRows();
			AfterDataRefresh?.Invoke(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
		}

		private void Unbind()
		{
			if (_cm != null)
			{
				_cm.ListChanged -= OnSourceListChanged;
				_cm.PositionChanged -= OnSourcePositionChanged;
			}
			_cm = null;
			_list = null;
			_props = null;
			if (_rows.Count > _rows.Fixed)
				_rows.SetCountInternal(_rows.Fixed);
		}

		private void GenerateColumns()
		{
			PropertyDescriptorCollection props = _cm.GetItemProperties();
			int fixedCols = _cols.Fixed;
			_cols._list.RemoveRange(fixedCols, _cols._list.Count - fixedCols);
			foreach (PropertyDescriptor pd in props)
			{
				if (typeof(IList).IsAssignableFrom(pd.PropertyType) && pd.PropertyType != typeof(byte[]))
					continue;
				Column c = new Column(this);
				c.Name = pd.Name;
				c.Caption = pd.DisplayName;
				c.DataType = pd.PropertyType;
				c.AllowEditing = !pd.IsReadOnly;
				_cols._list.Add(c);
			}
			OnColsChanged();
		}

		private void RefreshProperties()
		{
			_props = _cm == null ? null : _cm.GetItemProperties();
		}

		private PropertyDescriptor PropertyOf(int col)
		{
			if (_props == null || col < 0 || col >= _cols.Count)
				return null;
			string name = _cols._list[col].Name;
			if (string.IsNullOrEmpty(name))
				return null;
			return _props.Find(name, true);
		}

		private void RebuildBoundRows()
		{
			int count = _list == null ? 0 : _list.Count;
			_rows.SetCountInternal(_rows.Fixed);
			_rows.SetCountInternal(_rows.Fixed + count);
			OnRowsChanged();
			SyncPositionFromSource();
		}

		/// <summary>Setting Rows.Count on a bound grid: only the fixed rows can be changed.</summary>
		internal void SetBoundRowCount(int value)
		{
			if (value <= _rows.Fixed)
			{
				int fixedRows = value;
				// Rows.Count below the data count resets the fixed rows, as after DataSource = null.
				_rows.SetCountInternal(fixedRows);
				int count = _list == null ? 0 : _list.Count;
				_rows.SetCountInternal(fixedRows + count);
				OnRowsChanged();
			}
		}

		private void OnSourceListChanged(object sender, ListChangedEventArgs e)
		{
			if (_list == null)
				return;
			switch (e.ListChangedType)
			{
				case ListChangedType.ItemAdded:
					if (e.NewIndex >= 0 && _rows.Count - _rows.Fixed == _list.Count - 1)
					{
						_rows._list.Insert(_rows.Fixed + e.NewIndex, new Row(this));
						_rows.MarkDirty();
						OnRowsChanged();
					}
					else
					{
						RebuildBoundRows();
					}
					break;
				case ListChangedType.ItemDeleted:
					if (e.NewIndex >= 0 && _rows.Count - _rows.Fixed == _list.Count + 1)
					{
						Row r = _rows._list[_rows.Fixed + e.NewIndex];
						r._grid = null;
						_rows._list.RemoveAt(_rows.Fixed + e.NewIndex);
						_rows.MarkDirty();
						OnRowsChanged();
					}
					else
					{
						RebuildBoundRows();
					}
					break;
				case ListChangedType.ItemMoved:
				case ListChangedType.Reset:
					RebuildBoundRows();
					break;
				case ListChangedType.PropertyDescriptorAdded:
				case ListChangedType.PropertyDescriptorChanged:
				case ListChangedType.PropertyDescriptorDeleted:
					if (AutoGenerateColumns)
						GenerateColumns();
					RefreshProperties();
					Invalidate();
					break;
				default:
					if (_rows.Count - _rows.Fixed != _list.Count)
						RebuildBoundRows();
					else
						Invalidate();
					break;
			}
			AfterDataRefresh?.Invoke(this, e);
		}

		private void OnSourcePositionChanged(object sender, EventArgs e)
		{
			EndNew(_sourcePosition);
			_sourcePosition = _cm.Position;
			SyncPositionFromSource();
		}

		/// <summary>
		/// Commits the new item (AddNew) at the position that was left. The CurrencyManager ends it on
		/// the BindingSource (ICancelAddNew.EndNew), which on .NET passes it on to its list; Mono's
		/// BindingSource does not, so the list kept the item as a pending new one.
		/// </summary>
		private void EndNew(int position)
		{
			BindingSource source = _cm.List as BindingSource;
			if (position >= 0 && source != null)
				(source.List as ICancelAddNew)?.EndNew(position);
		}

		/// <summary>
		/// Cancels the new item (AddNew) at the position, which Mono's BindingSource, as with EndNew,
		/// does not pass on to its list.
		/// </summary>
		private void CancelNew(int position)
		{
			BindingSource source = _cm.List as BindingSource;
			if (position >= 0 && source != null)
				(source.List as ICancelAddNew)?.CancelNew(position);
		}

		private void SyncPositionFromSource()
		{
			if (_cm == null || _syncingPosition)
				return;
			int pos = _cm.Position;
			if (pos < 0 || pos >= _rows.Count - _rows.Fixed)
				return;
			_syncingPosition = true;
			try
			{
				int col = _col >= _cols.Fixed ? _col : Math.Min(_cols.Fixed, _cols.Count - 1);
				Select(_rows.Fixed + pos, col, true);
			}
			finally
			{
				_syncingPosition = false;
			}
		}

		private void SyncPositionToSource()
		{
			if (_cm == null || _syncingPosition)
				return;
			int idx = _row - _rows.Fixed;
			if (idx < 0 || idx >= _cm.Count || _cm.Position == idx)
				return;
			_syncingPosition = true;
			try
			{
				_cm.Position = idx;
			}
			catch (Exception ex)
			{
				RaiseGridError(_row, _col, ex);
			}
			finally
			{
				_syncingPosition = false;
			}
		}

		internal int RowDataIndex(Row row)
		{
			if (_list == null)
				return -1;
			int i = _rows.IndexOfRow(row) - _rows.Fixed;
			return i >= 0 && i < _list.Count ? i : -1;
		}

		internal object RowDataItem(Row row)
		{
			int i = RowDataIndex(row);
			return i < 0 ? null : _list[i];
		}

		internal bool IsNewRow(Row row)
		{
			object item = RowDataItem(row);
			DataRowViewLike view = DataRowViewLike.From(item);
			return view != null && view.IsNew;
		}

		/// <summary>The value of a cell (bound rows read the data item's property).</summary>
		public object GetData(int row, int col)
		{
			if (row < 0 || col < 0 || row >= _rows.Count || col >= _cols.Count)
				return null;
			Row r = _rows._list[row];
			Column c = _cols._list[col];
			if (_list != null && row >= _rows.Fixed)
			{
				int i = row - _rows.Fixed;
				PropertyDescriptor pd = PropertyOf(col);
				if (pd != null && i < _list.Count)
				{
					try
					{
						object v = pd.GetValue(_list[i]);
						return v is DBNull ? null : v;
					}
					catch (Exception ex)
					{
						RaiseGridError(row, col, ex);
						return null;
					}
				}
			}
			object value;
			if (r._data != null && r._data.TryGetValue(c, out value))
				return value;
			if (row == 0 && _rows.Fixed > 0)
				return c.Caption;
			return null;
		}

		public object GetData(int row, string colName)
		{
			return GetData(row, _cols.IndexOf(colName));
		}

		/// <summary>The cell value as text, formatted with the cell's style.</summary>
		public string GetDataDisplay(int row, int col)
		{
			object v = GetData(row, col);
			if (v == null)
				return string.Empty;
			CellStyle s = GetCellStyleDisplay(row, col);
			return s == null ? Convert.ToString(v, CultureInfo.CurrentCulture) : s.FormatValue(v);
		}

		public bool SetData(int row, int col, object value)
		{
			return SetData(row, col, value, true);
		}

		public bool SetData(int row, string colName, object value)
		{
			return SetData(row, _cols.IndexOf(colName), value, true);
		}

		/// <summary>
		/// Writes a cell. With coerce the value is converted to the column's data type first; a
		/// value that does not convert is not written and false is returned.
		/// </summary>
		public bool SetData(int row, int col, object value, bool coerce)
		{
			if (row < 0 || col < 0 || row >= _rows.Count || col >= _cols.Count)
				return false;
			Row r = _rows._list[row];
			Column c = _cols._list[col];
			if (_list != null && row >= _rows.Fixed)
			{
				int i = row - _rows.Fixed;
				PropertyDescriptor pd = PropertyOf(col);
				if (pd != null && i < _list.Count)
				{
					object v = value;
					if (coerce && !TryConvert(value, pd.PropertyType, out v))
						return false;
					try
					{
						pd.SetValue(_list[i], v ?? (pd.PropertyType.IsValueType && Nullable.GetUnderlyingType(pd.PropertyType) == null ? (object)DBNull.Value : null));
					}
					catch (Exception ex)
					{
						RaiseGridError(row, col, ex);
						return false;
					}
					InvalidateCell(row, col);
					return true;
				}
			}
			object val = value;
			if (coerce && c.DataType != null && row >= _rows.Fixed && !TryConvert(value, c.DataType, out val))
				return false;
			if (row == 0 && _rows.Fixed > 0)
			{
				c.Caption = val == null ? null : Convert.ToString(val, CultureInfo.CurrentCulture);
				if (r._data != null)
					r._data.Remove(c);
				return true;
			}
			if (r._data == null)
				r._data = new Dictionary<Column, object>();
			r._data[c] = val;
			InvalidateCell(row, col);
			return true;
		}

		public virtual bool SetData(CellRange rg, object value)
		{
			return SetData(rg, value, true);
		}

		/// <summary>Writes the value into every cell of the range; false when any cell refused it.</summary>
		public virtual bool SetData(CellRange rg, object value, bool coerce)
		{
			bool ok = true;
			for (int r = rg.TopRow; r <= rg.BottomRow; r++)
			{
				for (int c = rg.LeftCol; c <= rg.RightCol; c++)
				{
					if (!SetData(r, c, value, coerce))
						ok = false;
				}
			}
			return ok;
		}

		/// <summary>Writes an edited value into a cell; the grid calls this when an edit is committed.</summary>
		protected virtual bool SetDataEdit(int row, int col, object data, bool coerce)
		{
			return SetData(row, col, data, coerce);
		}

		private static bool TryConvert(object value, Type type, out object result)
		{
			result = value;
			if (type == null || value == null || value is DBNull)
			{
				result = value is DBNull ? null : value;
				return true;
			}
			Type target = Nullable.GetUnderlyingType(type) ?? type;
			if (target.IsInstanceOfType(value) || target == typeof(object))
				return true;
			string s = value as string;
			if (s != null && s.Length == 0)
			{
				result = null;
				return !target.IsValueType || Nullable.GetUnderlyingType(type) != null || true;
			}
			try
			{
				if (target.IsEnum)
				{
					result = s != null ? Enum.Parse(target, s, true) : Enum.ToObject(target, value);
					return true;
				}
				if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
				{
					result = Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
					return true;
				}
				TypeConverter tc = TypeDescriptor.GetConverter(target);
				if (tc != null && tc.CanConvertFrom(value.GetType()))
				{
					result = tc.ConvertFrom(null, CultureInfo.CurrentCulture, value);
					return true;
				}
			}
			catch (Exception)
			{
			}
			result = value;
			return false;
		}

		private void RaiseGridError(int row, int col, Exception ex)
		{
			GridErrorEventArgs e = new GridErrorEventArgs(row, col, ex);
			if (GridError != null)
			{
				GridError(this, e);
				return;
			}
			System.Diagnostics.Trace.TraceWarning("C1FlexGrid: " + ex.Message);
		}

		/// <summary>Own style of one cell, or null.</summary>
		public CellStyle GetCellStyle(int row, int col)
		{
			if (row < 0 || col < 0 || row >= _rows.Count || col >= _cols.Count)
				return null;
			Row r = _rows._list[row];
			CellStyle s;
			if (r._cellStyles != null && r._cellStyles.TryGetValue(_cols._list[col], out s))
				return s;
			return null;
		}

		public void SetCellStyle(int row, int col, CellStyle style)
		{
			if (row < 0 || col < 0 || row >= _rows.Count || col >= _cols.Count)
				return;
			Row r = _rows._list[row];
			if (style == null)
			{
				if (r._cellStyles != null)
					r._cellStyles.Remove(_cols._list[col]);
			}
			else
			{
				if (r._cellStyles == null)
					r._cellStyles = new Dictionary<Column, CellStyle>();
				r._cellStyles[_cols._list[col]] = style;
			}
			InvalidateCell(row, col);
		}

		public void SetCellStyle(int row, int col, string styleName)
		{
			SetCellStyle(row, col, _styles[styleName]);
		}

		/// <summary>The style the cell is drawn with: cell style, else row, else column, else the area's style.</summary>
		public CellStyle GetCellStyleDisplay(int row, int col)
		{
			if (row < 0 || col < 0 || row >= _rows.Count || col >= _cols.Count)
				return _styles.Normal;
			CellStyle s = GetCellStyle(row, col);
			if (s != null)
				return s;
			Row r = _rows._list[row];
			Column c = _cols._list[col];
			if (row < _rows.Fixed || col < _cols.Fixed)
				return r.StyleFixed ?? c.StyleFixed ?? _styles.Fixed;
			if (r.Style != null)
				return r.Style;
			if (c.Style != null)
				return c.Style;
			if (row < _rows.Fixed + _rows.Frozen || col < _cols.Fixed + _cols.Frozen)
				return _styles.Frozen;
			return _styles.Normal;
		}

		public CheckEnum GetCellCheck(int row, int col)
		{
			CheckEnum c;
			if (_checks.TryGetValue(CellKey(row, col), out c))
				return c;
			if (row >= _rows.Fixed && col >= 0 && col < _cols.Count && row < _rows.Count)
			{
				Type t = ColumnType(col);
				if (t == typeof(bool))
				{
					object v = GetData(row, col);
					return v is bool && (bool)v ? CheckEnum.Checked : CheckEnum.Unchecked;
				}
			}
			return CheckEnum.None;
		}

		public void SetCellCheck(int row, int col, CheckEnum check)
		{
			if (check == CheckEnum.None)
				_checks.Remove(CellKey(row, col));
			else
				_checks[CellKey(row, col)] = check;
			InvalidateCell(row, col);
		}

		private static long CellKey(int row, int col)
		{
			return ((long)row << 20) | (uint)col;
		}

		private Type ColumnType(int col)
		{
			PropertyDescriptor pd = PropertyOf(col);
			if (pd != null)
				return Nullable.GetUnderlyingType(pd.PropertyType) ?? pd.PropertyType;
			Type t = _cols._list[col].DataType;
			return t == null ? null : (Nullable.GetUnderlyingType(t) ?? t);
		}

		/// <summary>Removes all cell data and styles of the unbound cells.</summary>
		public void Clear()
		{
			foreach (Row r in _rows._list)
			{
				r._data = null;
				r._cellStyles = null;
			}
			_checks.Clear();
			Invalidate();
		}

		/// <summary>
		/// Adds a row. Unbound: the text is split at tabs into the cells from the first column on.
		/// Bound: a new item is added to the data source (nothing is added when the source
		/// refuses new items).
		/// </summary>
		public Row AddItem(string item)
		{
			if (_list != null)
			{
				try
				{
					_cm.AddNew();
					_cm.EndCurrentEdit();
				}
				catch (Exception ex)
				{
					RaiseGridError(_row, _col, ex);
					return null;
				}
				int last = _rows.Count - 1;
				return last >= _rows.Fixed ? _rows[last] : null;
			}
			Row r = _rows.Add();
			if (item != null)
			{
				string[] parts = item.Split('\t');
				int row = r.Index;
				for (int i = 0; i < parts.Length && i < _cols.Count; i++)
					SetData(row, i, parts[i], true);
			}
			return r;
		}

		public void RemoveItem()
		{
			RemoveItem(_rows.Count - 1);
		}

		/// <summary>Removes a row; on a bound grid the data item is removed from the list.</summary>
		public void RemoveItem(int index)
		{
			if (index < 0 || index >= _rows.Count)
				return;
			if (_list != null && index >= _rows.Fixed)
			{
				int i = index - _rows.Fixed;
				if (i < _list.Count)
				{
					_cm.RemoveAt(i);
					return;
				}
			}
			_rows.Remove(index);
		}

		/// <summary>First row from rowStart whose cell text in col matches; -1 when none.</summary>
		public int FindRow(string strFind, int rowStart, int col, bool caseSensitive, bool fullMatch, bool wrap)
		{
			if (strFind == null || col < 0 || col >= _cols.Count)
				return -1;
			StringComparison cmp = caseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
			int n = _rows.Count;
			int start = Math.Max(_rows.Fixed, rowStart);
			for (int k = 0; k < n; k++)
			{
				int row = start + k;
				if (row >= n)
				{
					if (!wrap)
						return -1;
					row = _rows.Fixed + (row - n);
					if (row >= start)
						return -1;
				}
				string text = GetDataDisplay(row, col);
				bool match = fullMatch ? string.Equals(text, strFind, cmp) : text.StartsWith(strFind, cmp);
				if (match)
					return row;
			}
			return -1;
		}

		public int FindRow(object objFind, int rowStart, int col, bool wrap)
		{
			if (col < 0 || col >= _cols.Count)
				return -1;
			int n = _rows.Count;
			int start = Math.Max(_rows.Fixed, rowStart);
			for (int k = 0; k < n; k++)
			{
				int row = start + k;
				if (row >= n)
				{
					if (!wrap)
						return -1;
					row = _rows.Fixed + (row - n);
					if (row >= start)
						return -1;
				}
				if (object.Equals(GetData(row, col), objFind))
					return row;
			}
			return -1;
		}

		#endregion

		#region Sorting

		public void Sort(SortFlags order, int col)
		{
			Sort(order, col, col);
		}

		/// <summary>
		/// Sorts the data rows by the columns col1..col2. A bound grid hands the sort to the data
		/// source (IBindingList.ApplySort); an unbound grid reorders its rows (tree nodes are
		/// sorted among their siblings, each with its subtree). SortFlags.None removes the sort.
		/// </summary>
		public void Sort(SortFlags order, int col1, int col2)
		{
			FinishEditing(false);
			if (col1 < 0 || col1 >= _cols.Count)
				return;
			col2 = Math.Max(col1, Math.Min(col2, _cols.Count - 1));
			bool descending = (order & SortFlags.Descending) != 0;
			bool none = (order & (SortFlags.Ascending | SortFlags.Descending)) == 0;
			foreach (Column c in _cols._list)
				c.Sort = SortFlags.None;
			if (none)
			{
				_sortColumn = null;
				IBindingList bl0 = _list as IBindingList;
				if (bl0 != null && bl0.SupportsSorting && bl0.IsSorted)
					bl0.RemoveSort();
				Invalidate();
				return;
			}
			_cols._list[col1].Sort = descending ? SortFlags.Descending : SortFlags.Ascending;
			_sortColumn = _cols._list[col1];
			if (_list != null)
			{
				IBindingList bl = _list as IBindingList;
				PropertyDescriptor pd = PropertyOf(col1);
				if (bl != null && bl.SupportsSorting && pd != null)
				{
					int keepIndex = _row >= _rows.Fixed ? _row - _rows.Fixed : -1;
					object current = keepIndex >= 0 && keepIndex < _list.Count ? _list[keepIndex] : null;
					// A list may hand out a new item on each read that keeps its old position (its IndexOf gives that back after
					// the sort): the record is then found again by its values, read before the sort.
					List<object> values = new List<object>();
					foreach (PropertyDescriptor p in current == null ? new PropertyDescriptorCollection(null) : _props)
						values.Add(p.GetValue(current));
					bl.ApplySort(pd, descending ? ListSortDirection.Descending : ListSortDirection.Ascending);
					// Set again after the list is sorted: its reset has the grid's user set the columns again from their data, which holds no sort yet.
					_cols._list[col1].Sort = descending ? SortFlags.Descending : SortFlags.Ascending;
					if (current != null)
					{
						int i = _list.IndexOf(current);
						if (i < 0 || _list[i] != current)
							i = IndexOfValues(values);
						if (i >= 0)
							Select(_rows.Fixed + i, _col, false);
					}
				}
				Invalidate();
				return;
			}
			bool ignoreCase = (order & SortFlags.IgnoreCase) != 0;
			bool asDisplayed = (order & SortFlags.AsDisplayed) != 0;
			Comparison<Row> cmp = delegate(Row a, Row b)
			{
				int ia = a.Index, ib = b.Index;
				for (int c = col1; c <= col2; c++)
				{
					int res = CompareValues(asDisplayed ? (object)GetDataDisplay(ia, c) : GetData(ia, c), asDisplayed ? (object)GetDataDisplay(ib, c) : GetData(ib, c), ignoreCase);
					if (res != 0)
						return descending ? -res : res;
				}
				return 0;
			};
			SortRowBlocks(_rows.Fixed, _rows.Count, cmp);
			_rows.MarkDirty();
			OnRowsChanged();
		}

		/// <summary>The first item of the bound list whose properties hold the values, or -1.</summary>
		private int IndexOfValues(List<object> values)
		{
			for (int r = 0; r < _list.Count; r++)
			{
				int p = 0;
				while (p < values.Count && Equals(_props[p].GetValue(_list[r]), values[p]))
					p++;
				if (p == values.Count)
					return r;
			}
			return -1;
		}

		/// <summary>Sorts the rows [start, end) as blocks: a node with its subtree moves as one.</summary>
		private void SortRowBlocks(int start, int end, Comparison<Row> cmp)
		{
			List<Row> list = _rows._list;
			// find the blocks at the smallest level in the range
			int minLevel = int.MaxValue;
			for (int i = start; i < end; i++)
			{
				Node n = list[i]._node;
				if (n != null && n.Level < minLevel)
					minLevel = n.Level;
			}
			List<List<Row>> blocks = new List<List<Row>>();
			List<Row> head = new List<Row>();
			List<Row> cur = null;
			for (int i = start; i < end; i++)
			{
				Row r = list[i];
				Node n = r._node;
				if (minLevel == int.MaxValue || (n != null && n.Level == minLevel))
				{
					cur = new List<Row>();
					blocks.Add(cur);
				}
				if (cur == null)
					head.Add(r);
				else
					cur.Add(r);
			}
			List<List<Row>> sorted = new List<List<Row>>(blocks);
			// stable sort by the first row of each block
			List<KeyValuePair<int, List<Row>>> indexed = new List<KeyValuePair<int, List<Row>>>();
			for (int i = 0; i < sorted.Count; i++)
				indexed.Add(new KeyValuePair<int, List<Row>>(i, sorted[i]));
			indexed.Sort(delegate(KeyValuePair<int, List<Row>> a, KeyValuePair<int, List<Row>> b)
			{
				int res = cmp(a.Value[0], b.Value[0]);
				return res != 0 ? res : a.Key.CompareTo(b.Key);
			});
			int pos = start;
			foreach (Row r in head)
				list[pos++] = r;
			foreach (KeyValuePair<int, List<Row>> kv in indexed)
			{
				foreach (Row r in kv.Value)
					list[pos++] = r;
			}
			_rows.MarkDirty();
			if (minLevel == int.MaxValue)
				return;
			// sort the children of each block
			pos = start + head.Count;
			foreach (KeyValuePair<int, List<Row>> kv in indexed)
			{
				int blockStart = pos;
				int blockEnd = pos + kv.Value.Count;
				if (kv.Value.Count > 2)
					SortRowBlocks(blockStart + 1, blockEnd, cmp);
				pos = blockEnd;
			}
		}

		private static int CompareValues(object a, object b, bool ignoreCase)
		{
			if (a == null || a is DBNull)
				return b == null || b is DBNull ? 0 : -1;
			if (b == null || b is DBNull)
				return 1;
			string sa = a as string, sb = b as string;
			if (sa != null && sb != null)
				return string.Compare(sa, sb, ignoreCase, CultureInfo.CurrentCulture);
			if (a.GetType() == b.GetType() && a is IComparable)
				return ((IComparable)a).CompareTo(b);
			try
			{
				double da = Convert.ToDouble(a, CultureInfo.CurrentCulture);
				double db = Convert.ToDouble(b, CultureInfo.CurrentCulture);
				return da.CompareTo(db);
			}
			catch (Exception)
			{
				return string.Compare(Convert.ToString(a, CultureInfo.CurrentCulture), Convert.ToString(b, CultureInfo.CurrentCulture), ignoreCase, CultureInfo.CurrentCulture);
			}
		}

		private void SortByHeaderClick(int col)
		{
			Column c = _cols._list[col];
			if (AllowSorting == AllowSortingEnum.None || !c.AllowSorting)
				return;
			SortFlags order = c.Sort == SortFlags.Ascending ? SortFlags.Descending : SortFlags.Ascending;
			SortColEventArgs e = new SortColEventArgs(col, order);
			BeforeSort?.Invoke(this, e);
			if (e.Cancel)
				return;
			if (!e.Handled)
				Sort(e.Order, col);
			AfterSort?.Invoke(this, new SortColEventArgs(col, e.Order));
		}

		#endregion

		#region Auto size

		public void AutoSizeCols()
		{
			AutoSizeCols(0, _cols.Count - 1, 0);
		}

		public void AutoSizeCols(int extraSpace)
		{
			AutoSizeCols(0, _cols.Count - 1, extraSpace);
		}

		public void AutoSizeCols(int col1, int col2, int extraSpace)
		{
			AutoSizeCols(0, col1, _rows.Count - 1, col2, extraSpace, AutoSizeFlags.None);
		}

		/// <summary>Sets each column of the range as wide as its widest text in the given rows.</summary>
		public void AutoSizeCols(int row1, int col1, int row2, int col2, int extraSpace, AutoSizeFlags flags)
		{
			// Of the flags only IgnoreHidden is read here; C1FlexGrid also honours its other
			// AutoSizeFlags, such as SameSize.
			if (_cols.Count == 0)
				return;
			col1 = Math.Max(0, col1);
			col2 = Math.Min(_cols.Count - 1, col2);
			row1 = Math.Max(0, row1);
			row2 = Math.Min(_rows.Count - 1, row2);
			using (Graphics g = CreateGraphics())
			{
				for (int c = col1; c <= col2; c++)
				{
					if ((flags & AutoSizeFlags.IgnoreHidden) != 0 && !_cols._list[c].Visible)
						continue;
					int w = MeasureColumn(g, c, row1, row2);
					if (w > 0)
						_cols._list[c].Width = w + extraSpace;
				}
			}
			OnLayoutChanged();
		}

		public void AutoSizeCol(int col)
		{
			AutoSizeCols(col, col, 0);
		}

		private int MeasureColumn(Graphics g, int col, int row1, int row2)
		{
			int max = 0;
			// Long lists are measured on the first rows only, as showing them needs no more.
			int limit = Math.Min(row2, row1 + 2000);
			for (int r = row1; r <= limit; r++)
			{
				if (r >= _rows.Fixed && !_rows._list[r].Visible)
					continue;
				string text = GetDataDisplay(r, col);
				CellStyle s = GetCellStyleDisplay(r, col);
				int w = s.Measure(g, text, 0).Width + 6;
				Node node = _rows._list[r]._node;
				if (node != null && col == _tree.Column)
					w += (node.Level + 1) * _tree.Indent + (node.Image != null ? node.Image.Width + 2 : 0);
				if (r < _rows.Fixed && _cols._list[col].Sort != SortFlags.None)
					w += 14;
				if (w > max)
					max = w;
			}
			return max;
		}

		public void AutoSizeRows()
		{
			AutoSizeRows(0, 0, _rows.Count - 1, _cols.Count - 1, 0, AutoSizeFlags.None);
		}

		public void AutoSizeRow(int row)
		{
			AutoSizeRows(row, 0, row, _cols.Count - 1, 0, AutoSizeFlags.None);
		}

		/// <summary>Sets each row of the range as high as its highest (wrapped) text.</summary>
		public void AutoSizeRows(int row1, int col1, int row2, int col2, int extraSpace, AutoSizeFlags flags)
		{
			// The flags argument is not read here, and hidden columns are always skipped, whereas
			// C1FlexGrid applies the AutoSizeFlags it is given.
			row1 = Math.Max(0, row1);
			row2 = Math.Min(_rows.Count - 1, row2);
			col1 = Math.Max(0, col1);
			col2 = Math.Min(_cols.Count - 1, col2);
			using (Graphics g = CreateGraphics())
			{
				for (int r = row1; r <= row2; r++)
				{
					RowColEventArgs e = new RowColEventArgs(r, -1);
					BeforeAutosizeRow?.Invoke(this, e);
					if (e.Cancel)
						continue;
					int h = 0;
					for (int c = col1; c <= col2; c++)
					{
						if (!_cols._list[c].Visible)
							continue;
						CellStyle s = GetCellStyleDisplay(r, c);
						int hh = s.Measure(g, GetDataDisplay(r, c), Math.Max(1, _cols._list[c].WidthDisplay - 4)).Height + 4;
						if (hh > h)
							h = hh;
					}
					if (h > 0)
						_rows._list[r].Height = h + extraSpace;
				}
			}
			OnLayoutChanged();
		}

		#endregion

		#region Painting

		public void Invalidate(int row, int col)
		{
			InvalidateCell(row, col);
		}

		/// <summary>
		/// Repaints the whole control rather than only the range, whereas C1FlexGrid invalidates
		/// just the cells of the range; only the painting cost differs.
		/// </summary>
		public void Invalidate(CellRange rg)
		{
			Invalidate();
		}

		internal void InvalidateCell(int row, int col)
		{
			if (!IsHandleCreated || !_redraw)
				return;
			Rectangle rc = GetCellRectDisplay(row, col);
			if (rc.Width > 0 && rc.Height > 0)
				Invalidate(rc);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			if (!_redraw || _initCount > 0)
			{
				using (SolidBrush b = new SolidBrush(_styles.EmptyArea.BackColor))
					g.FillRectangle(b, e.ClipRectangle);
				return;
			}
			EnsureLayout();
			Rectangle data = DataArea;
			using (SolidBrush b = new SolidBrush(_styles.EmptyArea.BackColor))
				g.FillRectangle(b, e.ClipRectangle);
			if (_vs.Visible && _hs.Visible)
				g.FillRectangle(SystemBrushes.Control, data.Right, data.Bottom, ClientSize.Width - data.Right, ClientSize.Height - data.Bottom);

			int fr = FixedRowCount, fc = FixedColCount;
			int fh = FixedHeight, fw = FixedWidth;
			// scrollable cells, then frozen/fixed rows, then fixed columns, then the corner
			PaintRegion(g, e.ClipRectangle, new Rectangle(fw, fh, data.Width - fw, data.Height - fh), fr, _rows.Count, fc, _cols.Count);
			PaintRegion(g, e.ClipRectangle, new Rectangle(fw, 0, data.Width - fw, Math.Min(fh, data.Height)), 0, fr, fc, _cols.Count);
			PaintRegion(g, e.ClipRectangle, new Rectangle(0, fh, Math.Min(fw, data.Width), data.Height - fh), fr, _rows.Count, 0, fc);
			PaintRegion(g, e.ClipRectangle, new Rectangle(0, 0, Math.Min(fw, data.Width), Math.Min(fh, data.Height)), 0, fr, 0, fc);

			// Every FocusRect other than None draws the same dotted focus rectangle here, whereas
			// C1FlexGrid draws Heavy, Solid and its other settings differently.
			if (Focused && FocusRect != FocusRectEnum.None && _row >= _rows.Fixed && _col >= _cols.Fixed && _editor == null)
			{
				Rectangle rc = GetCellRectDisplay(_row, _col);
				if (rc.Width > 2 && rc.Height > 2)
				{
					rc.Width -= 1;
					rc.Height -= 1;
					ControlPaint.DrawFocusRectangle(g, rc);
				}
			}
			base.OnPaint(e);
		}

		private void PaintRegion(Graphics g, Rectangle clip, Rectangle area, int row1, int row2, int col1, int col2)
		{
			if (area.Width <= 0 || area.Height <= 0 || row1 >= row2 || col1 >= col2)
				return;
			Rectangle r = Rectangle.Intersect(area, clip);
			if (r.Width <= 0 || r.Height <= 0)
				return;
			System.Drawing.Drawing2D.GraphicsState state = g.Save();
			try
			{
				g.SetClip(r);
				int ry1 = RowAtYIn(r.Top, row1, row2);
				for (int row = ry1 < 0 ? row1 : ry1; row < row2; row++)
				{
					int h = _rowTop[row + 1] - _rowTop[row];
					if (h <= 0)
						continue;
					int y = _rowTop[row] - (row >= FixedRowCount ? _scrollY : 0);
					if (y >= r.Bottom)
						break;
					if (y + h <= r.Top)
						continue;
					for (int col = col1; col < col2; col++)
					{
						int w = ColWidthAt(col);
						if (w <= 0)
							continue;
						int x = _colLeft[col] - (col >= FixedColCount ? _scrollX : 0);
						if (x >= r.Right)
							break;
						if (x + w <= r.Left)
							continue;
						PaintCell(g, row, col, new Rectangle(x, y, w, h));
					}
				}
			}
			finally
			{
				g.Restore(state);
			}
		}

		private int RowAtYIn(int y, int row1, int row2)
		{
			int gy = row1 >= FixedRowCount ? y + _scrollY : y;
			int r = Find(_rowTop, row1, row2, gy);
			return r;
		}

		private void PaintCell(Graphics g, int row, int col, Rectangle bounds)
		{
			CellStyle style = GetCellStyleDisplay(row, col);
			bool isFixed = row < _rows.Fixed || col < _cols.Fixed;
			if (!isFixed && IsCellSelected(row, col))
			{
				CellStyle hl = _styles.Highlight;
				CellStyle merged = style.Resolve();
				merged.BackColor = hl.BackColor;
				merged.ForeColor = hl.ForeColor;
				style = merged;
			}
			else if (isFixed && row < _rows.Fixed && col >= _cols.Fixed && _col == col && _row >= _rows.Fixed && SelectionMode != SelectionModeEnum.ListBox)
			{
				style = _styles.SelectedColumnHeader;
			}
			else if (isFixed && col < _cols.Fixed && row >= _rows.Fixed && _row == row)
			{
				style = _styles.SelectedRowHeader;
			}
			string text = (row == _editRow && col == _editCol && _editor != null) ? string.Empty : GetDataDisplay(row, col);
			Image image = null;
			Node node = _rows._list[row]._node;
			if (node != null && col == _tree.Column)
				image = node.Image;
			OwnerDrawCellEventArgs e = new OwnerDrawCellEventArgs(this, g, row, col, bounds, style, text, image);
			if (DrawMode == DrawModeEnum.OwnerDraw && OwnerDrawCell != null)
			{
				// The handler gets the cell's own copy of its style: what it changes stays with this cell and does not repaint the grid.
				e.Style = style.Resolve();
				try
				{
					OwnerDrawCell(this, e);
				}
				catch (Exception ex)
				{
					System.Diagnostics.Trace.TraceWarning("C1FlexGrid.OwnerDrawCell: " + ex.Message);
				}
				if (e.Handled)
				{
					// The outline's glyph is the grid's own, also beside a node the handler drew.
					if (node != null && col == _tree.Column)
						DrawTreeGlyph(g, node, bounds);
					return;
				}
			}
			DrawCellParts(e, DrawCellFlags.All);
		}

		/// <summary>Draws parts of a cell: background, border, and content with tree, check box, glyphs.</summary>
		internal void DrawCellParts(OwnerDrawCellEventArgs e, DrawCellFlags flags)
		{
			CellStyle style = e.Style ?? _styles.Normal;
			Graphics g = e.Graphics;
			Rectangle bounds = e.Bounds;
			if ((flags & DrawCellFlags.Background) != 0)
				style.Render(g, bounds, null, null, DrawCellFlags.Background);
			if ((flags & DrawCellFlags.Border) != 0)
				style.Render(g, bounds, null, null, DrawCellFlags.Border);
			if ((flags & DrawCellFlags.Content) == 0)
				return;
			int row = e.Row, col = e.Col;
			Rectangle content = bounds;
			Node node = row >= 0 && row < _rows.Count ? _rows._list[row]._node : null;
			if (node != null && col == _tree.Column)
			{
				DrawTreeGlyph(g, node, content);
				int offset = (node.Level + 1) * _tree.Indent;
				content.X += offset;
				content.Width -= offset;
				if (node.Checked != CheckEnum.None)
				{
					DrawCheck(g, node.Checked, ref content);
				}
			}
			else
			{
				CheckEnum check = row >= 0 ? GetCellCheck(row, col) : CheckEnum.None;
				if (check != CheckEnum.None)
				{
					DrawCheck(g, check, ref content);
					if (ColumnType(col) == typeof(bool))
						return;
				}
			}
			if (row >= 0 && row < _rows.Fixed && col >= 0 && col < _cols.Count)
			{
				Column c = _cols._list[col];
				if (c.Sort != SortFlags.None && SortColumn == c)
				{
					Image arrow = _glyphs[(c.Sort & SortFlags.Descending) != 0 ? GlyphEnum.Descending : GlyphEnum.Ascending];
					g.DrawImage(arrow, content.Right - arrow.Width - 2, content.Y + (content.Height - arrow.Height) / 2, arrow.Width, arrow.Height);
					content.Width -= arrow.Width + 2;
				}
			}
			if (row >= _rows.Fixed && col >= 0 && IsButtonCell(col))
			{
				Rectangle btn = new Rectangle(content.Right - ButtonWidth, content.Y, ButtonWidth, content.Height);
				ControlPaint.DrawButton(g, btn, ButtonState.Normal);
				if (CellButtonImage != null)
					g.DrawImage(CellButtonImage, btn.X + (btn.Width - CellButtonImage.Width) / 2, btn.Y + (btn.Height - CellButtonImage.Height) / 2);
				else
					TextRenderer.DrawText(g, "...", Font, btn, SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
				content.Width -= ButtonWidth;
			}
			// The error text comes only from the GetCellErrorInfo and GetRowErrorInfo handlers;
			// unlike C1FlexGrid, a bound item implementing IDataErrorInfo is not asked for its
			// errors.
			if (ShowErrors && row >= _rows.Fixed && col >= _cols.Fixed)
			{
				GetErrorInfoEventArgs err = new GetErrorInfoEventArgs(row, col);
				GetCellErrorInfo?.Invoke(this, err);
				if (!string.IsNullOrEmpty(err.ErrorText))
				{
					Image img = _glyphs[GlyphEnum.ErrorInfo];
					g.DrawImage(img, content.Right - img.Width - 1, content.Y + (content.Height - img.Height) / 2, img.Width, img.Height);
					content.Width -= img.Width + 2;
				}
			}
			else if (ShowErrors && col < _cols.Fixed && row >= _rows.Fixed)
			{
				GetErrorInfoEventArgs err = new GetErrorInfoEventArgs(row, -1);
				GetRowErrorInfo?.Invoke(this, err);
				if (!string.IsNullOrEmpty(err.ErrorText))
				{
					Image img = _glyphs[GlyphEnum.ErrorInfo];
					g.DrawImage(img, content.X + 1, content.Y + (content.Height - img.Height) / 2, img.Width, img.Height);
				}
			}
			object value = row >= 0 ? GetData(row, col) : null;
			TextAlignEnum align = style.TextAlign;
			TextAlignEnum resolved = CellStyle.ResolveGeneral(align, value);
			CellStyle drawStyle = style;
			if (resolved != align)
			{
				drawStyle = style.Resolve();
				drawStyle.TextAlign = resolved;
			}
			drawStyle.Render(g, content, e.Text, e.Image, DrawCellFlags.Content);
		}

		/// <summary>Draws a node's expand or collapse symbol in its indent.</summary>
		private void DrawTreeGlyph(Graphics g, Node node, Rectangle content)
		{
			int indent = _tree.Indent;
			int bx = content.X + node.Level * indent;
			if (node.FirstChild != null && (_tree.Style & TreeStyleFlags.Symbols) != 0)
			{
				Image glyph = node._collapsed ? (_tree.NodeImageCollapsed ?? _glyphs[GlyphEnum.Collapsed]) : (_tree.NodeImageExpanded ?? _glyphs[GlyphEnum.Expanded]);
				if (glyph != null)
					g.DrawImage(glyph, bx + (indent - glyph.Width) / 2, content.Y + (content.Height - glyph.Height) / 2, glyph.Width, glyph.Height);
			}
		}

		private void DrawCheck(Graphics g, CheckEnum check, ref Rectangle content)
		{
			Image img = _glyphs[check == CheckEnum.Checked || check == CheckEnum.TSChecked ? GlyphEnum.Checked : check == CheckEnum.Grayed ? GlyphEnum.Grayed : GlyphEnum.Unchecked];
			if (img == null)
				return;
			g.DrawImage(img, content.X + 2, content.Y + (content.Height - img.Height) / 2, img.Width, img.Height);
			content.X += img.Width + 4;
			content.Width -= img.Width + 4;
		}

		private bool IsButtonCell(int col)
		{
			if (col < 0 || col >= _cols.Count)
				return false;
			// Only a ComboList of exactly "..." gives the cell a button; C1FlexGrid also shows the
			// button for "|...", keeping the cell text editable, which here becomes a drop-down
			// holding one item "...".
			return _cols._list[col].ComboList == "...";
		}

		private int ButtonWidth
		{
			get { return SystemInformation.VerticalScrollBarWidth; }
		}

		#endregion

		#region Mouse

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (!Focused && CanFocus)
				Focus();
			if (_editor != null)
				FinishEditing(false);
			BeforeMouseDownEventArgs args = new BeforeMouseDownEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta);
			BeforeMouseDown?.Invoke(this, args);
			bool cancelled = args.Cancel;
			if (!cancelled && e.Clicks > 1)
			{
				BeforeMouseDownEventArgs dbl = new BeforeMouseDownEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta);
				BeforeDoubleClick?.Invoke(this, dbl);
				if (!dbl.Cancel && e.Button == MouseButtons.Left)
					HandleDoubleClick(HitTest(e.X, e.Y));
				cancelled = true;
			}
			if (!cancelled)
				HandleMouseDown(e);
			base.OnMouseDown(e);
		}

		private void HandleMouseDown(MouseEventArgs e)
		{
			HitTestInfo hit = HitTest(e.X, e.Y);
			_downRow = hit.Row;
			_downCol = hit.Column;
			_downType = hit.Type;
			if (e.Button != MouseButtons.Left)
			{
				if (e.Button == MouseButtons.Right && hit.Row >= _rows.Fixed && hit.Column >= _cols.Fixed && !IsCellSelected(hit.Row, hit.Column))
					Select(hit.Row, hit.Column, false);
				return;
			}
			switch (hit.Type)
			{
				case HitTestTypeEnum.ColumnResize:
				{
					RowColEventArgs before = new RowColEventArgs(-1, hit.Column);
					BeforeResizeColumn?.Invoke(this, before);
					if (before.Cancel)
						return;
				}
					_resizeCol = hit.Column;
					_resizeStartX = e.X;
					_resizeStartWidth = _cols._list[hit.Column].WidthDisplay;
					Capture = true;
					return;
				case HitTestTypeEnum.OutlineTree:
				{
					Node node = _rows._list[hit.Row]._node;
					if (node != null && node.FirstChild != null)
						node.Collapsed = !node.Collapsed;
					return;
				}
				case HitTestTypeEnum.Checkbox:
					Select(hit.Row, hit.Column, false);
					ToggleCheck(hit.Row, hit.Column);
					return;
				case HitTestTypeEnum.EditButton:
					Select(hit.Row, hit.Column, false);
					CellButtonClick?.Invoke(this, new RowColEventArgs(hit.Row, hit.Column));
					return;
				case HitTestTypeEnum.RowResize:
				{
					RowColEventArgs before = new RowColEventArgs(hit.Row, -1);
					BeforeResizeRow?.Invoke(this, before);
					if (before.Cancel)
						return;
					_resizeRow = hit.Row;
					_resizeStartY = e.Y;
					_resizeStartHeight = _rows._list[hit.Row].HeightDisplay;
					Capture = true;
					return;
				}
				case HitTestTypeEnum.ColumnHeader:
					// A column header may be dragged to another position; the drag starts once the mouse moves.
					if ((AllowDragging == AllowDraggingEnum.Columns || AllowDragging == AllowDraggingEnum.Both)
						&& hit.Column >= _cols.Fixed && _cols._list[hit.Column].AllowDragging)
					{
						_dragCol = hit.Column;
						_dragStartX = e.X;
					}
					return;
				case HitTestTypeEnum.TopLeftCell:
					return;
				case HitTestTypeEnum.RowHeader:
				case HitTestTypeEnum.Cell:
				{
					int col = hit.Type == HitTestTypeEnum.RowHeader ? Math.Max(_cols.Fixed, _col) : hit.Column;
					if (col >= _cols.Count)
						col = _cols.Count - 1;
					bool shift = (ModifierKeys & Keys.Shift) != 0;
					bool ctrl = (ModifierKeys & Keys.Control) != 0;
					if (SelectionMode == SelectionModeEnum.ListBox)
					{
						if (ctrl)
						{
							_rows._list[hit.Row].Selected = !_rows._list[hit.Row].Selected;
						}
						else if (shift && _row >= _rows.Fixed)
						{
							int a = Math.Min(_row, hit.Row), b = Math.Max(_row, hit.Row);
							for (int i = _rows.Fixed; i < _rows.Count; i++)
								_rows._list[i].Selected = i >= a && i <= b;
						}
						else
						{
							for (int i = _rows.Fixed; i < _rows.Count; i++)
								_rows._list[i].Selected = i == hit.Row;
						}
						if (!shift)
							Select(hit.Row, col, false);
						return;
					}
					if (shift && _row >= 0)
						SetSelection(_row, _col, hit.Row, hit.Type == HitTestTypeEnum.RowHeader ? _cols.Count - 1 : col, false);
					else if (hit.Type == HitTestTypeEnum.RowHeader)
						SetSelection(hit.Row, col, hit.Row, _cols.Count - 1, false);
					else
						Select(hit.Row, col, false);
					_selecting = true;
					Capture = true;
					return;
				}
			}
		}

		private void HandleDoubleClick(HitTestInfo hit)
		{
			if (hit.Type == HitTestTypeEnum.ColumnResize)
			{
				// BeforeAutosizeColumn belongs to the user's double click only; AutoSizeCols called in code raises nothing.
				RowColEventArgs e = new RowColEventArgs(-1, hit.Column);
				BeforeAutosizeColumn?.Invoke(this, e);
				if (!e.Cancel)
					AutoSizeCol(hit.Column);
				return;
			}
			if (hit.Row < _rows.Fixed || hit.Column < _cols.Fixed)
				return;
			Node node = _rows._list[hit.Row]._node;
			if (node != null && hit.Column == _tree.Column && hit.Type == HitTestTypeEnum.Cell && !CanEdit(hit.Row, hit.Column))
			{
				if (node.FirstChild != null)
					node.Collapsed = !node.Collapsed;
				return;
			}
			if (hit.Type == HitTestTypeEnum.Cell)
				StartEditing(hit.Row, hit.Column);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (_resizeCol >= 0)
			{
				int w = Math.Max(0, _resizeStartWidth + e.X - _resizeStartX);
				_cols._list[_resizeCol].Width = w;
			}
			else if (_resizeRow >= 0)
			{
				_rows._list[_resizeRow].Height = Math.Max(0, _resizeStartHeight + e.Y - _resizeStartY);
			}
			else if (_dragCol >= 0 && (e.Button & MouseButtons.Left) != 0)
			{
				if (!_dragging && Math.Abs(e.X - _dragStartX) > SystemInformation.DragSize.Width / 2)
				{
					DragRowColEventArgs before = new DragRowColEventArgs(-1, _dragCol);
					BeforeDragColumn?.Invoke(this, before);
					if (before.Cancel)
						_dragCol = -1;
					else
					{
						_dragging = true;
						Capture = true;
						Cursor = Cursors.SizeWE;
					}
				}
			}
			else if (_selecting && (e.Button & MouseButtons.Left) != 0)
			{
				int row = RowAtY(Math.Max(0, Math.Min(e.Y, DataArea.Bottom - 1)));
				int col = ColAtX(Math.Max(0, Math.Min(e.X, DataArea.Right - 1)));
				if (row >= _rows.Fixed && col >= _cols.Fixed && (row != _rowSel || col != _colSel)
					&& SelectionMode != SelectionModeEnum.Cell && SelectionMode != SelectionModeEnum.Row && SelectionMode != SelectionModeEnum.Column)
				{
					SetSelection(_row, _col, row, _downType == HitTestTypeEnum.RowHeader ? _cols.Count - 1 : col, false);
					ShowCell(row, col);
				}
			}
			else
			{
				HitTestInfo hit = HitTest(e.X, e.Y);
				Cursor = hit.Type == HitTestTypeEnum.ColumnResize ? Cursors.VSplit : hit.Type == HitTestTypeEnum.RowResize ? Cursors.HSplit : Cursors.Default;
				TrackMouseCell(hit.Row, hit.Column);
			}
			base.OnMouseMove(e);
		}

		private void TrackMouseCell(int row, int col)
		{
			if (row == _mouseRow && col == _mouseCol)
				return;
			if (_mouseRow >= 0 && _mouseCol >= 0)
				MouseLeaveCell?.Invoke(this, new RowColEventArgs(_mouseRow, _mouseCol));
			_mouseRow = row;
			_mouseCol = col;
			if (row >= 0 && col >= 0)
				MouseEnterCell?.Invoke(this, new RowColEventArgs(row, col));
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			TrackMouseCell(-1, -1);
			base.OnMouseLeave(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (_resizeCol >= 0)
			{
				int col = _resizeCol;
				_resizeCol = -1;
				Capture = false;
				AfterResizeColumn?.Invoke(this, new RowColEventArgs(-1, col));
			}
			else if (_resizeRow >= 0)
			{
				int row = _resizeRow;
				_resizeRow = -1;
				Capture = false;
				AfterResizeRow?.Invoke(this, new RowColEventArgs(row, -1));
			}
			else if (_dragging)
			{
				// The column moves to the column under the mouse; AfterDragColumn always follows a started drag.
				int from = _dragCol;
				int to = ColAtX(Math.Max(0, Math.Min(e.X, DataArea.Right - 1)));
				if (to < _cols.Fixed)
					to = _cols.Fixed;
				if (to < 0 || to >= _cols.Count)
					to = from;
				_dragging = false;
				_dragCol = -1;
				Capture = false;
				Cursor = Cursors.Default;
				if (to != from)
					_cols.Move(from, to);
				AfterDragColumn?.Invoke(this, new DragRowColEventArgs(-1, from, to));
			}
			else if (e.Button == MouseButtons.Left && (_downType == HitTestTypeEnum.ColumnHeader) && _downCol >= 0)
			{
				HitTestInfo hit = HitTest(e.X, e.Y);
				if (hit.Type == HitTestTypeEnum.ColumnHeader && hit.Column == _downCol)
					SortByHeaderClick(_downCol);
			}
			if (_selecting)
			{
				_selecting = false;
				Capture = false;
				if (_row >= 0 && _col >= 0)
					ShowCell(_row, _col);
			}
			_downType = HitTestTypeEnum.None;
			_dragCol = -1;
			base.OnMouseUp(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			int lines = SystemInformation.MouseWheelScrollLines;
			if (lines <= 0)
				lines = 3;
			SetScroll(_scrollX, _scrollY - Math.Sign(e.Delta) * lines * _rows.DefaultSize);
			base.OnMouseWheel(e);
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

		private void ToggleCheck(int row, int col)
		{
			Node node = _rows._list[row]._node;
			if (node != null && col == _tree.Column && node.Checked != CheckEnum.None)
			{
				node.Checked = node.Checked == CheckEnum.Checked ? CheckEnum.Unchecked : CheckEnum.Checked;
				return;
			}
			if (!CanEdit(row, col))
				return;
			CheckEnum cur = GetCellCheck(row, col);
			CheckEnum next = cur == CheckEnum.Checked ? CheckEnum.Unchecked : CheckEnum.Checked;
			RowColEventArgs before = new RowColEventArgs(row, col);
			BeforeEdit?.Invoke(this, before);
			if (before.Cancel)
				return;
			ValidateEditEventArgs v = new ValidateEditEventArgs(row, col, next);
			ValidateEdit?.Invoke(this, v);
			if (v.Cancel)
				return;
			if (ColumnType(col) == typeof(bool) && !_checks.ContainsKey(CellKey(row, col)))
				SetDataEdit(row, col, next == CheckEnum.Checked, true);
			else
				SetCellCheck(row, col, next);
			AfterEdit?.Invoke(this, new RowColEventArgs(row, col));
		}

		#endregion

		#region Keyboard

		protected override bool IsInputKey(Keys keyData)
		{
			switch (keyData & Keys.KeyCode)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
				case Keys.PageUp:
				case Keys.PageDown:
				case Keys.Home:
				case Keys.End:
					return true;
				case Keys.Enter:
					return KeyActionEnter != KeyActionEnum.None;
				case Keys.Tab:
					return KeyActionTab != KeyActionEnum.None;
			}
			return base.IsInputKey(keyData);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Handled || _editor != null)
				return;
			int row = _row < _rows.Fixed ? _rows.Fixed : _row;
			int col = _col < _cols.Fixed ? _cols.Fixed : _col;
			int page = Math.Max(1, (DataArea.Height - FixedHeight) / Math.Max(1, _rows.DefaultSize));
			bool extend = e.Shift && SelectionMode != SelectionModeEnum.Cell && SelectionMode != SelectionModeEnum.ListBox;
			int target = -1, targetCol = col;
			switch (e.KeyCode)
			{
				case Keys.Up:
					target = NextShownRow(row, -1, 1);
					break;
				case Keys.Down:
					target = NextShownRow(row, 1, 1);
					break;
				case Keys.PageUp:
					target = NextShownRow(row, -1, page);
					break;
				case Keys.PageDown:
					target = NextShownRow(row, 1, page);
					break;
				case Keys.Home:
					if (e.Control)
						target = NextShownRow(_rows.Fixed - 1, 1, 1);
					else
					{
						target = row;
						targetCol = NextVisibleCol(_cols.Fixed - 1, 1);
					}
					break;
				case Keys.End:
					if (e.Control)
						target = NextShownRow(_rows.Count, -1, 1);
					else
					{
						target = row;
						targetCol = NextVisibleCol(_cols.Count, -1);
					}
					break;
				case Keys.Left:
				{
					Node node = row < _rows.Count ? _rows._list[row]._node : null;
					if (node != null && col == _tree.Column && !node._collapsed && node.FirstChild != null)
					{
						node.Collapsed = true;
						e.Handled = true;
						return;
					}
					target = row;
					targetCol = NextVisibleCol(col, -1);
					break;
				}
				case Keys.Right:
				{
					Node node = row < _rows.Count ? _rows._list[row]._node : null;
					if (node != null && col == _tree.Column && node._collapsed)
					{
						node.Collapsed = false;
						e.Handled = true;
						return;
					}
					target = row;
					targetCol = NextVisibleCol(col, 1);
					break;
				}
				case Keys.Add:
				case Keys.Subtract:
				{
					Node node = row < _rows.Count ? _rows._list[row]._node : null;
					if (node != null)
					{
						node.Collapsed = e.KeyCode == Keys.Subtract;
						e.Handled = true;
					}
					return;
				}
				case Keys.Enter:
					if (KeyActionEnter == KeyActionEnum.MoveDown)
						target = NextShownRow(row, 1, 1);
					else if (KeyActionEnter == KeyActionEnum.MoveAcross)
					{
						target = row;
						targetCol = NextVisibleCol(col, 1);
					}
					break;
				case Keys.Tab:
					if (KeyActionTab != KeyActionEnum.None)
					{
						target = row;
						targetCol = NextVisibleCol(col, e.Shift ? -1 : 1);
						extend = false;
					}
					break;
				case Keys.F2:
					StartEditing(row, col);
					e.Handled = true;
					return;
				case Keys.Escape:
					if (_list != null)
						CancelNew(row - _rows.Fixed);
					return;
				case Keys.Space:
					if (GetCellCheck(row, col) != CheckEnum.None)
					{
						ToggleCheck(row, col);
						e.Handled = true;
					}
					return;
				case Keys.C:
				case Keys.Insert:
					if (e.Control && ClipboardCopyMode != ClipboardCopyModeEnum.None)
					{
						CopySelection();
						e.Handled = true;
					}
					return;
				default:
					return;
			}
			if (target < 0 || targetCol < 0)
				return;
			e.Handled = true;
			if (extend)
				SetSelection(_row, _col, target, targetCol, false);
			else
				Select(target, targetCol, false);
			ShowCell(target, targetCol);
			if (SelectionMode == SelectionModeEnum.ListBox)
			{
				for (int i = _rows.Fixed; i < _rows.Count; i++)
					_rows._list[i].Selected = i == target;
			}
		}

		private int NextShownRow(int row, int dir, int steps)
		{
			EnsureLayout();
			int result = -1;
			int r = row;
			while (steps > 0)
			{
				r += dir;
				if (r < _rows.Fixed || r >= _rows.Count)
					break;
				if (_rowTop[r + 1] > _rowTop[r])
				{
					result = r;
					steps--;
				}
			}
			if (result < 0 && row >= _rows.Fixed && row < _rows.Count)
				result = row;
			return result;
		}

		private int NextVisibleCol(int col, int dir)
		{
			int c = col + dir;
			while (c >= _cols.Fixed && c < _cols.Count)
			{
				if (_cols._list[c].Visible)
					return c;
				c += dir;
			}
			return col >= _cols.Fixed && col < _cols.Count ? col : -1;
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (e.Handled || _editor != null || char.IsControl(e.KeyChar))
				return;
			if (_row < _rows.Fixed || _col < _cols.Fixed)
				return;
			if ((EditOptions & EditFlags.Keyboard) != 0 && CanEdit(_row, _col))
			{
				if (StartEditing(_row, _col) && _textEditor != null && _editor == _textEditor)
				{
					_textEditor.Text = e.KeyChar.ToString();
					_textEditor.SelectionStart = _textEditor.Text.Length;
				}
				e.Handled = true;
				return;
			}
			if (AutoSearch != AutoSearchEnum.None)
			{
				// The pause that starts a new search is fixed at 1.5 seconds here, whereas
				// C1FlexGrid takes it from its AutoSearchDelay property.
				if ((DateTime.Now - _searchTime).TotalSeconds > 1.5)
					_searchText = string.Empty;
				_searchTime = DateTime.Now;
				_searchText += e.KeyChar;
				int start = AutoSearch == AutoSearchEnum.FromTop ? _rows.Fixed : _row;
				int found = FindRow(_searchText, start, _col, false, false, true);
				if (found >= 0)
					Select(found, _col);
				e.Handled = true;
			}
		}

		/// <summary>Copies the selection to the clipboard as tab-separated text.</summary>
		private void CopySelection()
		{
			CellRange sel = Selection;
			if (!sel.IsValid)
				return;
			bool colHeaders = ClipboardCopyMode == ClipboardCopyModeEnum.DataAndColumnHeaders || ClipboardCopyMode == ClipboardCopyModeEnum.DataAndAllHeaders;
			bool rowHeaders = ClipboardCopyMode == ClipboardCopyModeEnum.DataAndRowHeaders || ClipboardCopyMode == ClipboardCopyModeEnum.DataAndAllHeaders;
			StringBuilder sb = new StringBuilder();
			List<int> rowsToCopy = new List<int>();
			if (colHeaders)
			{
				for (int r = 0; r < _rows.Fixed; r++)
					rowsToCopy.Add(r);
			}
			for (int r = sel.TopRow; r <= sel.BottomRow; r++)
			{
				if (RowHeightAt(r) > 0)
					rowsToCopy.Add(r);
			}
			foreach (int r in rowsToCopy)
			{
				bool first = true;
				if (rowHeaders)
				{
					for (int c = 0; c < _cols.Fixed; c++)
					{
						if (!first)
							sb.Append('\t');
						sb.Append(GetDataDisplay(r, c));
						first = false;
					}
				}
				for (int c = sel.LeftCol; c <= sel.RightCol; c++)
				{
					if (!_cols._list[c].Visible)
						continue;
					if (!first)
						sb.Append('\t');
					sb.Append(GetDataDisplay(r, c));
					first = false;
				}
				sb.Append("\r\n");
			}
			try
			{
				Clipboard.SetText(sb.ToString());
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceWarning("C1FlexGrid clipboard: " + ex.Message);
			}
		}

		#endregion

		#region Editing

		/// <summary>The active editor control while a cell is edited, otherwise null.</summary>
		public Control Editor
		{
			get { return _editor; }
			set
			{
				if (_editor != null && value != null && value != _editor)
				{
					_editor.Visible = false;
					DetachEditor(_editor);
					_editor = value;
					AttachEditor(value);
					PositionEditor();
					value.Visible = true;
					value.Focus();
				}
				else if (_editor == null)
				{
					_externalEditor = value;
				}
			}
		}

		private bool CanEdit(int row, int col)
		{
			if (!AllowEditing || row < _rows.Fixed || col < _cols.Fixed || row >= _rows.Count || col >= _cols.Count)
				return false;
			if (!_cols._list[col].AllowEditing || !_rows._list[row].AllowEditing)
				return false;
			PropertyDescriptor pd = PropertyOf(col);
			if (pd != null && pd.IsReadOnly)
				return false;
			return true;
		}

		public bool StartEditing()
		{
			return StartEditing(_row, _col);
		}

		/// <summary>
		/// Opens the editor on a cell: the column's own Editor control, a drop-down for a
		/// ComboList, or a text box. BeforeEdit and StartEdit can cancel; SetupEditor lets the
		/// program adjust the editor before it shows.
		/// </summary>
		public bool StartEditing(int row, int col)
		{
			if (_editor != null)
			{
				if (row == _editRow && col == _editCol)
					return true;
				if (!FinishEditing(false))
					return false;
			}
			if (!CanEdit(row, col))
				return false;
			if (ColumnType(col) == typeof(bool))
			{
				ToggleCheck(row, col);
				return false;
			}
			RowColEventArgs before = new RowColEventArgs(row, col);
			BeforeEdit?.Invoke(this, before);
			if (before.Cancel)
				return false;
			if (row != _row || col != _col)
				Select(row, col, true);
			else
				ShowCell(row, col);
			RowColEventArgs start = new RowColEventArgs(row, col);
			StartEdit?.Invoke(this, start);
			if (start.Cancel)
				return false;

			Column column = _cols._list[col];
			Control editor = _externalEditor ?? column.Editor;
			_externalEditor = null;
			string text = GetDataDisplay(row, col);
			string comboList = column.ComboList;
			CellStyle cs = GetCellStyleDisplay(row, col);
			if (editor == null && !string.IsNullOrEmpty(comboList) && comboList != "...")
			{
				if (_comboEditor == null)
				{
					_comboEditor = new ComboBox();
					_comboEditor.Visible = false;
					Controls.Add(_comboEditor);
				}
				bool editable = comboList.StartsWith("|", StringComparison.Ordinal);
				_comboEditor.DropDownStyle = editable ? ComboBoxStyle.DropDown : ComboBoxStyle.DropDownList;
				_comboEditor.Items.Clear();
				foreach (string item in comboList.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
					_comboEditor.Items.Add(item);
				if (editable)
					_comboEditor.Text = text;
				else
					_comboEditor.SelectedIndex = _comboEditor.Items.IndexOf(text);
				editor = _comboEditor;
			}
			else if (editor == null)
			{
				if (_textEditor == null)
				{
					_textEditor = new TextBox();
					_textEditor.BorderStyle = System.Windows.Forms.BorderStyle.None;
					_textEditor.Visible = false;
					Controls.Add(_textEditor);
				}
				_textEditor.Multiline = cs.WordWrap;
				_textEditor.Text = text;
				_textEditor.SelectAll();
				editor = _textEditor;
			}
			else
			{
				editor.Text = text;
				if (editor.Parent != this)
					Controls.Add(editor);
			}
			editor.Font = cs.Font;
			editor.BackColor = _styles.Editor.BackColor;
			editor.ForeColor = _styles.Editor.ForeColor;
			_editRow = row;
			_editCol = col;
			_editor = editor;
			AttachEditor(editor);
			SetupEditor?.Invoke(this, new RowColEventArgs(row, col));
			_editText = editor.Text;
			PositionEditor();
			editor.Visible = true;
			editor.BringToFront();
			editor.Focus();
			InvalidateCell(row, col);
			return true;
		}

		private void AttachEditor(Control editor)
		{
			editor.KeyDown += OnEditorKeyDown;
			editor.Leave += OnEditorLeave;
			editor.TextChanged += OnEditorTextChanged;
			ComboBox cb = editor as ComboBox;
			if (cb != null)
			{
				cb.DropDown += OnComboDropDown;
				cb.DropDownClosed += OnComboCloseUp;
			}
		}

		private void DetachEditor(Control editor)
		{
			editor.KeyDown -= OnEditorKeyDown;
			editor.Leave -= OnEditorLeave;
			editor.TextChanged -= OnEditorTextChanged;
			ComboBox cb = editor as ComboBox;
			if (cb != null)
			{
				cb.DropDown -= OnComboDropDown;
				cb.DropDownClosed -= OnComboCloseUp;
			}
		}

		private void OnComboDropDown(object sender, EventArgs e)
		{
			ComboDropDown?.Invoke(this, new RowColEventArgs(_editRow, _editCol));
		}

		private void OnComboCloseUp(object sender, EventArgs e)
		{
			ComboCloseUp?.Invoke(this, new RowColEventArgs(_editRow, _editCol));
		}

		private void OnEditorTextChanged(object sender, EventArgs e)
		{
			ChangeEdit?.Invoke(this, EventArgs.Empty);
		}

		private void OnEditorKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				FinishEditing(true);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Enter && !(sender is TextBox && ((TextBox)sender).Multiline && e.Shift))
			{
				int row = _editRow, col = _editCol;
				if (FinishEditing(false) && KeyActionEnter == KeyActionEnum.MoveDown)
				{
					int next = NextShownRow(row, 1, 1);
					if (next >= 0)
						Select(next, col);
				}
				e.Handled = true;
				e.SuppressKeyPress = true;
			}
			else if (e.KeyCode == Keys.Tab)
			{
				FinishEditing(false);
				e.Handled = true;
			}
			else if ((e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) && !(sender is ComboBox) && !(sender is TextBox && ((TextBox)sender).Multiline))
			{
				int row = _editRow, col = _editCol;
				if (FinishEditing(false))
				{
					int next = NextShownRow(row, e.KeyCode == Keys.Up ? -1 : 1, 1);
					if (next >= 0)
						Select(next, col);
				}
				e.Handled = true;
			}
		}

		private void OnEditorLeave(object sender, EventArgs e)
		{
			if (!_finishing)
				FinishEditing(false);
		}

		private void PositionEditor()
		{
			if (_editor == null)
				return;
			Rectangle rc = GetCellRectDisplay(_editRow, _editCol);
			if (rc.Width <= 0 || rc.Height <= 0)
			{
				_editor.Bounds = new Rectangle(-1000, -1000, 10, 10);
				return;
			}
			rc.Width -= 1;
			rc.Height -= 1;
			if (_editor is ComboBox)
				_editor.Bounds = new Rectangle(rc.X, rc.Y, rc.Width, Math.Max(rc.Height, _editor.PreferredSize.Height));
			else if (_editor is TextBox && !((TextBox)_editor).Multiline)
				_editor.Bounds = new Rectangle(rc.X + 2, rc.Y + Math.Max(0, (rc.Height - _editor.PreferredSize.Height) / 2), rc.Width - 2, Math.Min(rc.Height, _editor.PreferredSize.Height));
			else
				_editor.Bounds = rc;
		}

		public bool FinishEditing()
		{
			return FinishEditing(false);
		}

		/// <summary>
		/// Closes the editor. Unless cancelled, ValidateEdit may refuse the value (the editor
		/// stays open), then SetDataEdit writes it if its text was changed and AfterEdit follows.
		/// </summary>
		public bool FinishEditing(bool cancel)
		{
			if (_editor == null || _finishing)
				return true;
			_finishing = true;
			try
			{
				int row = _editRow, col = _editCol;
				Control editor = _editor;
				if (!cancel)
				{
					ValidateEditEventArgs v = new ValidateEditEventArgs(row, col, CheckEnum.None);
					ValidateEdit?.Invoke(this, v);
					if (v.Cancel)
					{
						editor.Focus();
						return false;
					}
					object value = editor.Text;
					ComboBox cb = editor as ComboBox;
					if (cb != null && cb.DropDownStyle == ComboBoxStyle.DropDownList)
						value = cb.SelectedItem != null ? cb.SelectedItem.ToString() : cb.Text;
					if (row >= 0 && row < _rows.Count && col >= 0 && col < _cols.Count && editor.Text != _editText)
					{
						try
						{
							SetDataEdit(row, col, value, true);
						}
						catch (Exception ex)
						{
							RaiseGridError(row, col, ex);
						}
					}
				}
				CloseEditor();
				if (!cancel)
					AfterEdit?.Invoke(this, new RowColEventArgs(row, col));
				LeaveEdit?.Invoke(this, new RowColEventArgs(row, col));
				return true;
			}
			finally
			{
				_finishing = false;
			}
		}

		private void CloseEditor()
		{
			Control editor = _editor;
			int row = _editRow, col = _editCol;
			_editor = null;
			_editRow = -1;
			_editCol = -1;
			if (editor == null)
				return;
			DetachEditor(editor);
			bool hadFocus = editor.ContainsFocus;
			editor.Visible = false;
			if (hadFocus && CanFocus)
				Focus();
			InvalidateCell(row, col);
		}

		#endregion

		#region Style info

		/// <summary>
		/// Writes only BackColor, ForeColor, Format and TextAlign, although ApplyStyleInfo also
		/// reads Font, WordWrap and Border; reading StyleInfo and setting it back therefore drops
		/// those three, whereas C1FlexGrid's StyleInfo lists every element a style sets.
		/// </summary>
		private string BuildStyleInfo()
		{
			StringBuilder sb = new StringBuilder();
			foreach (CellStyle s in _styles)
			{
				sb.Append(s.Name).Append('{');
				sb.Append("BackColor:").Append(ColorTranslator.ToHtml(s.BackColor)).Append(';');
				sb.Append("ForeColor:").Append(ColorTranslator.ToHtml(s.ForeColor)).Append(';');
				if (!string.IsNullOrEmpty(s.Format))
					sb.Append("Format:").Append(s.Format).Append(';');
				sb.Append("TextAlign:").Append(s.TextAlign).Append(';');
				sb.Append('}');
			}
			return sb.ToString();
		}

		private void ApplyStyleInfo(string info)
		{
			int pos = 0;
			while (pos < info.Length)
			{
				int open = info.IndexOf('{', pos);
				if (open < 0)
					break;
				int close = info.IndexOf('}', open);
				if (close < 0)
					break;
				string name = info.Substring(pos, open - pos).Trim();
				string body = info.Substring(open + 1, close - open - 1);
				pos = close + 1;
				if (name.Length == 0)
					continue;
				CellStyle s = _styles[name] ?? _styles.Add(name);
				foreach (string part in body.Split(';'))
				{
					int colon = part.IndexOf(':');
					if (colon <= 0)
						continue;
					string key = part.Substring(0, colon).Trim();
					string val = part.Substring(colon + 1).Trim();
					try
					{
						switch (key)
						{
							case "BackColor":
								s.BackColor = ParseColor(val);
								break;
							case "ForeColor":
								s.ForeColor = ParseColor(val);
								break;
							case "Format":
								s.Format = val;
								break;
							case "TextAlign":
								s.TextAlign = (TextAlignEnum)Enum.Parse(typeof(TextAlignEnum), val, true);
								break;
							case "WordWrap":
								s.WordWrap = string.Equals(val, "true", StringComparison.OrdinalIgnoreCase);
								break;
							case "Font":
								s.Font = (Font)new FontConverter().ConvertFromInvariantString(val);
								break;
							case "Border":
							{
								string[] b = val.Split(',');
								if (b.Length > 0)
									s.Border.Style = (BorderStyleEnum)Enum.Parse(typeof(BorderStyleEnum), b[0], true);
								if (b.Length > 1)
									s.Border.Width = int.Parse(b[1], CultureInfo.InvariantCulture);
								if (b.Length > 2)
									s.Border.Color = ParseColor(b[2]);
								break;
							}
						}
					}
					catch (Exception)
					{
						// a value this stand-in does not understand keeps the style as it is
					}
				}
			}
			Invalidate();
		}

		private static Color ParseColor(string val)
		{
			string[] rgb = val.Split(',');
			if (rgb.Length == 3)
				return Color.FromArgb(int.Parse(rgb[0], CultureInfo.InvariantCulture), int.Parse(rgb[1], CultureInfo.InvariantCulture), int.Parse(rgb[2], CultureInfo.InvariantCulture));
			return ColorTranslator.FromHtml(val);
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Unbind();
				if (_textEditor != null)
					_textEditor.Dispose();
				if (_comboEditor != null)
					_comboEditor.Dispose();
			}
			base.Dispose(disposing);
		}
	}

	/// <summary>The grid control as the program places it on forms.</summary>
	public class C1FlexGrid : C1FlexGridBase
	{
		public C1FlexGrid()
		{
		}
	}

	/// <summary>Reads the IsNew flag of a DataRowView without a hard reference in every call site.</summary>
	internal sealed class DataRowViewLike
	{
		private readonly System.Data.DataRowView _view;

		private DataRowViewLike(System.Data.DataRowView view)
		{
			_view = view;
		}

		public static DataRowViewLike From(object item)
		{
			System.Data.DataRowView v = item as System.Data.DataRowView;
			return v == null ? null : new DataRowViewLike(v);
		}

		public bool IsNew
		{
			get { return _view.IsNew; }
		}
	}
}
