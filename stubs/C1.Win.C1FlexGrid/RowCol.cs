// Stand-in for ComponentOne C1FlexGrid (C1.Win.C1FlexGrid.RowCol, Row, Column, RowCollection,
// ColumnCollection): the rows and columns of the grid's cell model, with sizes, styles, sort
// state, tree nodes and the link of each row to its bound data item. Only the members the
// program calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
	/// <summary>What rows and columns have in common.</summary>
	public abstract class RowCol
	{
		internal C1FlexGridBase _grid;
		private CellStyle _style;
		private CellStyle _styleFixed;
		private bool _visible = true;
		private bool _allowEditing = true;
		private bool _selected;
		private Type _dataType;
		private string _comboList;
		private Control _editor;

		internal RowCol(C1FlexGridBase grid)
		{
			_grid = grid;
		}

		public C1FlexGridBase Grid
		{
			get { return _grid; }
		}

		/// <summary>Position in its collection, or -1 when removed.</summary>
		public abstract int Index { get; }

		/// <summary>Same as Index; -1 once the row or column has left the grid.</summary>
		public int SafeIndex
		{
			get { return _grid == null ? -1 : Index; }
		}

		public object UserData { get; set; }

		/// <summary>Own style of the row or column, null when it has none.</summary>
		public CellStyle Style
		{
			get { return _style; }
			set
			{
				_style = value;
				Invalidate();
			}
		}

		/// <summary>Own style, created (based on Normal) on first use.</summary>
		public CellStyle StyleNew
		{
			get
			{
				if (_style == null && _grid != null)
				{
					_style = new CellStyle(null, _grid.Styles.Normal);
					_style.Owner = _grid.Styles;
				}
				return _style;
			}
		}

		/// <summary>The style the cells of this row or column are drawn with (own style or Normal).</summary>
		public CellStyle StyleDisplay
		{
			get { return _style ?? (_grid != null ? _grid.Styles.Normal : null); }
		}

		public CellStyle StyleFixed
		{
			get { return _styleFixed; }
			set
			{
				_styleFixed = value;
				Invalidate();
			}
		}

		public CellStyle StyleFixedNew
		{
			get
			{
				if (_styleFixed == null && _grid != null)
				{
					_styleFixed = new CellStyle(null, _grid.Styles.Fixed);
					_styleFixed.Owner = _grid.Styles;
				}
				return _styleFixed;
			}
		}

		public CellStyle StyleFixedDisplay
		{
			get { return _styleFixed ?? (_grid != null ? _grid.Styles.Fixed : null); }
		}

		public bool Visible
		{
			get { return _visible; }
			set
			{
				if (_visible == value)
					return;
				_visible = value;
				if (_grid != null)
					_grid.OnLayoutChanged();
			}
		}

		public bool AllowEditing
		{
			get { return _allowEditing; }
			set { _allowEditing = value; }
		}

		/// <summary>Selection flag: the rows of the selection, or in ListBox mode the rows picked one by one.</summary>
		public bool Selected
		{
			get { return _selected; }
			set
			{
				if (_selected == value)
					return;
				_selected = value;
				Invalidate();
			}
		}

		/// <summary>Type the values of the column are converted to when edited.</summary>
		public Type DataType
		{
			get { return _dataType; }
			set { _dataType = value; }
		}

		/// <summary>"a|b|c" turns the editor into a drop-down list; "..." shows a cell button.</summary>
		public string ComboList
		{
			get { return _comboList; }
			set { _comboList = value; }
		}

		/// <summary>External control used to edit the cells, or null for the built-in editor.</summary>
		public Control Editor
		{
			get { return _editor; }
			set { _editor = value; }
		}

		public string Format
		{
			get { return StyleDisplay == null ? string.Empty : StyleDisplay.Format; }
			set { StyleNew.Format = value; }
		}

		public TextAlignEnum TextAlign
		{
			get { return StyleDisplay == null ? TextAlignEnum.GeneralCenter : StyleDisplay.TextAlign; }
			set { StyleNew.TextAlign = value; }
		}

		public TextAlignEnum TextAlignFixed
		{
			get { return StyleFixedDisplay == null ? TextAlignEnum.LeftCenter : StyleFixedDisplay.TextAlign; }
			set { StyleFixedNew.TextAlign = value; }
		}

		internal abstract void Invalidate();
	}

	/// <summary>A grid row.</summary>
	public class Row : RowCol
	{
		private int _height = -1;
		internal Dictionary<Column, object> _data;
		internal Dictionary<Column, CellStyle> _cellStyles;
		internal Node _node;
		internal int _dataIndex = -1;
		internal int _index = -1;

		internal Row(C1FlexGridBase grid) : base(grid)
		{
		}

		public override int Index
		{
			get { return _grid == null ? -1 : _grid.Rows.IndexOfRow(this); }
		}

		/// <summary>Height in pixels; -1 means Rows.DefaultSize.</summary>
		public int Height
		{
			get { return _height; }
			set
			{
				_height = value;
				if (_grid != null)
					_grid.OnLayoutChanged();
			}
		}

		public int HeightDisplay
		{
			get
			{
				if (!Visible || (_grid != null && !_grid.IsRowShown(this)))
					return 0;
				return _height >= 0 ? _height : (_grid != null ? _grid.Rows.DefaultSize : 18);
			}
			set { Height = value; }
		}

		/// <summary>Top of the row in grid coordinates (not scrolled).</summary>
		public int Top
		{
			get { return _grid == null ? 0 : _grid.RowTop(Index); }
		}

		public int Bottom
		{
			get { return Top + HeightDisplay; }
		}

		public bool IsNode
		{
			get { return _node != null; }
			set
			{
				if (value && _node == null)
					_node = new Node(this, 0);
				else if (!value)
					_node = null;
				if (_grid != null)
					_grid.OnLayoutChanged();
			}
		}

		/// <summary>The tree node of this row, or null when it is no node.</summary>
		public Node Node
		{
			get { return _node; }
		}

		/// <summary>Index of the bound list item the row shows, or -1 when it shows none.</summary>
		public int DataIndex
		{
			get { return _grid == null ? -1 : _grid.RowDataIndex(this); }
		}

		/// <summary>The bound list item the row shows, or null.</summary>
		public object DataSource
		{
			get { return _grid == null ? null : _grid.RowDataItem(this); }
		}

		/// <summary>True for the "new row" template row at the end of an AllowAddNew grid.</summary>
		public bool IsNew
		{
			get { return _grid != null && _grid.IsNewRow(this); }
		}

		public object this[int col]
		{
			get { return _grid.GetData(Index, col); }
			set { _grid.SetData(Index, col, value); }
		}

		public object this[string colName]
		{
			get { return _grid.GetData(Index, _grid.Cols.IndexOf(colName)); }
			set { _grid.SetData(Index, _grid.Cols.IndexOf(colName), value); }
		}

		internal override void Invalidate()
		{
			if (_grid != null)
				_grid.Invalidate();
		}
	}

	/// <summary>A grid column.</summary>
	public class Column : RowCol
	{
		private int _width = -1;
		private string _name = string.Empty;
		private string _caption;
		private SortFlags _sort;
		private bool _allowSorting = true;
		private bool _allowResizing = true;
		private bool _allowDragging = true;

		internal Column(C1FlexGridBase grid) : base(grid)
		{
		}

		public override int Index
		{
			get { return _grid == null ? -1 : _grid.Cols.IndexOfColumn(this); }
		}

		public string Name
		{
			get { return _name; }
			set { _name = value ?? string.Empty; }
		}

		/// <summary>Header text: the text of the first fixed row.</summary>
		public string Caption
		{
			get { return _caption ?? _name; }
			set
			{
				_caption = value;
				Invalidate();
			}
		}

		/// <summary>Width in pixels; -1 means Cols.DefaultSize.</summary>
		public int Width
		{
			get { return _width; }
			set
			{
				_width = value;
				if (_grid != null)
					_grid.OnLayoutChanged();
			}
		}

		public int WidthDisplay
		{
			get
			{
				if (!Visible)
					return 0;
				return _width >= 0 ? _width : (_grid != null ? _grid.Cols.DefaultSize : 75);
			}
			set { Width = value; }
		}

		/// <summary>Left edge in grid coordinates (not scrolled).</summary>
		public int Left
		{
			get { return _grid == null ? 0 : _grid.ColLeft(Index); }
		}

		public int Right
		{
			get { return Left + WidthDisplay; }
		}

		/// <summary>Sort direction shown for the column.</summary>
		public SortFlags Sort
		{
			get { return _sort; }
			set
			{
				_sort = value;
				Invalidate();
			}
		}

		public bool AllowSorting
		{
			get { return _allowSorting; }
			set { _allowSorting = value; }
		}

		public bool AllowResizing
		{
			get { return _allowResizing; }
			set { _allowResizing = value; }
		}

		public bool AllowDragging
		{
			get { return _allowDragging; }
			set { _allowDragging = value; }
		}

		public object this[int row]
		{
			get { return _grid.GetData(row, Index); }
			set { _grid.SetData(row, Index, value); }
		}

		/// <summary>Moves the column to another position.</summary>
		public void Move(int index)
		{
			if (_grid != null)
				_grid.Cols.Move(Index, index);
		}

		internal override void Invalidate()
		{
			if (_grid != null)
				_grid.Invalidate();
		}
	}

	/// <summary>The grid's rows; the first Fixed rows are headers, the next Frozen stay in view.</summary>
	public class RowCollection : IEnumerable
	{
		private readonly C1FlexGridBase _grid;
		internal readonly List<Row> _list = new List<Row>();
		private int _fixed = 1;
		private int _frozen;
		private int _defaultSize = 18;
		private bool _indexDirty = true;

		internal RowCollection(C1FlexGridBase grid)
		{
			_grid = grid;
		}

		/// <summary>Number of rows. Growing adds empty rows, shrinking removes rows from the end.</summary>
		public int Count
		{
			get { return _list.Count; }
			set
			{
				if (value < 0)
					value = 0;
				if (value == _list.Count)
					return;
				if (_grid.IsBound && value != _list.Count)
				{
					// Data rows of a bound grid follow the data source; only fixed rows can be set.
					_grid.SetBoundRowCount(value);
					return;
				}
				SetCountInternal(value);
				_grid.OnRowsChanged();
			}
		}

		internal void SetCountInternal(int value)
		{
			while (_list.Count < value)
				_list.Add(new Row(_grid));
			if (_list.Count > value)
			{
				for (int i = value; i < _list.Count; i++)
					_list[i]._grid = null;
				_list.RemoveRange(value, _list.Count - value);
			}
			_indexDirty = true;
		}

		public int Fixed
		{
			get { return _fixed; }
			set
			{
				if (value < 0)
					value = 0;
				_fixed = value;
				if (_list.Count < value)
					SetCountInternal(value);
				_grid.OnRowsChanged();
			}
		}

		public int Frozen
		{
			get { return _frozen; }
			set
			{
				_frozen = Math.Max(0, value);
				_grid.OnLayoutChanged();
			}
		}

		/// <summary>Height of rows without an own height, in pixels.</summary>
		public int DefaultSize
		{
			get { return _defaultSize; }
			set
			{
				_defaultSize = Math.Max(1, value);
				_grid.OnLayoutChanged();
			}
		}

		public int MinSize { get; set; }

		public int MaxSize { get; set; }

		/// <summary>Fixed row that shows the sort glyphs of the columns.</summary>
		public int GlyphRow { get; set; }

		public Row this[int index]
		{
			get { return _list[index]; }
		}

		/// <summary>Rows whose Selected flag is set.</summary>
		public IList<Row> Selected
		{
			get
			{
				List<Row> sel = new List<Row>();
				foreach (Row r in _list)
				{
					if (r.Selected)
						sel.Add(r);
				}
				return sel;
			}
		}

		public Row Add()
		{
			return Insert(_list.Count);
		}

		public Row Insert(int index)
		{
			Row r = new Row(_grid);
			_list.Insert(index, r);
			_indexDirty = true;
			_grid.OnRowsChanged();
			return r;
		}

		/// <summary>Adds a row at the end that is a tree node of the given level.</summary>
		public Node AddNode(int level)
		{
			return InsertNode(_list.Count, level);
		}

		public Node InsertNode(int index, int level)
		{
			Row r = new Row(_grid);
			r._node = new Node(r, level);
			_list.Insert(index, r);
			_indexDirty = true;
			_grid.OnRowsChanged();
			return r._node;
		}

		public void Remove(int index)
		{
			Row r = _list[index];
			_list.RemoveAt(index);
			r._grid = null;
			_indexDirty = true;
			_grid.OnRowsChanged();
		}

		public void Remove(Row row)
		{
			int i = IndexOfRow(row);
			if (i >= 0)
				Remove(i);
		}

		public void RemoveRange(int index, int count)
		{
			for (int i = index; i < index + count && i < _list.Count; i++)
				_list[i]._grid = null;
			_list.RemoveRange(index, Math.Min(count, _list.Count - index));
			_indexDirty = true;
			_grid.OnRowsChanged();
		}

		public void Move(int indexOld, int indexNew)
		{
			if (indexOld == indexNew)
				return;
			Row r = _list[indexOld];
			_list.RemoveAt(indexOld);
			_list.Insert(Math.Min(indexNew, _list.Count), r);
			_indexDirty = true;
			_grid.OnRowsChanged();
		}

		internal void MarkDirty()
		{
			_indexDirty = true;
		}

		internal int IndexOfRow(Row row)
		{
			if (_indexDirty)
			{
				for (int i = 0; i < _list.Count; i++)
					_list[i]._index = i;
				_indexDirty = false;
			}
			int idx = row._index;
			if (idx >= 0 && idx < _list.Count && ReferenceEquals(_list[idx], row))
				return idx;
			return _list.IndexOf(row);
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}

	/// <summary>The grid's columns; the first Fixed columns are row headers, the next Frozen stay in view.</summary>
	public class ColumnCollection : IEnumerable
	{
		private readonly C1FlexGridBase _grid;
		internal readonly List<Column> _list = new List<Column>();
		private int _fixed = 1;
		private int _frozen;
		private int _defaultSize = 75;

		internal ColumnCollection(C1FlexGridBase grid)
		{
			_grid = grid;
		}

		/// <summary>Number of columns. Growing adds empty columns, shrinking removes columns from the end.</summary>
		public int Count
		{
			get { return _list.Count; }
			set
			{
				if (value < 0)
					value = 0;
				while (_list.Count < value)
					_list.Add(new Column(_grid));
				if (_list.Count > value)
				{
					for (int i = value; i < _list.Count; i++)
						_list[i]._grid = null;
					_list.RemoveRange(value, _list.Count - value);
				}
				_grid.OnColsChanged();
			}
		}

		public int Fixed
		{
			get { return _fixed; }
			set
			{
				_fixed = Math.Max(0, value);
				while (_list.Count < _fixed)
					_list.Add(new Column(_grid));
				_grid.OnColsChanged();
			}
		}

		public int Frozen
		{
			get { return _frozen; }
			set
			{
				_frozen = Math.Max(0, value);
				_grid.OnLayoutChanged();
			}
		}

		/// <summary>Width of columns without an own width, in pixels.</summary>
		public int DefaultSize
		{
			get { return _defaultSize; }
			set
			{
				_defaultSize = Math.Max(1, value);
				_grid.OnLayoutChanged();
			}
		}

		public int MinSize { get; set; }

		public int MaxSize { get; set; }

		public Column this[int index]
		{
			get { return _list[index]; }
		}

		/// <summary>The column with this name (case-insensitive); null when there is none (callers test for null).</summary>
		public Column this[string name]
		{
			get
			{
				int i = IndexOf(name);
				if (i < 0)
					return null;
				return _list[i];
			}
		}

		public int IndexOf(string name)
		{
			for (int i = 0; i < _list.Count; i++)
			{
				if (string.Equals(_list[i].Name, name, StringComparison.OrdinalIgnoreCase))
					return i;
			}
			return -1;
		}

		public bool Contains(string name)
		{
			return IndexOf(name) >= 0;
		}

		public Column Add()
		{
			return Insert(_list.Count);
		}

		public Column Insert(int index)
		{
			Column c = new Column(_grid);
			_list.Insert(index, c);
			_grid.OnColsChanged();
			return c;
		}

		public void Remove(int index)
		{
			Column c = _list[index];
			_list.RemoveAt(index);
			c._grid = null;
			_grid.OnColsChanged();
		}

		public void Remove(Column col)
		{
			int i = _list.IndexOf(col);
			if (i >= 0)
				Remove(i);
		}

		public void Move(int indexOld, int indexNew)
		{
			if (indexOld == indexNew)
				return;
			Column c = _list[indexOld];
			_list.RemoveAt(indexOld);
			_list.Insert(Math.Min(indexNew, _list.Count), c);
			_grid.OnColsChanged();
		}

		internal int IndexOfColumn(Column col)
		{
			return _list.IndexOf(col);
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}
}
