// Stand-in for ComponentOne C1Excel (C1.C1Excel.XLStyle, XLCellRange, XLNamedRange): cell styles,
// rectangular cell ranges and workbook names, loaded from and saved to Excel files through NPOI.
// Only the members the program calls are provided.
using System;
using System.Drawing;

namespace C1.C1Excel
{
	/// <summary>Formatting of a cell: font, number format and colours.</summary>
	public class XLStyle
	{
		private readonly C1XLBook _book;

		public XLStyle(C1XLBook book)
		{
			if (book == null)
				throw new ArgumentNullException(nameof(book));
			_book = book;
			ForeColor = Color.Empty;
			BackColor = Color.Empty;
		}

		public C1XLBook Book
		{
			get { return _book; }
		}

		/// <summary>The cell font; null means the book's DefaultFont.</summary>
		public Font Font { get; set; }

		/// <summary>Excel number format ("0.00", "dd.mm.yyyy", "@"...); empty for General.</summary>
		public string Format { get; set; }

		public Color ForeColor { get; set; }

		public Color BackColor { get; set; }

		public bool WordWrap { get; set; }
	}

	/// <summary>A rectangle of cells on one sheet; bounds are 0-based and inclusive.</summary>
	public class XLCellRange
	{
		private readonly XLSheet _sheet;

		public XLCellRange(XLSheet sheet, int rowFrom, int rowTo, int colFrom, int colTo)
		{
			_sheet = sheet;
			RowFrom = rowFrom;
			RowTo = rowTo;
			ColumnFrom = colFrom;
			ColumnTo = colTo;
		}

		public int RowFrom { get; set; }

		public int RowTo { get; set; }

		public int ColumnFrom { get; set; }

		public int ColumnTo { get; set; }

		public int RowCount
		{
			get { return RowTo - RowFrom + 1; }
		}

		public int ColumnCount
		{
			get { return ColumnTo - ColumnFrom + 1; }
		}

		/// <summary>The sheets the range lies on (one sheet, or none when it has no sheet).</summary>
		public XLSheet[] Sheets
		{
			get { return _sheet == null ? new XLSheet[0] : new XLSheet[] { _sheet }; }
		}
	}

	/// <summary>A defined name of the workbook.</summary>
	public class XLNamedRange
	{
		private readonly C1XLBook _book;

		internal XLNamedRange(C1XLBook book, string name, XLCellRange cellRange, string formula)
		{
			_book = book;
			Name = name;
			CellRange = cellRange;
			Formula = formula;
		}

		public string Name { get; set; }

		/// <summary>The cells the name refers to; null when it refers to no cells.</summary>
		public XLCellRange CellRange { get; set; }

		/// <summary>The name's formula as read from the file, when it refers to something other than cells.</summary>
		internal string Formula { get; private set; }

		/// <summary>True when the name refers to nothing (an empty or broken reference).</summary>
		public bool IsEmpty
		{
			get
			{
				if (CellRange != null)
					return false;
				return string.IsNullOrEmpty(Formula) || Formula.IndexOf("#REF!", StringComparison.OrdinalIgnoreCase) >= 0;
			}
		}

		/// <summary>True when the name holds a formula or constant rather than a cell reference.</summary>
		public bool IsNameOnly
		{
			get { return CellRange == null && !IsEmpty; }
		}
	}
}
