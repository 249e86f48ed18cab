// Stand-in for ComponentOne C1Excel (C1.C1Excel.XLSheet, XLCell, XLRow, XLColumn and their
// collections): an in-memory sheet of cells that C1XLBook loads from and saves to Excel files
// through NPOI. Only the members the program calls are provided.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace C1.C1Excel
{
	/// <summary>One worksheet: cells addressed by 0-based row and column.</summary>
	public class XLSheet
	{
		private readonly C1XLBook _book;
		private readonly Dictionary<long, XLCell> _cells = new Dictionary<long, XLCell>();
		private readonly XLRowCollection _rows;
		private readonly XLColumnCollection _columns;
		private string _name;

		internal XLSheet(C1XLBook book, string name)
		{
			_book = book;
			_name = name;
			_rows = new XLRowCollection(this);
			_columns = new XLColumnCollection(this);
		}

		public C1XLBook Book
		{
			get { return _book; }
		}

		public string Name
		{
			get { return _name; }
			set
			{
				if (string.IsNullOrEmpty(value))
					throw new ArgumentException("A sheet needs a name.");
				_name = value;
			}
		}

		/// <summary>Rows of the sheet; Count is one past the last row in use.</summary>
		public XLRowCollection Rows
		{
			get { return _rows; }
		}

		/// <summary>Columns of the sheet; Count is one past the last column in use.</summary>
		public XLColumnCollection Columns
		{
			get { return _columns; }
		}

		/// <summary>The cell at row and column, created (and the sheet grown) when needed.</summary>
		public XLCell this[int row, int col]
		{
			get
			{
				if (row < 0 || col < 0)
					throw new ArgumentOutOfRangeException(row < 0 ? nameof(row) : nameof(col));
				long key = Key(row, col);
				XLCell cell;
				if (!_cells.TryGetValue(key, out cell))
				{
					cell = new XLCell(this, row, col);
					_cells.Add(key, cell);
					_rows.EnsureCount(row + 1);
					_columns.EnsureCount(col + 1);
				}
				return cell;
			}
		}

		/// <summary>The cell at row and column, or null when it holds nothing or lies outside the sheet.</summary>
		public XLCell GetCell(int row, int col)
		{
			if (row < 0 || col < 0)
				return null;
			XLCell cell;
			_cells.TryGetValue(Key(row, col), out cell);
			return cell;
		}

		internal IEnumerable<XLCell> AllCells
		{
			get { return _cells.Values; }
		}

		private static long Key(int row, int col)
		{
			return ((long)row << 16) | (uint)col;
		}
	}

	/// <summary>One cell: a value, its style and its display text.</summary>
	public class XLCell
	{
		private readonly XLSheet _sheet;
		private object _value;
		private string _loadedText;

		internal XLCell(XLSheet sheet, int row, int col)
		{
			_sheet = sheet;
			Row = row;
			Column = col;
		}

		internal int Row { get; private set; }

		internal int Column { get; private set; }

		/// <summary>The value: string, double, bool, DateTime or null.</summary>
		public object Value
		{
			get { return _value; }
			set
			{
				_value = value;
				_loadedText = null;
			}
		}

		public XLStyle Style { get; set; }

		/// <summary>
		/// The value as Excel shows it: for loaded cells the text formatted by the file's number
		/// format, otherwise the value converted with the current culture.
		/// </summary>
		public string Text
		{
			get
			{
				if (_loadedText != null)
					return _loadedText;
				if (_value == null)
					return string.Empty;
				IFormattable f = _value as IFormattable;
				if (f != null)
					return f.ToString(null, CultureInfo.CurrentCulture);
				return _value.ToString();
			}
		}

		internal void SetLoaded(object value, string text)
		{
			_value = value;
			_loadedText = text;
		}
	}

	/// <summary>Row settings: height in twips (-1 means default).</summary>
	public class XLRow
	{
		internal XLRow()
		{
			Height = -1;
			Visible = true;
		}

		public int Height { get; set; }

		public bool Visible { get; set; }

		public XLStyle Style { get; set; }
	}

	/// <summary>Column settings: width in twips (-1 means default).</summary>
	public class XLColumn
	{
		internal XLColumn()
		{
			Width = -1;
			Visible = true;
		}

		public int Width { get; set; }

		public bool Visible { get; set; }

		public XLStyle Style { get; set; }
	}

	public class XLRowCollection : IEnumerable
	{
		private readonly XLSheet _sheet;
		private readonly List<XLRow> _list = new List<XLRow>();

		internal XLRowCollection(XLSheet sheet)
		{
			_sheet = sheet;
		}

		public int Count
		{
			get { return _list.Count; }
		}

		/// <summary>The row at index; reaching past the end grows the sheet.</summary>
		public XLRow this[int index]
		{
			get
			{
				EnsureCount(index + 1);
				return _list[index];
			}
		}

		internal void EnsureCount(int count)
		{
			while (_list.Count < count)
				_list.Add(new XLRow());
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}

	public class XLColumnCollection : IEnumerable
	{
		private readonly XLSheet _sheet;
		private readonly List<XLColumn> _list = new List<XLColumn>();

		internal XLColumnCollection(XLSheet sheet)
		{
			_sheet = sheet;
		}

		public int Count
		{
			get { return _list.Count; }
		}

		/// <summary>The column at index; reaching past the end grows the sheet.</summary>
		public XLColumn this[int index]
		{
			get
			{
				EnsureCount(index + 1);
				return _list[index];
			}
		}

		internal void EnsureCount(int count)
		{
			while (_list.Count < count)
				_list.Add(new XLColumn());
		}

		public IEnumerator GetEnumerator()
		{
			return _list.GetEnumerator();
		}
	}
}
